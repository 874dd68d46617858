/*
 * Spawns sidekick characters on a repeating timer and tracks the live ones in a fixed array of
 * slots that the heal methods act on. Start sizes the slots from the capacity in CurrentData.
 * InitSidekickIndex must run before SidekickStart, because it fills the pool of non-main character
 * indexes that GenSidekick picks from, and it also subscribes to scene changes. SidekickStart
 * reads the spawn points and starts the timer. Leaving to a scene whose name lacks "Battle" stops
 * spawning and clears the slots.
 */
using UnityEngine;

public class SidekickManager : csSingleton<SidekickManager> 
{
	/// <summary>
	/// One entry per slot; a null entry is a free or emptied slot.
	/// </summary>
	[SerializeField] private GameObject[] m_listSidekick;


    public float m_makeTerm = 30f;
    public int m_oneTimeMake = 2;
    public int m_maxCount = 10;
    public int m_maxSidekicks = 4;

	public int[] m_sidekickIndexes;
    Vector3[] m_posList;
    /// <summary>
    /// Spawned count checked against m_maxCount; GenSidekick raises it and DiscountHelp lowers it.
    /// </summary>
    public int m_curCount = 0;
	int m_lastGenPosIndex;

    private void Start()
	{
		m_maxSidekicks = csSingleton<CurrentData>.instance.GetCurrentSidekickCapacity();
		InitSidekickList();
	}

    public GameObject[] GetListSidekick()
	{
		return m_listSidekick;
	}

	/// <summary>
	/// Fills the first null slot. If every slot is taken, the object is not recorded.
	/// </summary>
	public void AddListSidekick(GameObject newSidekick)
	{
		for (int i = 0; i < m_listSidekick.Length; i++)
		{
			if (m_listSidekick[i] == null)
			{
				m_listSidekick[i] = newSidekick;
				break;
			}
		}
	}

	/// <summary>
	/// Clears only the first slot that holds this object.
	/// </summary>
	public void RemoveListSidekick(GameObject rSidekick)
	{
		for (int i = 0; i < m_listSidekick.Length; i++)
		{
			if (m_listSidekick[i] == rSidekick)
			{
				m_listSidekick[i] = null;
				break;
			}
		}
	}

	public int GetSurvivedSidekickCount() 
    {
		int num = 0;
		for (int i = 0; i < m_listSidekick.Length; i++)
		{
			if (m_listSidekick[i] != null) 
				num++;
		}

        return num;
    }

	/// <summary>
	/// Returns false when no slot is filled. Otherwise it retries random indexes until one lands on
	/// a filled slot, so the loop always ends.
	/// </summary>
	public bool Heal_Full_OnlyOne()
	{
		int num = GetSurvivedSidekickCount();
		if (num == 0) return false;


		bool bIsRandom = true;
		while(bIsRandom)
		{
			int nRand = Random.Range(0, m_listSidekick.Length);
			for (int i = 0; i < m_listSidekick.Length; i++)
			{
				if (m_listSidekick[i] != null && i == nRand)
				{
					// -100 is passed on to GetDamage as it stands, while HealAll passes its own
					// amount.
					HealToSidekickIndex(i, -100);
					bIsRandom = false;
					break;
				}
			}
		}
		return true; 
	}

	public void HealAll(int heal)
	{
		for (int i = 0; i < m_listSidekick.Length; i++)
		{
			if (m_listSidekick[i] != null)
			{
				HealToSidekickIndex(i, heal);
			}
		}
	}

	void HealToSidekickIndex(int i, int heal)
	{
		// DontRequireReceiver means a sidekick with no GetDamage handler is skipped without an
		// error, but it still gets the heart effect.
		m_listSidekick[i].SendMessage("GetDamage", heal, SendMessageOptions.DontRequireReceiver);
		GameObject obj = Instantiate(Resources.Load("Prefabs/Effect_Base/CartoonFX_Prefab/CFXM2_PickupHeart3") as GameObject);
		obj.transform.SetParent(m_listSidekick[i].transform);
		obj.transform.localPosition = Vector3.zero;
    }

	void InitSidekickList()
    {
        m_listSidekick = null;
        // Replaces any earlier array, so every recorded sidekick is dropped.
        m_listSidekick = new GameObject[m_maxSidekicks];
    }

    public void SidekickStart()
    {
		// Each child of Dummy_Helper becomes one spawn point, stored as its world position at this
		// moment.
		GameObject m_Dummy = GameObject.Find("Dummy_Helper");
		if (m_Dummy)
		{
			m_posList = null;
			m_posList = new Vector3[m_Dummy.transform.childCount];
			for (int i = 0; i < m_Dummy.transform.childCount; i++)
				m_posList[i] = m_Dummy.transform.GetChild(i).position;
		}
		else
		{
			Debug.LogError("there's no Dummy_Helper. cannot gen helper.");
			Destroy(this.gameObject);
			return;
		}
        
		print("============= START 꼬붕매니저 =============");
		// Cancelling first keeps a repeated call from stacking a second timer. The first spawn
		// comes after 1 second, then one every m_makeTerm seconds.
		CancelInvoke();
        InvokeRepeating("GenSidekick", 1, m_makeTerm);        
    }

