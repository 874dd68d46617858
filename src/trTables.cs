/*
 * Parses tab-separated text tables into rows that map column names to cell strings, with the first
 * non-empty line as the header. Typed row classes such as _playerStat read named columns through
 * properties, and trPlayersStat filters rows by comparing cell text. Each table is its own trTable
 * subclass so a manager can hold one typed field per table.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 테이블 한 행: 열 이름으로 값을 찾는다.
/// </summary>
public class _tableRow
{
    public Dictionary<string, string> m_cols = new Dictionary<string, string>();
}

/// <summary>
/// 모든 테이블이 같이 쓰는 로더. 탭으로 나눈 텍스트, 첫 줄은 열 이름.
/// </summary>
public class trTable<T> where T : _tableRow, new()
{
    public List<T> m_rows = new List<T>();

    public void Load(TextAsset ta)
    {
        // Carriage returns are removed and empty lines dropped, so CRLF files and trailing
        // newlines add no rows.
        string[] lines = ta.text.Replace("\r", "").Split(new[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        string[] names = lines[0].Split('\t');
        for (int i = 1; i < lines.Length; i++)
        {
            string[] cols = lines[i].Split('\t');
            T row = new T();
            for (int c = 0; c < names.Length; c++)
            {
                // A short line fills its missing columns with empty strings, cells beyond the
                // header are ignored, and a repeated header name keeps the last cell.
                row.m_cols[names[c]] = c < cols.Length ? cols[c] : string.Empty;
            }
            // Rows are appended, so loading the same table twice doubles them.
            m_rows.Add(row);
        }
    }
}

public class _playerStat : _tableRow
{
    public string 클래스 { get { return m_cols["클래스"]; } }
    public string 레벨 { get { return m_cols["레벨"]; } }
    public string 겉모습프리팹 { get { return m_cols["겉모습프리팹"]; } }
    public string 공격력 { get { return m_cols["공격력"]; } }
    public string 체력 { get { return m_cols["체력"]; } }
}

public class trPlayersStat : trTable<_playerStat>
{
    public List<_playerStat> FindAll_레벨(string level)
    {
        return m_rows.FindAll(x => x.레벨 == level);
    }

    public List<_playerStat> FindAll_클래스(string className)
    {
        return m_rows.FindAll(x => x.클래스 == className);
    }
}

public class trEnemyStat : trTable<_tableRow> { }
public class trOperationWave : trTable<_tableRow> { }
public class trStageInfo : trTable<_tableRow> { }
public class trProductList : trTable<_tableRow> { }
public class trDropItems : trTable<_tableRow> { }
public class trDropItemTable : trTable<_tableRow> { }
public class trMissionObjectTable : trTable<_tableRow> { }
public class trCharacterBuy : trTable<_tableRow> { }
public class trBossRuler : trTable<_tableRow> { }
