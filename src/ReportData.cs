/*
 * Keeps per-class battle stats (damage, kills, leader flag) for eleven party entries. Start names
 * the entries from the class column of TableManager's level "1" player rows. InitAndSetLeader
 * resets counts and marks the leader, AddDeal and AddKill credit the first entry whose class
 * matches exactly, and Report prints everything.
 */
using UnityEngine;

public class ReportData : csSingleton<ReportData>
{
	struct _charReport
	{
		public string className;
		public bool isMain;
		public int deal;
		public int kill;
	}

	_charReport[] m_party = new _charReport[11]; //10칸 + gold

	void Start () 
	{
        // TableManager's player table must already be loaded when Start runs.
        string[] classNames = new string[csSingleton<TableManager>.instance.m_playerStat.FindAll_레벨("1").Count];

        for (int i = 0; i < csSingleton<TableManager>.instance.m_playerStat.FindAll_레벨("1").Count; i++)
        {
            classNames[i] = csSingleton<TableManager>.instance.m_playerStat.FindAll_레벨("1")[i].클래스;
        }

        for (int i = 0; i < m_party.Length; i++)
        {
            m_party[i].className = classNames[i];
            m_party[i].isMain = false;
            m_party[i].deal = 0;
            m_party[i].kill = 0;
        }

    }

	public void InitAndSetLeader(string className)
	{
		for (int i = 0; i < m_party.Length; i++)
		{
			m_party[i].deal = 0;
			m_party[i].kill = 0;
			// Entries with a different class are cleared, so exactly the matching entries become
			// main.
			m_party[i].isMain = m_party[i].className == className;
		}
	}

	public void AddDeal(string className, int damage)
	{
		for (int i = 0; i < m_party.Length; i++)
		{
			// A class name with no matching entry is silently ignored.
			if (m_party[i].className == className)
			{
				m_party[i].deal += damage;
				break;
			}
		}
	}

	public void AddKill(string className)
	{
		for (int i = 0; i < m_party.Length; i++)
		{
			if (m_party[i].className == className)
			{
				m_party[i].kill++;
				break;
			}
		}
	}

	public void Report()
	{
		for (int i = 0; i < m_party.Length; i++)
		{
			print(m_party[i].className + " - deal:" + m_party[i].deal + " - kill:" + m_party[i].kill);
		}
	}
}
