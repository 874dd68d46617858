using UnityEngine;

/// <summary>
/// 캐릭터의 능력치. 플레이어 테이블의 클래스, 레벨 행에서 읽는다.
/// </summary>
public class csCharStats : MonoBehaviour
{
    public int m_level;
    public int m_ori_dmg;
    public int m_item_atk;
    public int m_dmg;
    public int m_maxHp;
    public int m_hp;

    public void InitStats_Player(string className, int level, string option)
    {
        _playerStat row = csSingleton<TableManager>.instance.m_playerStat.FindAll_클래스(className).Find(x => x.레벨.Equals(level + ""));

        m_level = level;
        m_ori_dmg = int.Parse(row.공격력);
        m_item_atk = 0; //장비 없음
        m_dmg = (int)((m_ori_dmg + m_item_atk) * csSingleton<CurrentData>.instance.globalStat_atkPercent);
        m_maxHp = (int)(int.Parse(row.체력) * csSingleton<CurrentData>.instance.globalStat_maxHpPercent);
        m_hp = m_maxHp;
    }

    /// <summary>
    /// 데미지만큼 뺀다. 음수면 회복. 0과 m_maxHp 사이.
    /// </summary>
    void GetDamage(int damage)
    {
        m_hp = Mathf.Clamp(m_hp - damage, 0, m_maxHp);
    }
}
