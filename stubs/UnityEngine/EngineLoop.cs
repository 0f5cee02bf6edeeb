// Stand-in for the Unity engine (not a rebuilt engine). EngineLoop is the stand-in's own API:
// it runs frames (Start, Update, Invoke, coroutines, LateUpdate, end of frame, deferred
// Destroy), sends the messages Unity calls by name, and taps a GameObject as NGUI's camera would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// Each frame moves game time on by exactly this much, whatever the wall clock shows,
        /// unlike Unity, where the frame's length is measured.
        /// </summary>
        public const float FrameSeconds = 1f / 30f;

        static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> messageCache = new Dictionary<string, MethodInfo>();

        /// <summary>Exceptions thrown by messages and coroutines; Unity logs them and goes on, and so does this.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        class Invocation
        {
            public MonoBehaviour owner;
            public string methodName;
            public float time;
            public float repeatRate;
        }

        /// <summary>Advances Time by one fixed frame and runs everything Unity runs in a frame.</summary>
        public static void RunFrame()
        {
            Time.Advance(FrameSeconds);

            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b is MonoBehaviour mb && !b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    if (CallMethod(mb, "Start", null) is IEnumerator routine)
                        StartCoroutine(mb, routine, "Start");
                }
            }

            // FixedUpdate is never sent in this stub and no physics step runs; Unity calls
            // FixedUpdate on its own fixed timestep ahead of Update.
            SendToAll("Update");

            foreach (Invocation inv in invocations.ToArray())
            {
                if (inv.time > Time.time || !invocations.Contains(inv))
                    continue;
                if (inv.repeatRate > 0f)
                    inv.time += inv.repeatRate;
                else
                    invocations.Remove(inv);
                if (!inv.owner.destroyed)
                    CallMethod(inv.owner, inv.methodName, null);
            }

            RunCoroutines(false);
            SendToAll("LateUpdate");
            RunCoroutines(true);

            foreach (KeyValuePair<Object, float> entry in destroyQueue.ToArray())
            {
                if (entry.Value > Time.time)
                    continue;
                destroyQueue.Remove(entry);
                DestroyNow(entry.Key);
            }
        }

        /// <summary>Runs frames until done() holds, at most maxFrames; tells whether it held.</summary>
        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done())
                    return true;
                RunFrame();
            }
            return done();
        }

        /// <summary>A tap on a widget: OnClick is sent to the GameObject, as NGUI's camera does.
        /// An object that is not active in the hierarchy cannot be tapped.</summary>
        public static bool Tap(GameObject go)
        {
            if (go == null || !go.activeInHierarchy)
                return false;
            // Only OnClick is sent here, and the object needs no collider; NGUI's camera first
            // sends OnPress with true and then with false to the pressed object before the click.
            go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
            return true;
        }

        /// <summary>Destroys every object and forgets all state, so that a test starts from nothing.</summary>
        public static void Reset()
        {
            foreach (GameObject go in gameObjects.ToArray())
                if (go.transform.parent == null)
                    DestroyNow(go);
            gameObjects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invocations.Clear();
            destroyQueue.Clear();
            Exceptions.Clear();
        }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            return gameObjects.ToArray();
        }

        internal static void Track(GameObject go)
        {
            gameObjects.Add(go);
        }

        static void SendToAll(string message)
        {
            foreach (Behaviour b in behaviours.ToArray())
                if (b is MonoBehaviour && b.started && b.isActiveAndEnabled)
                    CallMethod(b, message, null);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.WaitsForEndOfFrame != endOfFrame || !c.Ready)
                    continue;
                c.Step();
                if (c.done)
                    coroutines.Remove(c);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName = null)
        {
            if (routine == null)
                return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine, methodName);
            c.Step();
            if (!c.done)
                coroutines.Add(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner == (object)owner && match(c))
                {
                    c.done = true;
                    coroutines.Remove(c);
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            invocations.Add(new Invocation { owner = owner, methodName = methodName, time = Time.time + time, repeatRate = repeatRate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            invocations.RemoveAll(i => i.owner == (object)owner && (methodName == null || i.methodName == methodName));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string methodName)
        {
            return invocations.Exists(i => i.owner == (object)owner && i.methodName == methodName);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type required in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (required != null && go.GetComponent(required) == null)
                        AddComponent(go, required);

            Component comp = (Component)Activator.CreateInstance(type, true);
            comp.AttachTo(go);
            go.components.Add(comp);
            if (comp is Behaviour b)
                behaviours.Add(b);
            Serialization.WirePrefabFields(comp);
            if (comp is Behaviour behaviour && go.activeInHierarchy)
                RefreshBehaviour(behaviour);
            return comp;
        }

        /// <summary>Sends Awake, OnEnable and OnDisable to one behaviour as its state now asks for.</summary>
        internal static void RefreshBehaviour(Behaviour b)
        {
            if (b.destroyed)
                return;
            bool active = b.gameObject.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                if (b is MonoBehaviour)
                    CallMethod(b, "Awake", null);
            }
            bool shouldBeEnabled = active && b.enabled && b.awoken;
            if (shouldBeEnabled && !b.onEnableSent)
            {
                b.onEnableSent = true;
                if (b is MonoBehaviour)
                    CallMethod(b, "OnEnable", null);
            }
            else if (!shouldBeEnabled && b.onEnableSent)
            {
                b.onEnableSent = false;
                if (b is MonoBehaviour)
                    CallMethod(b, "OnDisable", null);
            }
            if (!active && b is MonoBehaviour mb)
                StopCoroutines(mb, c => true);
        }

        /// <summary>After a GameObject's activation or parent changed: the messages for its whole subtree.</summary>
        internal static void RefreshHierarchy(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour b)
                    RefreshBehaviour(b);
            foreach (Transform child in go.transform.children.ToArray())
                RefreshHierarchy(child.gameObject);
        }

        internal static void QueueDestroy(Object obj, float time)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, time));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
                return;
            if (obj is GameObject go)
            {
                DisableSubtree(go);
                DestroySubtree(go);
                go.transform.SetParentSilently(null);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component comp)
            {
                if (comp is Behaviour b && b.onEnableSent)
                {
                    b.onEnableSent = false;
                    CallMethod(b, "OnDisable", null);
                }
                DestroyComponent(comp);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DisableSubtree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b && b.onEnableSent)
                {
                    b.onEnableSent = false;
                    CallMethod(b, "OnDisable", null);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
                DisableSubtree(child.gameObject);
        }

        static void DestroySubtree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
                DestroySubtree(child.gameObject);
            foreach (Component c in go.components.ToArray())
                DestroyComponent(c);
            go.destroyed = true;
            gameObjects.Remove(go);
        }

        static void DestroyComponent(Component comp)
        {
            if (comp.destroyed)
                return;
            if (comp is Behaviour b)
            {
                if (b is MonoBehaviour mb)
                {
                    StopCoroutines(mb, c => true);
                    CancelInvoke(mb, null);
                    if (b.awoken)
                        CallMethod(b, "OnDestroy", null);
                }
                behaviours.Remove(b);
            }
            comp.destroyed = true;
            if (!(comp is Transform))
                comp.gameObject.components.Remove(comp);
        }

        /// <summary>Calls a method by name, as Unity calls its messages: private or public, declared
        /// on the component's class or a base class of the game's. Returns what it returned.</summary>
        internal static object CallMethod(Component target, string methodName, object value)
        {
            MethodInfo m = FindMessage(target.GetType(), methodName, value);
            if (m == null)
                return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                ReportException(e.InnerException);
                return null;
            }
        }

        internal static bool SendMessageTo(Component target, string methodName, object value)
        {
            if (FindMessage(target.GetType(), methodName, value) == null)
                return false;
            CallMethod(target, methodName, value);
            return true;
        }

        internal static void ReportException(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        static MethodInfo FindMessage(Type type, string methodName, object value)
        {
            string key = type.FullName + "." + methodName + (value == null ? "" : ":" + value.GetType().FullName);
            MethodInfo found;
            if (messageCache.TryGetValue(key, out found))
                return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; found == null && t != null && t.Assembly != typeof(EngineLoop).Assembly; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != methodName || m.IsGenericMethodDefinition)
                        continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 || (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))))
                    {
                        if (found == null || ps.Length == 0)
                            found = m;
                    }
                }
            }
            messageCache[key] = found;
            return found;
        }
    }
}
