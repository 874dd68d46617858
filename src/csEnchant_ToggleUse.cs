/*
 * Connects the no-use Toggle to csEnchant_PosManager.OnToggled and to the overlay Image tagged
 * "Enchant_NoUse". While the overlay is enabled, csEnchant_PosSelf ignores presses and drags. The
 * Z key flips the toggle, and OnChangeFormation sets it from the selected formation's flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class csEnchant_ToggleUse : MonoBehaviour
{
    Toggle m_toggle;
    UnityEngine.UI.Image m_noUseWindow;

    public csEnchant_PosManager m_posManager;

    void Awake()
    {
        m_toggle = GetComponent<Toggle>();
        // The listener ignores the event argument and reads isOn again.
        m_toggle.onValueChanged.AddListener(x => OnToggled(m_toggle.isOn));
        m_noUseWindow = GameObject.FindGameObjectWithTag("Enchant_NoUse").GetComponent<UnityEngine.UI.Image>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Z))
        {
            m_toggle.isOn = !m_toggle.isOn;
        }
    }

    void Destroy()
    {
        m_toggle.onValueChanged.RemoveListener(x => OnToggled(m_toggle.isOn));
    }

    public void OnChangeFormation(bool bDontUse)
    {
        // Setting isOn fires onValueChanged only when the value changes, which then runs
        // OnToggled, so the overlay follows the selected formation.
        m_toggle.isOn = bDontUse;
    }

    public void OnToggled(bool bDontUse)
    {
        //사용중지 여부
        m_posManager.OnToggled(bDontUse);
        // The overlay is enabled after the manager has stored and saved the flag.
        m_noUseWindow.enabled = bDontUse;
    }
}