	protected override void OnDestroy()
	{
		UnityEngine.SceneManagement.SceneManager.activeSceneChanged -= OnActiveSceneChanged;
		base.OnDestroy();
		CancelInvoke();
		m_sidekickIndexes = null;
	}


	protected override void OnActiveSceneChanged(UnityEngine.SceneManagement.Scene s1, UnityEngine.SceneManagement.Scene s2)
	{
		if (!s2.name.Contains("Battle"))
		{
			print("꼬붕매니저 : 작동중지");
			CancelInvoke();
			m_sidekickIndexes = null;
			System.Array.Clear(m_listSidekick, 0, m_listSidekick.Length);
		}
	}

	public void OnStopMakeSidekick()
	{
		CancelInvoke();
	}

    public void InitSidekickIndex()
    {
		UnityEngine.SceneManagement.SceneManager.activeSceneChanged += OnActiveSceneChanged;
		m_sidekickIndexes = null;
        // Sized for exactly one main character. For example, 5 entries with only entry 0 as main
        // give [1,2,3,4].
        m_sidekickIndexes = new int[csSingleton<CurrentData>.instance.m_charInfo.Length - 1]; // 주인공 제외
        int nCount = 0;
        for (int i = 0; i < csSingleton<CurrentData>.instance.m_charInfo.Length; i++)
        {
            if (!csSingleton<CurrentData>.instance.m_charInfo[i].isMain)
            {
                m_sidekickIndexes[nCount++] = i;
            }
        }
		
    }

    /// <summary>
    /// Never returns the same point twice in a row unless there is only one point.
    /// </summary>
    Vector3 GetRandomGenPos()
    {
        if (m_posList.Length == 1)
        {
            m_lastGenPosIndex = 0;
            return m_posList[0];
        }

        while (true)
        {
			int randomIndex = Random.Range(0, m_posList.Length);
			if (m_lastGenPosIndex != randomIndex)
			{
				m_lastGenPosIndex = randomIndex;
				return m_posList[randomIndex];
			}
        }        
    }

    public void DiscountHelp()
	{
        m_curCount--;
		// Clamped so extra calls cannot push the count below zero.
		if (m_curCount < 0) m_curCount = 0;
    }

    void GenSidekick()
    {
        for (int i = 0; i < m_oneTimeMake; i++)
        {
			// The cap is checked on every spawn. With m_curCount 9, m_maxCount 10 and
			// m_oneTimeMake 2, only one is spawned.
			if (m_curCount >= m_maxCount) break;
			int randomIndex = m_sidekickIndexes[Random.Range(0, m_sidekickIndexes.Length)];

			string myClass = csSingleton<CurrentData>.instance.m_charInfo[randomIndex].className;
			int level = csSingleton<CurrentData>.instance.m_charInfo[randomIndex].level;

			// The prefab comes from the table row that matches this class and the level as a
			// string.
			string prefabName = csSingleton<TableManager>.instance.m_playerStat.FindAll_클래스(myClass).Find(x => x.레벨.Equals(level + "")).겉모습프리팹;
            GameObject obj = Instantiate(Resources.Load("Prefabs/Characters/" + prefabName) as GameObject);
            obj.name = "Sidekick";
            obj.tag = "Sidekick";

            obj.transform.position = GetRandomGenPos();
            obj.transform.eulerAngles = new Vector3(0, 0, 0);

            if (csSingleton<CurrentData>.instance.m_bUseHpBar)
            {
                GameObject pHpBar = Instantiate(Resources.Load("Prefabs/UIpf_HPbar") as GameObject);
                pHpBar.transform.SetParent(GameObject.FindGameObjectWithTag("WorldSpaceUICamera").transform);
                obj.SendMessage("SetHpBar", pHpBar, SendMessageOptions.DontRequireReceiver);

                //처음에 보여주지 않는다.
                pHpBar.SetActive(false);
            }

			obj.GetComponent<csCharStats>().InitStats_Player(myClass, level, "addAtkBoundary");
            obj.GetComponent<csAnimator>().ChangeAnimation("stun");
            obj.GetComponentInChildren<cakeslice.Outline>().color = 2;
            // The rotation is set again after stats and animation are set up, so the final facing
            // is 180 degrees on Y.
            obj.transform.eulerAngles = new Vector3(0, 180, 0);

            // The sidekick outlives scene loads, so scene changes never destroy it here.
            DontDestroyOnLoad(obj);
            m_curCount++;
        }
    }
}
