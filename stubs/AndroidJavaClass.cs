// Stand-in for Unity's Android bridge (AndroidJavaClass): no device here, so static calls are logged.
namespace UnityEngine
{
    public class AndroidJavaClass
    {
        readonly string m_className;

        public AndroidJavaClass(string className)
        {
            m_className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Debug.Log(m_className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }
    }
}
