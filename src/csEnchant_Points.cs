/*
 * Holds a current and a maximum point count. IsPointOver is true only when current exceeds
 * maximum, so equal values are not over.
 */
using UnityEngine;
using UnityEngine.UI;

public class csEnchant_Points : MonoBehaviour {

    public Text m_text;
    int m_curPoint;
    int m_maxPoint;
    
    void RefreshPoints()
    {
    }

    void ChangePoint(int cur)
    {
        m_curPoint = cur;
    }

    public bool IsPointOver()
    {
        if (m_curPoint > m_maxPoint)
        {
            return true;
        }
        return false;
    }
}
