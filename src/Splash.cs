/*
 * Starts loading the "Main" scene asynchronously when LoadMainScene is called and keeps the
 * operation for polling each frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour
{
    AsyncOperation m_load;

    public void LoadMainScene()
    {
        m_load = SceneManager.LoadSceneAsync("Main");
    }

    private void Update()
    {
        if (m_load != null)
        {
            if (m_load.isDone)
            {
            }
        }
    }
}
