/*
 * Looks up display text by key in the game-text table, loading that table on the first call and
 * reusing it for all later calls.
 */
using UnityEngine;

/// <summary>
/// 게임 텍스트 테이블에서 키로 문구를 찾는다.
/// </summary>
public class GameTextManager : csSingleton<GameTextManager>
{
    trTable<_tableRow> m_table;

    public string GetTextFromTable(string key)
    {
        if (m_table == null)
        {
            m_table = new trTable<_tableRow>();
            m_table.Load((TextAsset)Resources.Load("Tables/게임텍스트"));
        }
        return m_table.m_rows.Find(x => x.m_cols["키"] == key).m_cols["텍스트"];
    }
}
