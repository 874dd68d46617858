/*
 * Fans calls out to each csEnchant_StatModifier child (load a position, clear) and passes their
 * slider changes up to the csEnchant_PosManager received through SetPosManager.
 */
using UnityEngine;

public class csEnchant_Parent_StatModifier : MonoBehaviour
{
    csEnchant_PosManager m_manager;
    
    public void SetPosManager(csEnchant_PosManager posMgr)
    {
        m_manager = posMgr;        
    }

    public void InitStatModifier(_position posData, int index)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).GetComponent<csEnchant_StatModifier>().InitStat(posData, index);
        }
    }

    public void OnStepChanged(float v, int index, string statName)
    {
        // The float slider value is truncated to int. SetPosManager must have run first, since
        // m_manager is set only there.
        m_manager.OnStepChanged((int)v, index, statName);
    }

    public void ClearStatModifier()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).GetComponent<csEnchant_StatModifier>().ClearStat();
        }
    }
}
