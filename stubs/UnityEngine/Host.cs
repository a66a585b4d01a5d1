// Stand-in for the Unity engine: the host's side, which the engine does for the scripts and the
// example and tests drive. Frame runs one frame (time, input edges, mouse messages, Start, Update,
// coroutines, end of frame, destruction, a pending level load); Reset clears everything; Scenes
// maps a scene name to the builder that makes its objects; Prefab makes an object that is not in
// the scene, for Resources.Load and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> prefabs = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> toDestroy = new List<Object>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        private static bool inEndOfFrame;
        private static GameObject mouseTarget;
        internal static string pendingLevel;

        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        public static readonly List<string> Logs = new List<string>();

        public static bool Echo = true;

        public static void Frame(float seconds)
        {
            Time.frameCount++;
            // Unlike Unity, deltaTime has no maximum here, so one long Frame call gives scripts
            // the whole step at once.
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += seconds;
            Input.BeginFrame();
            SendMouseMessages();

            List<MonoBehaviour> unstarted;
            while ((unstarted = Behaviours().Where(b => !b.started && b.awoken && b.enabledFlag && b.gameObject.activeInHierarchy).ToList()).Count > 0)
            {
                foreach (MonoBehaviour mb in unstarted)
                {
                    if (!mb.started && mb.enabledFlag && mb.gameObject.activeInHierarchy)
                    {
                        mb.started = true;
                        Call(mb, "Start");
                    }
                }
            }
            // Only Update is sent each frame; unlike Unity, this stub never calls FixedUpdate or
            // LateUpdate.
            foreach (MonoBehaviour mb in Behaviours().Where(b => b.started).ToList())
            {
                if (!mb.isDestroyed && mb.enabledFlag && mb.gameObject.activeInHierarchy)
                {
                    Call(mb, "Update");
                }
            }
            foreach (Animator animator in Object.FindObjectsOfType<Animator>())
            {
                animator.Tick();
            }
            foreach (Coroutine co in coroutines.ToList())
            {
                if (!co.done && !co.endOfFrame && Time.frameCount >= co.readyFrame
                    && (co.resumeTime < 0f || Time.time >= co.resumeTime))
                {
                    Step(co);
                }
            }
            inEndOfFrame = true;
            foreach (Coroutine co in coroutines.ToList())
            {
                if (!co.done && co.endOfFrame && Time.frameCount >= co.readyFrame)
                {
                    Step(co);
                }
            }
            inEndOfFrame = false;
            coroutines.RemoveAll(c => c.done);

            foreach (Object obj in toDestroy.ToList())
            {
                DestroyNow(obj);
            }
            toDestroy.Clear();
            if (pendingLevel != null)
            {
                LoadPendingLevel();
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in objects.Concat(prefabs))
            {
                go.isDestroyed = true;
                foreach (Component c in go.components)
                {
                    c.isDestroyed = true;
                }
            }
            objects.Clear();
            prefabs.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            Scenes.Clear();
            Logs.Clear();
            pendingLevel = null;
            mouseTarget = null;
            Time.timeScale = 1f;
            Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0f;
            Time.frameCount = 0;
            Input.Reset();
            Application.loadedLevelName = string.Empty;
            Application.platform = RuntimePlatform.WindowsPlayer;
            Application.quitRequested = false;
            Application.lastOpenedURL = null;
            QualitySettings.SetQualityLevel(0, false);
        }

        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            go.isPrefab = true;
            objects.Remove(go);
            prefabs.Add(go);
            return go;
        }

        internal static void AddLog(LogType type, object message)
        {
            string line = (type == LogType.Log ? "" : type + ": ") + message;
            Logs.Add(line);
            if (Echo)
            {
                Console.WriteLine(line);
            }
        }

        private static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>());
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in objects.Where(g => g.activeInHierarchy).ToList())
            {
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go.components.Where(c => !c.isDestroyed && type.IsInstanceOfType(c)))
                {
                    yield return c;
                }
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo found;
            if (!methods.TryGetValue(key, out found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1)
                        .OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
                }
                methods[key] = found;
            }
            return found;
        }

        private static object Invoke(MethodInfo method, MonoBehaviour mb, object arg)
        {
            try
            {
                return method.Invoke(mb, method.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                return null;
            }
        }

        /// <summary>Runs an engine message on a script, if it has one; what it throws is logged.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo method = FindMethod(mb.GetType(), name);
            if (method == null)
            {
                return false;
            }
            try
            {
                object result = Invoke(method, mb, arg);
                if (result is IEnumerator && mb.gameObject.activeInHierarchy)
                {
                    mb.StartCoroutine((IEnumerator)result);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return true;
        }

        /// <summary>Sends an engine message to every script of an object, disabled ones included.</summary>
        internal static void Message(GameObject go, string name, object arg = null)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!mb.isDestroyed)
                {
                    Call(mb, name, arg);
                }
            }
        }

        /// <summary>
        /// Unlike Unity, which sends no message to an inactive object, this delivers to the
        /// object's scripts whether the object is active or not.
        /// </summary>
        internal static void SendMessage(GameObject go, string name, object arg, bool hasArg)
        {
            bool received = false;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo method = FindMethod(mb.GetType(), name);
                if (method != null && !mb.isDestroyed)
                {
                    received = true;
                    object result = Invoke(method, mb, arg);
                    if (result is IEnumerator)
                    {
                        mb.StartCoroutine((IEnumerator)result);
                    }
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + name + " has no receiver!");
            }
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabledFlag && !mb.isDestroyed && mb.gameObject.activeInHierarchy)
            {
                Call(mb, "OnEnable");
            }
        }

        /// <summary>
        /// Makes a change that can turn objects on or off in the hierarchy, then wakes and enables
        /// the scripts that became active and disables those that stopped, stopping their coroutines.
        /// </summary>
        internal static void ChangeActive(GameObject go, Action change)
        {
            List<GameObject> subtree = go.transform.Subtree().Select(t => t.gameObject).ToList();
            List<bool> before = subtree.Select(g => g.activeInHierarchy).ToList();
            change();
            for (int i = 0; i < subtree.Count; i++)
            {
                bool now = subtree[i].activeInHierarchy;
                if (now == before[i])
                {
                    continue;
                }
                foreach (MonoBehaviour mb in subtree[i].components.OfType<MonoBehaviour>().ToList())
                {
                    if (now && subtree[i].activeInHierarchy)
                    {
                        Wake(mb);
                    }
                    else if (!now)
                    {
                        StopCoroutines(mb);
                        if (mb.awoken && mb.enabledFlag)
                        {
                            Call(mb, "OnDisable");
                        }
                    }
                }
            }
        }

        private static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == mb))
            {
                co.done = true;
            }
        }

        internal static void Step(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || co.done)
            {
                co.done = true;
                return;
            }
            object current = co.routine.Current;
            // Any yielded value other than WaitForSeconds or WaitForEndOfFrame resumes next frame,
            // so yielding a started Coroutine does not wait for it to finish, unlike Unity.
            co.readyFrame = Time.frameCount + 1;
            co.resumeTime = -1f;
            co.endOfFrame = current is WaitForEndOfFrame;
            if (co.endOfFrame && !inEndOfFrame)
            {
                co.readyFrame = Time.frameCount;
            }
            if (current is WaitForSeconds)
            {
                co.resumeTime = Time.time + ((WaitForSeconds)current).seconds;
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null && !toDestroy.Contains(obj))
            {
                toDestroy.Add(obj);
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go == null)
            {
                DestroyComponent((Component)obj);
                return;
            }
            foreach (Transform t in go.transform.Subtree().Reverse().ToList())
            {
                foreach (Component c in t.gameObject.components.ToList())
                {
                    DestroyComponent(c);
                }
                t.gameObject.isDestroyed = true;
                objects.Remove(t.gameObject);
            }
            go.transform.SetParent(null);
            if (mouseTarget == go)
            {
                mouseTarget = null;
            }
        }

        private static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && mb.awoken)
            {
                StopCoroutines(mb);
                if (mb.enabledFlag && mb.gameObject.activeInHierarchy)
                {
                    Call(mb, "OnDisable");
                }
                Call(mb, "OnDestroy");
            }
            c.isDestroyed = true;
        }

        private static void LoadPendingLevel()
        {
            string level = pendingLevel;
            pendingLevel = null;
            Action builder;
            if (!Scenes.TryGetValue(level, out builder))
            {
                Debug.LogError("Level '" + level + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.persistent).ToList())
            {
                DestroyNow(go);
            }
            Application.loadedLevelName = level;
            builder();
        }

        /// <summary>
        /// Only OnMouseDown and OnMouseUp are sent, for the left button; unlike Unity, there is no
        /// OnMouseEnter, OnMouseExit, OnMouseOver, OnMouseDrag or OnMouseUpAsButton.
        /// </summary>
        private static void SendMouseMessages()
        {
            if (Input.GetMouseButtonDown(0) && Camera.main != null)
            {
                mouseTarget = Camera.main.ObjectUnderScreenPoint(Input.mousePosition);
                if (mouseTarget != null)
                {
                    Message(mouseTarget, "OnMouseDown");
                }
            }
            else if (Input.GetMouseButtonUp(0) && mouseTarget != null)
            {
                GameObject target = mouseTarget;
                mouseTarget = null;
                Message(target, "OnMouseUp");
            }
        }

        internal static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            clone.SetActive(source.activeSelf);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name);
            clone.activeSelfFlag = false;
            clone.layer = source.layer;
            clone.tag = source.tag;
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            clone.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform)
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform.SetParent(clone.transform);
                childClone.activeSelfFlag = child.gameObject.activeSelf;
            }
            return clone;
        }

        private static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            Behaviour b = from as Behaviour;
            if (b != null)
            {
                ((Behaviour)to).enabledFlag = b.enabledFlag;
            }
            for (Type t = from.GetType(); !engineBases.Contains(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (f.IsPublic && !f.IsNotSerialized) || f.IsDefined(typeof(SerializeField), false)
                        || t.Assembly == typeof(Host).Assembly;
                    if (serialized && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        f.SetValue(to, Remap(f.GetValue(from), map));
                    }
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object obj = value as Object;
            if (!ReferenceEquals(obj, null) && map.ContainsKey(obj))
            {
                return map[obj];
            }
            Array array = value as Array;
            if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            // Other values, such as a List or an array of non-Object elements, are shared by
            // reference between original and clone. Object references inside them are not remapped
            // either, whereas Unity gives the clone its own copy, pointing into the cloned
            // hierarchy.
            return value;
        }
    }
}
