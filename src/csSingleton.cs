using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 씬 하나에 하나만 있는 매니저의 기반. instance는 씬에 있는 T를 찾고, 없으면 T의 이름으로 만들어 씬이 바뀌어도 남긴다.
/// </summary>
public class csSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T m_instance;

    public static T instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = FindObjectOfType<T>();
                if (m_instance == null)
                {
                    GameObject obj = new GameObject(typeof(T).Name);
                    m_instance = obj.AddComponent<T>();
                    DontDestroyOnLoad(obj);
                }
            }
            return m_instance;
        }
    }

    protected virtual void OnDestroy()
    {
        if (m_instance == this) m_instance = null;
    }

    protected virtual void OnActiveSceneChanged(Scene s1, Scene s2)
    {
    }
}
