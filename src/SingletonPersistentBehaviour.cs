using UnityEngine;

/// <summary>
/// Like SingletonBehaviour, but the found object is kept across scene loads.
/// </summary>
public class SingletonPersistentBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T m_instance;

    public static T Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = FindObjectOfType<T>();
                if (m_instance != null)
                {
                    DontDestroyOnLoad(m_instance.gameObject);
                }
            }
            return m_instance;
        }
    }
}
