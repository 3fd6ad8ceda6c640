using UnityEngine;

/// <summary>
/// Gives the one live T of the scene through Instance, found on first use.
/// </summary>
public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T m_instance;

    public static T Instance
    {
        get
        {
            // Unity's null: a destroyed instance is looked up again.
            if (m_instance == null)
            {
                m_instance = FindObjectOfType<T>();
            }
            return m_instance;
        }
    }
}
