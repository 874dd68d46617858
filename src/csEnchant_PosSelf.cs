/*
 * Lets the player drag and turn one sidekick position on the enchant board. A press selects it:
 * the manager clears the other selections and loads this position into the sliders, and the shared
 * highlighter moves here. A drag turns it toward a hit on a collider named with "Sword", or
 * otherwise moves it by the change in the hit point. Releasing reports the final local transform
 * to the manager, which saves. Input is ignored while the pointer is over UI or the no-use overlay
 * is shown.
 */
using UnityEngine;

public class csEnchant_PosSelf : MonoBehaviour {

    public Transform m_highlighter;

    bool m_bSelected;
    UnityEngine.UI.Image m_noUseWindow;

    // Use this for initialization
    void Awake () {
        // The overlay is looked up once by tag, so an object tagged "Enchant_NoUse" with an Image
        // must exist when this Awakes.
        m_noUseWindow = GameObject.FindGameObjectWithTag("Enchant_NoUse").GetComponent<UnityEngine.UI.Image>();
    }
	
    /// <summary>
    /// Zero means no previous hit, so the first drag frame only records a point; a real hit exactly
    /// at the origin is treated the same way.
    /// </summary>
    Vector3 m_oldMousePos;


    void OnMouseDrag()
    {
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }

        if (m_noUseWindow.enabled)
        {
            return;
        }

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 100.0f))
        {
            if (hit.collider.name.Contains("Sword"))
            {
                // y is flattened to 0, so the object turns only around the vertical axis.
                transform.LookAt(new Vector3(hit.point.x, 0, hit.point.z));
            }

            else
            {
                //처음 클릭 한거아니고, 
                if (m_oldMousePos == Vector3.zero)
                {
                    m_oldMousePos = new Vector3(hit.point.x, 0, hit.point.z);
                    return;
                }

                // d is previous minus current, so subtracting it follows the mouse: moving from
                // (1,0,0) to (1.2,0,0) gives d = (-0.2,0,0) and adds 0.2 to x.
                Vector3 d = m_oldMousePos - (new Vector3(hit.point.x, 0, hit.point.z));

                //적용
                if (Vector3.Distance(Vector3.zero, new Vector3(hit.point.x, 0, hit.point.z)) < 2f)
                {
                    // Movement is applied only while the hit point is within 2 units of the world
                    // origin; otherwise m_oldMousePos stays at the last accepted point.
                    transform.localPosition -= d;
                    m_oldMousePos = new Vector3(hit.point.x, 0, hit.point.z);
                }
            }

            

            
        }
    }

    void OnMouseDown()
    {
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }

        // Reset before the overlay check so the next drag always starts from a fresh point.
        m_oldMousePos = Vector3.zero;

        if (m_noUseWindow.enabled)
        {
            return;
        }

        transform.parent.GetComponent<csEnchant_PosManager>().OtherUnselect();
        m_bSelected = true;
        // int.Parse depends on csEnchant_PosManager.InitPosName having renamed this object to its
        // child index.
        transform.parent.GetComponent<csEnchant_PosManager>().OnPositionSelected(int.Parse(name), transform.localPosition);

        m_highlighter.gameObject.SetActive(true);
        m_highlighter.SetParent(transform);
        m_highlighter.localPosition = Vector3.zero;
    }

    void Unselect()
    {
        m_bSelected = false;
    }

    void OnMouseUp()
    {
        m_oldMousePos = Vector3.zero;

        if (m_noUseWindow.enabled)
        {
            return;
        }

        // The rotation is sent as localEulerAngles, the same form SetPositions writes back.
        transform.parent.GetComponent<csEnchant_PosManager>().OnDoneDrag(int.Parse(name), transform.localPosition, transform.localEulerAngles);
    }
}
