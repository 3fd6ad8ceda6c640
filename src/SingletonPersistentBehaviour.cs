using UnityEngine;

/// <summary>
/// Like SingletonBehaviour, but the found object is kept across scene loads.
/// </summary>
public class SingletonPersistentBehaviour<T> : SingletonBehaviour<T> where T : MonoBehaviour
{
    public static new T Instance
    {
        get
        {
            T instance = SingletonBehaviour<T>.Instance;
            if (instance != null)
            {
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }
}
