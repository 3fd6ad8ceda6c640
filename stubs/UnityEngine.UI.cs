// Stand-in for Unity's UI, events, input events and scene loading (UnityEngine.UI,
// UnityEngine.Events, UnityEngine.EventSystems, UnityEngine.SceneManagement): components that hold
// what the game sets on them; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> m_calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_calls.Add(call); }
        public void RemoveListener(UnityAction call) { m_calls.Remove(call); }
        public void RemoveAllListeners() { m_calls.Clear(); }

        public void Invoke()
        {
            foreach (UnityAction call in m_calls.ToArray())
                call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene s_active;
        static string s_loading;
        static int s_requestFrame;
        static AsyncOperation s_operation;

        public static Scene GetActiveScene()
        {
            return s_active;
        }

        /// <summary>
        /// The next frame, every root object not kept by DontDestroyOnLoad is destroyed and the
        /// named scene becomes the active one (it holds no objects of its own here).
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            s_loading = sceneName;
            s_requestFrame = Time.frameCount;
            return s_operation = new AsyncOperation();
        }

        internal static void Step()
        {
            if (s_loading == null || Time.frameCount == s_requestFrame)
                return;
            foreach (GameObject go in GameObject.s_all.ToArray())
            {
                if (go.transform.parent == null && !go.m_keep)
                    Object.Destroy(go);
            }
            s_active = new Scene { name = s_loading };
            s_loading = null;
            s_operation.isDone = true;
        }
    }
}
