/*
 * Owns the sidekick formation data for the enchant screen: four formations of six positions, each
 * position with a local position, a rotation and five stat steps, all loaded from and written back
 * to PlayerPrefs. Selecting a formation moves the first capacity-many children to its stored
 * transforms, resets the stat sliders and syncs the no-use toggle. Drags, toggles, slider steps
 * and slot purchases update m_data and then call SaveStruct, which rewrites every key.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Globalization;


public class csEnchant_PosManager : MonoBehaviour
{
    public csEnchant_FormationGroup m_groupBtnManager;
    public csEnchant_Parent_StatModifier m_statUIManager;
    public csEnchant_ToggleUse m_toggleManager;

    public Transform m_posHighlighter;
    /// <summary>
    /// Indexed as [formation].pos[position] and built in InitAndLoadSturct, so the methods that
    /// read it rely on Start having run.
    /// </summary>
    _skPos[] m_data;
    /// <summary>
    /// Index of the selected formation, expected in 0..3. OnSelected sets it without a range check.
    /// </summary>
    int m_curFormation = 0;
    
	// Use this for initialization
	void Start () {
        // InitPosName runs first so each child's name is its index, which csEnchant_PosSelf parses
        // with int.Parse to report which position was touched.
        InitPosName();
        InitAndLoadSturct();
        // GetComponent returns this same component. Passing it after the load still works: the
        // load's ClearStatModifier resets each slider while m_curEditIndex is -1, so
        // OnSliderChanged returns before it needs the manager.
        m_statUIManager.SetPosManager(GetComponent<csEnchant_PosManager>());//각각의 stat modifier 부모에게 내 계약서;를 준다.
    }

    void OnDestroy()
    { 
       
    }

    void InitPosName()
    {
        for (int i=0; i <transform.childCount; i++)
        {
            // Children are renamed "0", "1", … in order. The position objects must come first,
            // because SetPositions and the slot reveals address children by index.
            transform.GetChild(i).name = i.ToString();
        }
    }


    // Update is called once per frame
    void Update()
    {
        // Escape, which Unity also reports for the Android back key, leaves the screen the same
        // way as the back button.
        if ( Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackButton();        
        }
    }

    /// <summary>
    /// Reads each formation's use flag and each of its positions. A position takes its saved
    /// transform and steps only when both its position and rotation keys exist; otherwise it gets
    /// the default slot from initialPosCollection with zero rotation and steps. Afterwards it
    /// recomputes points and selects formation 0, which places the children and resets the stat UI.
    /// </summary>
    public void InitAndLoadSturct()
    {
        //위치 선언 - 모든 포매이션이 기본 중 하나의 형태로 시작
        Vector3[] initialPosCollection = {
                                             new Vector3() { x = -1.5f,y=0f,z=-1.5f},
                                             new Vector3() { x = 0f,   y=0f,z=-1.5f},
                                             new Vector3() { x = 1.5f,y=0f,z=-1.5f },
                                             new Vector3() { x = 0f,y= 0f,z=1.5f},
                                             new Vector3() { x = 1.5f,y=0f,z=1.5f},
                                             new Vector3() { x = -1.5f,  y=0f,z=1.5f }
                                         };

        //m_data를 초기화
        m_data = new _skPos[4];

        //각각의 포매이션
        string formationString = string.Empty;
        string posString= string.Empty;
        for (int i = 0; i < m_data.Length; i++)
        {
            // Keys are 1-based: formation index 0, position index 2 maps to
            // "Sidekick_Pos_1_3_position".
            formationString = (i+1).ToString();

            m_data[i].bDontUse = false;
            if (PlayerPrefs.HasKey("Sidekick_Pos_" + formationString + "_Use"))
            {

                // SaveStruct writes the flag with bool.ToString, so "False" (containing "alse")
                // means in use and any other stored text means not in use.
                if (PlayerPrefs.GetString("Sidekick_Pos_" + formationString + "_Use").Contains("alse"))
                {
                    m_data[i].bDontUse = false;
                }
                else
                {
                    m_data[i].bDontUse = true;
                }
                // The button overlay is synced only when the key exists; otherwise buttons keep
                // their Awake state, which matches bDontUse false.
                m_groupBtnManager.OnCheckedNoUse(i, m_data[i].bDontUse);
            }


            m_data[i].pos = new _position[6];
            for (int j =0; j < m_data[i].pos.Length; j++)
            {
                posString = (j+1).ToString();

                // The five step keys are read only inside this branch, with GetInt returning 0 for
                // any missing step key.
                if (PlayerPrefs.HasKey("Sidekick_Pos_" + formationString + "_" + posString + "_position")
                    && PlayerPrefs.HasKey("Sidekick_Pos_" + formationString + "_" + posString + "_rotation"))
                {
                    string positionString = PlayerPrefs.GetString("Sidekick_Pos_" + formationString + "_" + posString + "_position");
                    string[] aPos = positionString.Split(',');
                    // Parsed with the invariant culture to match SaveStruct; for example
                    // "-1.5,0,1.5" becomes (-1.5, 0, 1.5).
                    m_data[i].pos[j].position = new Vector3(float.Parse(aPos[0], CultureInfo.InvariantCulture), float.Parse(aPos[1], CultureInfo.InvariantCulture), float.Parse(aPos[2], CultureInfo.InvariantCulture));

                    string rotationString = PlayerPrefs.GetString("Sidekick_Pos_" + formationString + "_" + posString + "_rotation");
                    string[] aRot = rotationString.Split(',');
                    m_data[i].pos[j].rotation = new Vector3(float.Parse(aRot[0], CultureInfo.InvariantCulture), float.Parse(aRot[1], CultureInfo.InvariantCulture), float.Parse(aRot[2], CultureInfo.InvariantCulture));

                    m_data[i].pos[j].stepHp = PlayerPrefs.GetInt("Sidekick_Pos_" + formationString + "_" + posString + "_HP");
                    m_data[i].pos[j].stepAtk = PlayerPrefs.GetInt("Sidekick_Pos_" + formationString + "_" + posString + "_ATK");
                    m_data[i].pos[j].stepAngle = PlayerPrefs.GetInt("Sidekick_Pos_" + formationString + "_" + posString + "_ANGLE");
                    m_data[i].pos[j].stepSpd = PlayerPrefs.GetInt("Sidekick_Pos_" + formationString + "_" + posString + "_SPD");
                    m_data[i].pos[j].stepAtkSpd = PlayerPrefs.GetInt("Sidekick_Pos_" + formationString + "_" + posString + "_ATKSPD");
                }
                else
                {
                    // j indexes the six-entry default table, so pos must keep six entries;
                    // position index 3 starts at (0, 0, 1.5).
                    m_data[i].pos[j].position = initialPosCollection[j];
                    m_data[i].pos[j].rotation = Vector3.zero;

                    m_data[i].pos[j].stepHp = 0;
                    m_data[i].pos[j].stepAtk = 0;
                    m_data[i].pos[j].stepAngle = 0;
                    m_data[i].pos[j].stepSpd = 0;
                    m_data[i].pos[j].stepAtkSpd = 0;
                }
            }
        }


        RefreshPoints();
        OnSelected(0);
    }



    /// <summary>
    /// Rewrites all four formations on each call, not only the one that changed. PlayerPrefs.Save
    /// is not called here, so writing to disk depends on Unity flushing PlayerPrefs, as it does on
    /// a normal quit.
    /// </summary>
    public void SaveStruct()
    {
        string formationString = string.Empty;
        string posString = string.Empty;
        for (int i = 0; i < m_data.Length; i++)
        {
            formationString = (i + 1).ToString();
            // bool.ToString yields "True" or "False", the two strings the "alse" check in
            // InitAndLoadSturct tells apart.
            PlayerPrefs.SetString("Sidekick_Pos_" + formationString + "_Use", m_data[i].bDontUse.ToString());

           

            for (int j = 0; j < m_data[i].pos.Length; j++)
            {
                // Floats are written in the invariant culture, with a dot, and joined with commas, so
                // float.Parse reads them back the same under any device locale.
                string positionString = m_data[i].pos[j].position.x.ToString(CultureInfo.InvariantCulture) + ","
                    + m_data[i].pos[j].position.y.ToString(CultureInfo.InvariantCulture) + ","
                    + m_data[i].pos[j].position.z.ToString(CultureInfo.InvariantCulture);

                string rotationString = m_data[i].pos[j].rotation.x.ToString(CultureInfo.InvariantCulture) + ","
                    + m_data[i].pos[j].rotation.y.ToString(CultureInfo.InvariantCulture) + ","
                    + m_data[i].pos[j].rotation.z.ToString(CultureInfo.InvariantCulture);

                posString = (j + 1).ToString();

                // With i = 0 and j = 1 these keys are "Sidekick_Pos_1_2_position" and
                // "Sidekick_Pos_1_2_rotation", the names InitAndLoadSturct looks for.
                PlayerPrefs.SetString("Sidekick_Pos_" + formationString + "_" + posString + "_position", positionString);
                PlayerPrefs.SetString("Sidekick_Pos_" + formationString + "_" + posString + "_rotation", rotationString);

                PlayerPrefs.SetInt("Sidekick_Pos_" + formationString + "_" + posString + "_HP", m_data[i].pos[j].stepHp);
                PlayerPrefs.SetInt("Sidekick_Pos_" + formationString + "_" + posString + "_ATK", m_data[i].pos[j].stepAtk);
                PlayerPrefs.SetInt("Sidekick_Pos_" + formationString + "_" + posString + "_ANGLE", m_data[i].pos[j].stepAngle);
                PlayerPrefs.SetInt("Sidekick_Pos_" + formationString + "_" + posString + "_SPD", m_data[i].pos[j].stepSpd);
                PlayerPrefs.SetInt("Sidekick_Pos_" + formationString + "_" + posString + "_ATKSPD", m_data[i].pos[j].stepAtkSpd);
            }
        }
    }

    public void OtherUnselect()
    {
        // Sends Unselect to this object and all its children, clearing m_bSelected on each
        // csEnchant_PosSelf; the caller then marks itself selected.
        BroadcastMessage("Unselect");
    }

    public void OnPositionSelected(int index, Vector3 pos)
    {
        // Passes the touched position's stored steps in the current formation to every slider row;
        // the rows then edit that position index until ClearStat resets them.
        m_statUIManager.InitStatModifier(m_data[m_curFormation].pos[index], index);
    }

    public void OnDoneDrag(int index, Vector3 pos, Vector3 rot)
    {
        // Stores the dropped local transform in the current formation and saves straight away.
        m_data[m_curFormation].pos[index].position = pos;
        m_data[m_curFormation].pos[index].rotation = rot;
        SaveStruct();
    }

    /// <summary>
    /// Switches the current formation off or on, and saves.
    /// </summary>
    public void OnToggled(bool bDontUse)
    {
        if (m_curFormation != -1)
        { 
            // The flag drives both the formation button overlay and, through SaveStruct, the
            // stored "_Use" key.
            m_data[m_curFormation].bDontUse = bDontUse;
            m_groupBtnManager.OnCheckedNoUse(m_curFormation, bDontUse);
        }

        SaveStruct();
    }

	public void OnSelected(int index)
	{
        // The index is set first because SetPositions, the slider reset and the toggle sync all
        // read the current formation.
        m_curFormation = index;
        print("current formation = " + m_curFormation);
        // The highlighter is hidden because no position is selected in the newly shown formation.
        m_posHighlighter.gameObject.SetActive(false);

        //포메이션 위치 변경
        SetPositions();

        // Later in this method, OnChangeFormation sets the toggle to the new formation's flag. If
        // that differs from the toggle's current state, the Toggle fires its change event, which
        // calls back into OnToggled and saves.
        OtherUnselect();

        //스탯 조정 바 리셋
        m_statUIManager.ClearStatModifier();

        //사용 안함 체크 리셋
        m_toggleManager.OnChangeFormation(m_data[m_curFormation].bDontUse);
	}

    /// <summary>
    /// An unmatched statName changes nothing but still triggers the save. A slider value of 3.0
    /// arrives here as 3 and becomes, for example, stepHp = 3.
    /// </summary>
    public void OnStepChanged(int v, int index, string statName)
    {//sender는 csEnchant_StatModifier
        //현재 선택된 포메이션의 값을 바꾸자.

        if (statName == "hp") { m_data[m_curFormation].pos[index].stepHp = v; }
        if (statName == "atk") { m_data[m_curFormation].pos[index].stepAtk = v; }
        if (statName == "atkSpd") { m_data[m_curFormation].pos[index].stepAtkSpd = v; }
        if (statName == "angle") { m_data[m_curFormation].pos[index].stepAngle = v; }
        if (statName == "spd") { m_data[m_curFormation].pos[index].stepSpd = v; }
        
        RefreshPoints();

        SaveStruct();
    }

    void RefreshPoints()
    {
        // Absolute values are summed, so a step of -2 counts as much as +2; steps of hp 3 and atk
        // -2 in one position add 5.
        int sum = 0;
        for (int i=0; i < m_data.Length; i++)
        {
            // The inner bound 6 matches the length of each pos array built in InitAndLoadSturct.
            for (int j =0; j < 6; j++)
            {
                sum += System.Math.Abs(m_data[i].pos[j].stepAngle)
                    + System.Math.Abs(m_data[i].pos[j].stepAtk)
                    + System.Math.Abs(m_data[i].pos[j].stepAtkSpd)
                    + System.Math.Abs(m_data[i].pos[j].stepHp)
                    + System.Math.Abs(m_data[i].pos[j].stepSpd);
            }
        }
    }

    /// <summary>
    /// After CurrentData raises the capacity, the newly allowed slot is the child at (capacity −
    /// 1); going from 4 to 5 activates child 4, the fifth position. SetPositions then places it.
    /// </summary>
    public void OnIncreaseSidekickSlot()
    {
        csSingleton<CurrentData>.instance.OnChecked_Buy_AdditionalSidekickCapacity();
        print(csSingleton<CurrentData>.instance.GetCurrentSidekickCapacity());

        transform.GetChild(csSingleton<CurrentData>.instance.GetCurrentSidekickCapacity()-1).gameObject.SetActive(true);

        SetPositions();

        SaveStruct();
    }

    /// <summary>
    /// Called after csEnchantSceneManager has run Result_5thAdd; it reveals the child at the
    /// capacity read from CurrentData minus one, then places and saves.
    /// </summary>
    public void On5th_Add_Done()
    {
        print(csSingleton<CurrentData>.instance.GetCurrentSidekickCapacity());

        transform.GetChild(csSingleton<CurrentData>.instance.GetCurrentSidekickCapacity() - 1).gameObject.SetActive(true);

        SetPositions();

        SaveStruct();
    }

    /// <summary>
    /// Same as On5th_Add_Done, called after Result_6thAdd.
    /// </summary>
    public void On6th_Add_Done()
    {
        print(csSingleton<CurrentData>.instance.GetCurrentSidekickCapacity());

        transform.GetChild(csSingleton<CurrentData>.instance.GetCurrentSidekickCapacity() - 1).gameObject.SetActive(true);

        SetPositions();

        SaveStruct();
    }

    public void OnClearSlotBuy()
    {
    }

    void SetPositions()
    {
        // Only the first capacity-many children are moved, so with capacity 4, children 4 and 5
        // keep their transforms. Capacity must not exceed six, the length of each pos array.
        int childCount = csSingleton<CurrentData>.instance.GetCurrentSidekickCapacity();
        for (int i = 0; i < childCount; i++)
        {
            transform.GetChild(i).localPosition = m_data[m_curFormation].pos[i].position;
            transform.GetChild(i).localEulerAngles = m_data[m_curFormation].pos[i].rotation;
        }
    }

    public void OnBackButton()
    {
        // Every edit has already been saved when it happened, so leaving only loads the "Ready"
        // scene by name.
        SceneManager.LoadScene("Ready");
    }

    public void OnQuestionButton()
    {
        //도움말 갑니다.
        GameObject popup = Instantiate(Resources.Load("Prefabs/UI/pfPopup")) as GameObject;
        // The help text says points are spent even below the base value, the same rule
        // RefreshPoints follows by summing absolute steps.
        popup.GetComponent<csPopup>().InitPopup("포인트안내", "포인트는 기본값보다 밑으로 내려가도 소모되요! \n 왜냐구요? \n hp를 의도적으로 줄인 포메이션도 때론 의미가 있거든요.", null, null);
    }
}
