/*
 * Forwards clicks on this object's Button to csEnchant_PosManager.OnBackButton, and removes all
 * listeners when destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class csEnchant_BackBtn : MonoBehaviour {

    Button m_button;
    public csEnchant_PosManager m_mgr;

    void Awake()
    {
        m_button = GetComponent<Button>();
        m_button.onClick.AddListener(OnBackButton);
    }

    void OnDestroy()
    {
        m_button.onClick.RemoveAllListeners();
    }

    void OnBackButton()
    {
        m_mgr.OnBackButton();
    }
}
