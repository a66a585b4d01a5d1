// Stand-in for the Unity engine API: MonoBehaviour, the base of every script, with its coroutines.
using System.Collections;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartRoutine(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = Host.FindMethod(GetType(), methodName);
            return StartRoutine((IEnumerator)method.Invoke(this, null), methodName);
        }

        private Coroutine StartRoutine(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine, methodName);
            Host.coroutines.Add(co);
            Host.Step(co);
            return co;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine co in Host.coroutines.Where(c => c.owner == this && c.methodName == methodName))
            {
                co.done = true;
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in Host.coroutines.Where(c => c.owner == this))
            {
                co.done = true;
            }
        }
    }
}
