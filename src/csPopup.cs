using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 제목과 내용을 보여주는 팝업. Yes, No 버튼은 각자의 콜백을 부르고 팝업을 닫는다.
/// </summary>
public class csPopup : MonoBehaviour
{
    public void InitPopup(string title, string message, System.Action yes, System.Action no)
    {
        Text[] texts = GetComponentsInChildren<Text>();
        texts[0].text = title;
        texts[1].text = message;

        foreach (Button btn in GetComponentsInChildren<Button>())
        {
            System.Action callback = btn.name == "Yes" ? yes : no;
            btn.onClick.AddListener(() => OnClose(callback));
        }
    }

    void OnClose(System.Action callback)
    {
        if (callback != null) callback();
        Destroy(gameObject);
    }
}
