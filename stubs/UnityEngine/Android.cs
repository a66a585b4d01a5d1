// Stand-in for the Unity engine API: AndroidJavaObject, AndroidJavaClass and AndroidJNIHelper.
// There is no Java here: each call is logged as "[Android] ..." and returns default values.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private string className;

        protected AndroidJavaObject(string className, string log)
        {
            this.className = className;
            Debug.Log("[Android] " + log);
        }

        public AndroidJavaObject(string className, params object[] args)
            : this(className, "new " + className + "(" + string.Join(", ", args) + ")")
        {
        }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("[Android] " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return default(T);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            string call = className + "." + methodName + "(" + string.Join(", ", args) + ")";
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                // Returns a new logging stub named after the call text, never null; Unity returns
                // the Java method's actual result.
                return (T)(object)new AndroidJavaObject(call, call);
            }
            Debug.Log("[Android] " + call);
            return default(T);
        }

        /// <summary>
        /// Releases nothing here; Unity frees the Java reference.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, "class " + className)
        {
        }
    }

    public static class AndroidJNIHelper
    {
        public static bool debug;
    }
}
