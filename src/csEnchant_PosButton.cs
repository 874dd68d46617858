/*
 * Shows or hides the no-use overlay of one formation button. Awake takes a child whose name
 * contains "no" as the overlay and hides it. The broadcast TurnOnState and TurnOffState messages
 * act only when their index equals m_index.
 */
using UnityEngine;
using UnityEngine.UI;

public class csEnchant_PosButton : MonoBehaviour {

    GameObject m_noUse;
    public int m_index;
    public Text m_label;

	// Use this for initialization
	void Awake () {
	    for (int i=0; i < transform.childCount; i++)
	    {
	        // The match is case-sensitive, and if several children match, the last one is kept.
	        if (transform.GetChild(i).name.Contains("no"))
	        {
	            m_noUse = transform.GetChild(i).gameObject;
                m_noUse.SetActive(false);
	        }
	    }
	}
	
	void TurnOnState(int index) {

	    if (index == m_index)
	    {
	        m_noUse.SetActive(false);
	    }
	}

    void TurnOffState(int index)
    {
        if (index == m_index)
        {
            m_noUse.SetActive(true);
        }
    }
}
