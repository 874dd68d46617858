/*
 * Builds a multi-line debug readout in one UI Text. It covers the player's level, base and item
 * attack, final attack and max HP from csCharStats, plus the global multipliers held by the
 * CurrentData singleton. The object hides itself in Start. UpdateData is not called from within
 * this class, and OnDestroy cancels any Invoke still scheduled on this behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class csDebugDataParent : MonoBehaviour  {

    public Text m_text;

	// Use this for initialization
	void Start () {
        gameObject.SetActive(false);
	}
	
    void OnDestroy()
    {
        CancelInvoke();
    }

    void UpdateData()
    {//캐릭터가 살아있을 때
        // With no object tagged Player, the method returns early and the Text keeps whatever it
        // showed before.
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        //캐릭터가 없다면 리턴
        if (player == null)
        {
            return;
        }

        //캐릭터 있습니다.
        csCharStats m_charStat = player.GetComponent<csCharStats>();//지금 스탯을 가져옴

        string debugString = "주인공의 현재 레벨 : " + m_charStat.m_level;

        string healthString = "기본공격력 : " + m_charStat.m_ori_dmg +
                             "\n장비공격력 : " + m_charStat.m_item_atk;

        string globalStateString = "경험치 계수 : " + csSingleton<CurrentData>.instance.globalStat_xpPercent
            + "\n공격력 계수 : " + csSingleton<CurrentData>.instance.globalStat_atkPercent
            + "\nmaxHP 계수 : " + csSingleton<CurrentData>.instance.globalStat_maxHpPercent
            + "\n골드 보정 : " + csSingleton<CurrentData>.instance.globalStat_goldPercent
            + "\n체력 리젠 : " + csSingleton<CurrentData>.instance.globalStat_hpTickHeal;

        string stateString = "최종 공격력 : " + m_charStat.m_dmg
                               + "\n최종 max체력 : " + m_charStat.m_maxHp + "\n";


        // The four sections are joined with blank lines in a fixed order: level, base attack,
        // global multipliers, final stats.
        m_text.text = debugString + "\n\n" +healthString + "\n\n" + globalStateString + "\n\n" + stateString;
    }
}
