/*
 * Connects the row of formation toggles to csEnchant_PosManager: a toggle change selects a
 * formation by child index, and no-use changes are broadcast to the buttons below.
 */
using UnityEngine;

public class csEnchant_FormationGroup : MonoBehaviour {

    public csEnchant_PosManager m_posManager;

    public void OnToggleChanged()
    {
        // Takes the first child whose Toggle is on, so child order is the formation index. When
        // none is on, activeChild stays -1 and nothing is selected.
        int activeChild = -1;

        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).GetComponent<UnityEngine.UI.Toggle>().isOn)
            {
                activeChild = i;
                break;
            }
        }

        if (activeChild != -1)
        {
            m_posManager.OnSelected(activeChild);
        }
    }


    /// <summary>
    /// Shows the no-use overlay of the formation button at index while it is switched off.
    /// </summary>
    public void OnCheckedNoUse(int index, bool bDontUse)
    {

        if (bDontUse)
        {
            // BroadcastMessage reaches every csEnchant_PosButton below this object, and each
            // compares index with its own m_index.
            BroadcastMessage("TurnOffState", index, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            BroadcastMessage("TurnOnState", index, SendMessageOptions.DontRequireReceiver);
        }
    }
}
