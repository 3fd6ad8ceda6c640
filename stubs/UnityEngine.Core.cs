// Stand-in for the Unity engine's object model (UnityEngine): objects with Unity's null rules,
// GameObjects with components, a transform hierarchy, the MonoBehaviour life cycle found by name,
// coroutines, Invoke, and a frame loop (PlayerLoop.Tick) that the host steps in place of Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.m_destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (!a || !b)
                return !a && !b;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && !this;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        /// <summary>
        /// Clones the whole GameObject tree of original with its components' fields; references
        /// that point inside the tree are pointed at the clones.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = source.Clone(map);
            clone.name = source.name + "(Clone)";
            foreach (Object o in map.Values)
            {
                if (o is Component c)
                    c.Remap(map);
            }
            clone.transform.SetParent(parent);
            return (T)map[original];
        }

        /// <summary>
        /// Destruction is immediate here, while Unity delays it until after the current frame's
        /// Update loop. Destroying a Transform does nothing here, where Unity refuses it with an
        /// error.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is GameObject go)
                go.DestroyTree();
            else if (o is Component c && !(o is Transform))
                c.DestroyComponent();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in GameObject.s_all.ToArray())
            {
                if (go.activeInHierarchy && go.GetComponent<T>() is T found)
                    return found;
            }
            return null;
        }

        public static void DontDestroyOnLoad(Object o)
        {
            Transform t = o is GameObject go ? go.transform : (o as Component).transform;
            while (t.parent != null)
                t = t.parent;
            t.gameObject.m_keep = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> s_all = new List<GameObject>();
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_keep;
        bool m_active = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            // Every object gets a RectTransform here, where a new GameObject in Unity gets a plain
            // Transform.
            Attach(typeof(RectTransform));
            s_all.Add(this);
        }

        public Transform transform { get { return (Transform)m_components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_active; } }

        public bool activeInHierarchy
        {
            get { return m_active && !m_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            m_active = value;
            Refresh();
        }

        public static GameObject Find(string name)
        {
            return s_all.Find(go => go.name == name && go.activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Attach(typeof(T));
            Refresh();
            return c;
        }

        Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.m_gameObject = this;
            m_components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
            {
                if (c is T found && !c.m_destroyed)
                    return found;
            }
            return default(T);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy)
                return default(T);
            T found = GetComponent<T>();
            for (int i = 0; found == null && i < transform.m_children.Count; i++)
                found = transform.m_children[i].gameObject.GetComponentInChildren<T>(includeInactive);
            return found;
        }

        /// <summary>
        /// Brings every behaviour of this tree in step with its active state: Awake, OnEnable,
        /// OnDisable as Unity would send them.
        /// </summary>
        internal void Refresh()
        {
            foreach (Component c in m_components.ToArray())
                (c as Behaviour)?.Refresh();
            foreach (Transform child in transform.m_children.ToArray())
                child.gameObject.Refresh();
        }

        internal GameObject Clone(Dictionary<Object, Object> map)
        {
            var go = new GameObject(name);
            go.m_active = m_active;
            go.m_components.Clear();
            foreach (Component c in m_components)
            {
                Component copy = c.Copy(go);
                go.m_components.Add(copy);
                map[c] = copy;
            }
            map[this] = go;
            foreach (Transform child in transform.m_children)
            {
                Transform copy = child.gameObject.Clone(map).transform;
                copy.m_parent = go.transform;
                go.transform.m_children.Add(copy);
            }
            return go;
        }

        internal void DestroyTree()
        {
            if (m_destroyed)
                return;
            foreach (Transform child in transform.m_children.ToArray())
                child.gameObject.DestroyTree();
            foreach (Component c in m_components.ToArray())
            {
                if (!(c is Transform))
                    c.DestroyComponent();
            }
            m_destroyed = true;
            transform.m_parent?.m_children.Remove(transform);
            s_all.Remove(this);
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return m_gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.GetComponent<T>();
                if (found != null && t.gameObject.activeInHierarchy)
                    return found;
            }
            return default(T);
        }

        internal virtual Component Copy(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.m_gameObject = owner;
            return copy;
        }

        /// <summary>
        /// Points fields that reference the original tree at its clones; events get their own
        /// listener lists.
        /// </summary>
        internal void Remap(Dictionary<Object, Object> map)
        {
            for (Type t = GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(this);
                    if (value is Object o && map.TryGetValue(o, out Object clone))
                        f.SetValue(this, clone);
                    else if (value is Events.UnityEvent)
                        f.SetValue(this, Activator.CreateInstance(value.GetType()));
                }
            }
        }

        internal virtual void DestroyComponent()
        {
            m_destroyed = true;
            m_gameObject.m_components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

        bool m_enabled = true;
        internal bool m_awoken;
        internal bool m_enableSent;
        internal bool m_started;

        public bool enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; Refresh(); }
        }

        internal override Component Copy(GameObject owner)
        {
            var copy = (Behaviour)base.Copy(owner);
            copy.m_awoken = copy.m_enableSent = copy.m_started = false;
            return copy;
        }

        internal void Refresh()
        {
            if (m_destroyed)
                return;
            if (gameObject.activeInHierarchy && !m_awoken)
            {
                m_awoken = true;
                Send("Awake");
            }
            bool on = m_enabled && gameObject.activeInHierarchy && !m_destroyed;
            if (on != m_enableSent)
            {
                m_enableSent = on;
                Send(on ? "OnEnable" : "OnDisable");
            }
        }

        internal override void DestroyComponent()
        {
            if (m_enableSent)
            {
                m_enableSent = false;
                Send("OnDisable");
            }
            if (m_awoken)
                Send("OnDestroy");
            base.DestroyComponent();
        }

        /// <summary>
        /// Calls the parameterless method of that name, public or not, found through the class
        /// hierarchy like Unity's messages.
        /// </summary>
        internal object Send(string message)
        {
            string key = GetType().FullName + "." + message;
            if (!s_methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = GetType(); method == null && t != typeof(Behaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                s_methods[key] = method;
            }
            try
            {
                return method?.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                // Unity catches an exception thrown by a message, logs it and goes on with the
                // other behaviours. Here it is rethrown, ending the Tick or the call that sent the
                // message.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                return null;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            PlayerLoop.s_coroutines.Add(coroutine);
            // Unity refuses to start a coroutine on an inactive GameObject and logs an error. Here
            // Step marks it done without a message.
            coroutine.Step(true);
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            PlayerLoop.s_coroutines.ForEach(c => c.Stop(this));
        }

        public void Invoke(string methodName, float time)
        {
            PlayerLoop.s_invokes.Add(new KeyValuePair<float, Action>(Time.time + time, () =>
            {
                if (this)
                    Send(methodName);
            }));
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    /// <summary>
    /// Step has no case for this type, so it waits like yield null until the next frame, whereas
    /// Unity resumes it at the end of the same frame.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour m_owner;
        readonly IEnumerator m_routine;
        internal bool m_done;
        object m_waitFor;
        float m_resumeAt;
        int m_frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_routine = routine;
        }

        internal void Stop(MonoBehaviour owner)
        {
            if (m_owner == owner)
                m_done = true;
        }

        /// <summary>
        /// Runs the routine to its next yield once what it waits for is over; a routine resumes
        /// at the earliest in the frame after the one it yielded in.
        /// </summary>
        internal void Step(bool first = false)
        {
            if (m_done || !m_owner || !m_owner.gameObject.activeInHierarchy)
            {
                m_done = true;
                return;
            }
            if (!first && (m_frame == Time.frameCount || Time.time < m_resumeAt
                || (m_waitFor as Coroutine)?.m_done == false || (m_waitFor as AsyncOperation)?.isDone == false))
                return;
            m_frame = Time.frameCount;
            if (!m_routine.MoveNext())
            {
                m_done = true;
                return;
            }
            // Only a Coroutine, an AsyncOperation or WaitForSeconds is waited on. A yielded
            // IEnumerator is treated like null and never run, whereas Unity runs it as a nested
            // coroutine.
            m_waitFor = m_routine.Current;
            m_resumeAt = m_waitFor is WaitForSeconds w ? Time.time + w.m_seconds : 0f;
        }
    }

    /// <summary>
    /// The host's part of Unity: each Tick is one frame.
    /// </summary>
    public static class PlayerLoop
    {
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<float, Action>> s_invokes = new List<KeyValuePair<float, Action>>();

        internal static List<Behaviour> LiveBehaviours()
        {
            var live = new List<Behaviour>();
            foreach (GameObject go in GameObject.s_all.ToArray())
            {
                foreach (Component c in go.m_components)
                {
                    if (c is Behaviour b && b.m_enableSent)
                        live.Add(b);
                }
            }
            return live;
        }

        public static void Tick(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;

            List<Behaviour> live = LiveBehaviours();
            foreach (Behaviour b in live)
            {
                if (b.m_enableSent && !b.m_started)
                {
                    b.m_started = true;
                    if (b.Send("Start") is IEnumerator routine)
                        ((MonoBehaviour)b).StartCoroutine(routine);
                }
            }
            // Only Start and Update are sent each frame; LateUpdate and FixedUpdate, which Unity
            // also calls, never run here.
            foreach (Behaviour b in live)
            {
                if (b.m_enableSent)
                    b.Send("Update");
            }

            foreach (Coroutine c in s_coroutines.ToArray())
                c.Step();
            s_coroutines.RemoveAll(c => c.m_done);

            foreach (var invoke in s_invokes.ToArray())
            {
                if (invoke.Key <= Time.time)
                {
                    s_invokes.Remove(invoke);
                    invoke.Value();
                }
            }

            DG.Tweening.DOTween.Step(deltaTime);
            SceneManagement.SceneManager.Step();
        }
    }

    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        Vector3 m_euler;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 localEulerAngles
        {
            get { return m_euler; }
            set { m_euler = Quaternion.Euler(value).eulerAngles; }
        }

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value); }
        }

        public int childCount { get { return m_children.Count; } }

        public Transform GetChild(int index)
        {
            return m_children[index];
        }

        /// <summary>
        /// Only a direct child's exact name matches, whereas Unity's Find also accepts a
        /// slash-separated path.
        /// </summary>
        public Transform Find(string name)
        {
            return m_children.Find(t => t.name == name);
        }

        /// <summary>
        /// The local position and angles are kept as they are, so the world position moves with the
        /// new parent. Unity's SetParent keeps the world position by default.
        /// </summary>
        public void SetParent(Transform parent)
        {
            m_parent?.m_children.Remove(this);
            m_parent = parent;
            parent?.m_children.Add(this);
            gameObject.Refresh();
        }

        /// <summary>
        /// Rotations add up per axis through the hierarchy (euler angles only).
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return m_parent == null ? m_euler : Quaternion.Euler(m_parent.eulerAngles + m_euler).eulerAngles; }
            set { localEulerAngles = m_parent == null ? value : value - m_parent.eulerAngles; }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(eulerAngles); }
            set { eulerAngles = value.eulerAngles; }
        }

        public Vector3 position
        {
            get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
            set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public void Rotate(Vector3 eulers)
        {
            localEulerAngles = m_euler + eulers;
        }

        /// <summary>
        /// Only the Z rotation is applied and scale is ignored, whereas Unity applies the full
        /// rotation and scale.
        /// </summary>
        public Vector3 TransformPoint(Vector3 point)
        {
            return position + RotateZ(point, eulerAngles.z);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            return RotateZ(point - position, -eulerAngles.z);
        }

        static Vector3 RotateZ(Vector3 p, float degrees)
        {
            float r = degrees * Mathf.Deg2Rad;
            return new Vector3(p.x * Mathf.Cos(r) - p.y * Mathf.Sin(r), p.x * Mathf.Sin(r) + p.y * Mathf.Cos(r), p.z);
        }

        internal override Component Copy(GameObject owner)
        {
            var copy = new RectTransform { m_gameObject = owner, localPosition = localPosition, localScale = localScale, m_euler = m_euler };
            copy.sizeDelta = (this as RectTransform).sizeDelta;
            return copy;
        }
    }

    /// <summary>
    /// Every GameObject's transform; anchors sit at the parent's centre, so anchoredPosition is
    /// the local x and y.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        public enum Edge { Left, Right, Top, Bottom }

        public Vector2 sizeDelta { get; set; }

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect
        {
            get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); }
        }

        /// <summary>
        /// Unity moves the anchors to the chosen edge. Here they stay at the centre, so the inset
        /// is measured from the parent's centre.
        /// </summary>
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            float centre = inset + size / 2;
            if (edge == Edge.Left || edge == Edge.Right)
            {
                sizeDelta = new Vector2(size, sizeDelta.y);
                anchoredPosition = new Vector2(edge == Edge.Left ? centre : -centre, anchoredPosition.y);
            }
            else
            {
                sizeDelta = new Vector2(sizeDelta.x, size);
                anchoredPosition = new Vector2(anchoredPosition.x, edge == Edge.Bottom ? centre : -centre);
            }
        }
    }
}
