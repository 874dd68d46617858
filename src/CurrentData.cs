/*
 * Holds the player's run-time state: the character list, global multipliers, the value one upgrade
 * step adds to each sidekick stat, the sidekick slot count and gold. Awake builds the list from
 * the player table's level-1 rows, so the tables must be loaded before it, and reads gold from
 * PlayerPrefs. Gold changes stay in memory until SaveGold writes them.
 */
using System.Collections.Generic;
using UnityEngine;

public struct _charInfo
{
    public string className;
    public int level;
    public bool isMain;
}

/// <summary>
/// 지금 플레이어의 데이터: 캐릭터 목록, 글로벌 계수, 동료 강화 단계당 수치, 동료 슬롯 수, 골드.
/// </summary>
public class CurrentData : csSingleton<CurrentData>
{
    public _charInfo[] m_charInfo;
    public bool m_bUseHpBar = true;

    public float globalStat_xpPercent = 1f;
    public float globalStat_atkPercent = 1f;
    public float globalStat_maxHpPercent = 1f;
    public float globalStat_goldPercent = 1f;
    public int globalStat_hpTickHeal = 0;

    //강화 한 단계가 더하는 수치
    public int sidekick_modify_hp = 10;
    public int sidekick_modify_atk = 2;
    public int sidekick_modify_spd = 1;
    public int sidekick_modify_angle = 5;
    public int sidekick_modify_atkSpd = 1;

    /// <summary>
    /// Starts at 4; the two buy results set 5 or 6 outright, while the checked buy adds one within
    /// 4..6, so 6 + 1 stays 6.
    /// </summary>
    int m_sidekickCapacity = 4;
    int m_gold;

    void Awake()
    {
        //레벨 1 클래스 모두, 첫번째가 주인공
        List<_playerStat> rows = csSingleton<TableManager>.instance.m_playerStat.FindAll_레벨("1");
        m_charInfo = new _charInfo[rows.Count];
        for (int i = 0; i < rows.Count; i++)
        {
            m_charInfo[i].className = rows[i].클래스;
            m_charInfo[i].level = 1;
            m_charInfo[i].isMain = i == 0;
        }

        m_gold = PlayerPrefs.GetInt("Gold");
    }

    public int GetCurrentSidekickCapacity()
    {
        return m_sidekickCapacity;
    }

    public void Result_5thAdd()
    {
        m_sidekickCapacity = 5;
    }

    public void Result_6thAdd()
    {
        m_sidekickCapacity = 6;
    }

    public void OnChecked_Buy_AdditionalSidekickCapacity()
    {
        //포메이션 자리는 여섯
        m_sidekickCapacity = Mathf.Clamp(m_sidekickCapacity + 1, 4, 6);
    }

    public int GetGold()
    {
        return m_gold;
    }

    /// <summary>
    /// amount를 더한다. 음수면 쓴다.
    /// </summary>
    public void OnGoldChange(int amount, int option)
    {
        // Adds with no bound; nothing reaches PlayerPrefs until SaveGold.
        m_gold += amount;
    }

    public void SaveGold(string option)
    {
        PlayerPrefs.SetInt("Gold", m_gold);
    }
}
