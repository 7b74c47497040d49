// Stand-in for Unity's player loop (internal): registry, messages by name, lifecycle, destruction, frames, scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    internal static class Engine
    {
        // Everything in creation order; destroyed entries are dropped at the end of each frame.
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();

        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static int activeScene;
        internal static int? pendingLoad;

        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<(Object Target, double At)> delayedDestroys = new List<(Object, double)>();

        // While a scene is built or a copy is made, Awake and OnEnable wait in this list.
        private static readonly List<Behaviour> deferred = new List<Behaviour>();
        private static int deferDepth;

        private static readonly Dictionary<(Type, string), (MethodInfo Method, bool TakesArg)> messageCache =
            new Dictionary<(Type, string), (MethodInfo, bool)>();

        internal static void Register(Component component)
        {
            if (component is Behaviour behaviour)
            {
                behaviours.Add(behaviour);
            }
            if (component is Collider2D collider)
            {
                colliders.Add(collider);
            }
            if (component is Rigidbody2D body)
            {
                bodies.Add(body);
            }
        }

        internal static bool IsLiveActive(GameObject go)
        {
            return !go.destroyed && go.activeInHierarchy && !go.IsAsset;
        }

        /// <summary>The object and everything under it, parents before children.</summary>
        internal static List<GameObject> Tree(GameObject root)
        {
            var list = new List<GameObject>();
            AddTree(root.transform, list);
            return list;
        }

        private static void AddTree(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (var child in t.children)
            {
                AddTree(child, list);
            }
        }

        // ---- Messages ----

        /// <summary>Calls the method named message (private ones and base types' too) if the behaviour has it.</summary>
        internal static void Send(Behaviour target, string message, object arg = null)
        {
            var (method, takesArg) = FindMessage(target.GetType(), message);
            if (method == null)
            {
                return;
            }
            object result;
            try
            {
                result = method.Invoke(target, takesArg ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, a failing message is logged and the frame goes on.
                Debug.LogError(e.InnerException);
                return;
            }
            // Start (and the others) may be coroutines, as in Unity.
            if (result is IEnumerator routine && target is MonoBehaviour script)
            {
                // Any message here that returns an IEnumerator is started as a coroutine. Unity
                // accepts this only for some messages, such as Start, and reports an error when
                // Update, FixedUpdate or Awake is written as a coroutine.
                script.StartCoroutine(routine);
            }
        }

        private static (MethodInfo, bool) FindMessage(Type type, string message)
        {
            if (messageCache.TryGetValue((type, message), out var found))
            {
                return found;
            }
            found = (null, false);
            const BindingFlags Flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public |
                BindingFlags.NonPublic;
            for (var t = type; found.Method == null && t != null && t != typeof(Behaviour) && t != typeof(MonoBehaviour);
                t = t.BaseType)
            {
                foreach (var method in t.GetMethods(Flags))
                {
                    var count = method.GetParameters().Length;
                    if (method.Name == message && count <= 1 && !method.IsGenericMethodDefinition)
                    {
                        found = (method, count == 1);
                        break;
                    }
                }
            }
            messageCache[(type, message)] = found;
            return found;
        }

        // ---- Lifecycle ----

        /// <summary>
        /// Brings a behaviour's messages in line with its state: Awake the first time its object is active,
        /// OnEnable when it becomes active and enabled, OnDisable when it stops being so.
        /// </summary>
        internal static void Refresh(Behaviour b)
        {
            if (b.destroyed)
            {
                return;
            }
            var go = b.owner;
            if (go.destroyed || !go.activeInHierarchy || go.IsAsset)
            {
                if (b.enableSent)
                {
                    b.enableSent = false;
                    Send(b, "OnDisable");
                }
                return;
            }
            if (deferDepth > 0)
            {
                if (b.enableSent && !b.enabledField)
                {
                    b.enableSent = false;
                    Send(b, "OnDisable");
                }
                else if (!b.queued && (!b.awoken || (b.enabledField && !b.enableSent)))
                {
                    b.queued = true;
                    deferred.Add(b);
                }
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
                if (b.destroyed || !go.activeInHierarchy)
                {
                    return;
                }
            }
            if (b.enabledField && !b.enableSent)
            {
                b.enableSent = true;
                Send(b, "OnEnable");
            }
            else if (!b.enabledField && b.enableSent)
            {
                b.enableSent = false;
                Send(b, "OnDisable");
            }
        }

        /// <summary>Refreshes every behaviour under go after an activation change; inactive objects lose their coroutines.</summary>
        internal static void RefreshTree(GameObject go)
        {
            foreach (var g in Tree(go))
            {
                if (!g.activeInHierarchy)
                {
                    Coroutine.StopAll(g, null);
                }
                foreach (var component in g.components.ToArray())
                {
                    if (component is Behaviour behaviour)
                    {
                        Refresh(behaviour);
                    }
                }
            }
        }

        /// <summary>Runs action with Awake and OnEnable held back, then sends them in creation order.</summary>
        internal static void RunDeferred(Action action)
        {
            deferDepth++;
            try
            {
                action();
            }
            catch
            {
                deferDepth--;
                throw;
            }
            if (--deferDepth > 0)
            {
                return;
            }
            var list = deferred.ToArray();
            deferred.Clear();
            foreach (var b in list)
            {
                b.queued = false;
                Refresh(b);
            }
        }

        // ---- Destruction ----

        internal static void Destroy(Object obj, float delay)
        {
            if (obj is null)
            {
                return;
            }
            if (delay > 0f)
            {
                delayedDestroys.Add((obj, Time.timeValue + delay));
            }
            else
            {
                destroyQueue.Add(obj);
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is null)
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.keepOnLoad = true;
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            switch (obj)
            {
                case GameObject go:
                    DestroyObject(go);
                    break;
                case Transform t:
                    Debug.LogError("Can't destroy Transform component of '" + t.name + "'.");
                    break;
                case Component component:
                    DestroyComponent(component);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        /// <summary>OnDisable then OnDestroy for the object and its children, then they are gone.</summary>
        private static void DestroyObject(GameObject go)
        {
            var tree = Tree(go);
            foreach (var g in tree)
            {
                foreach (var component in g.components.ToArray())
                {
                    if (component is Behaviour b && b.enableSent)
                    {
                        b.enableSent = false;
                        Send(b, "OnDisable");
                    }
                }
            }
            foreach (var g in tree)
            {
                foreach (var component in g.components.ToArray())
                {
                    if (component is Behaviour b && b.awoken && !b.destroyed)
                    {
                        Send(b, "OnDestroy");
                    }
                }
            }
            foreach (var g in tree)
            {
                Coroutine.StopAll(g, null);
                foreach (var component in g.components)
                {
                    component.destroyed = true;
                }
                g.destroyed = true;
            }
            go.transform.Detach();
        }

        private static void DestroyComponent(Component component)
        {
            if (component is Behaviour b)
            {
                if (b.enableSent)
                {
                    b.enableSent = false;
                    Send(b, "OnDisable");
                }
                if (b.awoken)
                {
                    Send(b, "OnDestroy");
                }
                if (b is MonoBehaviour script)
                {
                    Coroutine.StopAll(null, script);
                }
            }
            component.destroyed = true;
            component.owner.components.Remove(component);
        }

        private static void ProcessDestroys()
        {
            for (var i = 0; i < delayedDestroys.Count;)
            {
                if (delayedDestroys[i].At <= Time.timeValue)
                {
                    destroyQueue.Add(delayedDestroys[i].Target);
                    delayedDestroys.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
            while (destroyQueue.Count > 0)
            {
                var batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var obj in batch)
                {
                    DestroyNow(obj);
                }
            }
        }

        private static void Compact()
        {
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            bodies.RemoveAll(b => b.destroyed);
        }

        // ---- Frame ----

        internal static void RunFrame(float delta)
        {
            if (delta < 0f)
            {
                throw new ArgumentOutOfRangeException(nameof(delta), "A frame cannot be negative.");
            }
            Time.Advance(delta);
            InputSystem.InputAction.RunInitialStateChecks();

            // Start comes before the first FixedUpdate and Update of a behaviour, as in Unity.
            RunStarts();
            double step = Time.fixedDeltaTime;
            // This loop has no cap, so a long frame runs every fixed step that fits into it. Unity
            // limits the catch-up with Time.maximumDeltaTime.
            while (step > 0 && Time.fixedTimeValue + step <= Time.timeValue + 1e-9)
            {
                Time.fixedTimeValue += step;
                Time.inFixedStep = true;
                try
                {
                    SendToRunning("FixedUpdate");
                    Physics2D.Step();
                }
                finally
                {
                    Time.inFixedStep = false;
                }
            }
            RunStarts();
            // No LateUpdate is sent in this stub, unlike Unity, which calls LateUpdate on running
            // behaviours after every Update.
            SendToRunning("Update");
            Coroutine.ResumeAll();
            ProcessDestroys();

            if (pendingLoad.HasValue)
            {
                var index = pendingLoad.Value;
                pendingLoad = null;
                if (scenes.ContainsKey(index))
                {
                    LoadScene(index);
                }
                else
                {
                    Debug.LogError("Scene with build index " + index + " couldn't be loaded: it is not registered.");
                }
            }
            Compact();
        }

        private static void RunStarts()
        {
            foreach (var b in behaviours.ToArray())
            {
                if (!b.started && b.enableSent && !b.destroyed)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
        }

        private static void SendToRunning(string message)
        {
            foreach (var b in behaviours.ToArray())
            {
                if (b.started && b.enableSent && !b.destroyed)
                {
                    Send(b, message);
                }
            }
        }

        // ---- Scenes ----

        /// <summary>Destroys every scene object not kept by DontDestroyOnLoad, then builds the scene with messages held back.</summary>
        internal static void LoadScene(int index)
        {
            if (!scenes.TryGetValue(index, out var build))
            {
                throw new InvalidOperationException("No scene is registered for build index " + index + ".");
            }
            foreach (var go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.IsAsset && !go.keepOnLoad)
                {
                    DestroyObject(go);
                }
            }
            activeScene = index;
            RunDeferred(build);
            Compact();
        }

        internal static void Reset()
        {
            foreach (var b in deferred)
            {
                b.queued = false;
            }
            deferred.Clear();
            deferDepth = 0;

            foreach (var go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.IsAsset)
                {
                    DestroyObject(go);
                }
            }
            destroyQueue.Clear();
            delayedDestroys.Clear();
            objects.Clear();
            behaviours.Clear();
            colliders.Clear();
            bodies.Clear();
            Coroutine.running.Clear();
            scenes.Clear();
            activeScene = 0;
            pendingLoad = null;

            Time.Reset();
            Physics2D.ResetState();
            AudioListener.ResetState();
            Cursor.ResetState();
            Application.ResetState();
            EventSystem.ResetState();
        }

        // ---- Screen dump ----

        internal static string Dump()
        {
            var text = new StringBuilder();
            foreach (var go in objects)
            {
                if (!go.destroyed && go.transform.parent == null && !go.IsAsset)
                {
                    DumpObject(text, go, 0);
                }
            }
            return text.ToString();
        }

        private static void DumpObject(StringBuilder text, GameObject go, int depth)
        {
            if (!go.activeSelf)
            {
                return;
            }
            var indent = new string(' ', depth * 2);
            var p = go.transform.position;
            var s = go.transform.lossyScale;
            text.Append(indent).Append(go.name)
                .Append("  pos (").Append(Number(p.x)).Append(", ").Append(Number(p.y)).Append(')')
                .Append("  scale (").Append(Number(s.x)).Append(", ").Append(Number(s.y)).Append(")\n");
            foreach (var component in go.components)
            {
                if (component is Behaviour b && !b.enabledField)
                {
                    continue;
                }
                var line = component.Describe();
                if (line != null)
                {
                    text.Append(indent).Append("  - ").Append(line).Append('\n');
                }
            }
            foreach (var child in go.transform.children)
            {
                DumpObject(text, child.gameObject, depth + 1);
            }
        }

        private static string Number(float value)
        {
            var s = value.ToString("0.00", CultureInfo.InvariantCulture);
            return s == "-0.00" ? "0.00" : s;
        }
    }
}
