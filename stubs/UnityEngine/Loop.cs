// Stand-in for Unity's player loop: Time, coroutines (Coroutine, WaitForSeconds), Invoke, Destroy
// and the script messages. World is not Unity API: it is the handle the host and the tests use to run
// frames and to reset the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Fixed frames of 0.02 s of unscaled time run over one static registry of objects and
    /// components. RunFrame advances Time, calls Start, FixedUpdate and Update, ticks the
    /// animators, then runs the Invokes, coroutines and destroys that are due, and finally drops
    /// destroyed entries. Activation changes reported by GameObject and Behaviour go through
    /// Activate, Deactivate and RefreshActive, which send Awake, OnEnable and OnDisable. Message
    /// methods are found by reflection and cached per type, name and argument count.
    /// </summary>
    public static class Time
    {
        internal static double now;
        private static float scale = 1f;

        public static float time { get { return (float)now; } }
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// The value is fixed at FrameTime and read-only here, while Unity lets scripts set
        /// fixedDeltaTime.
        /// </summary>
        public static float fixedDeltaTime { get; } = World.FrameTime;
        public static int frameCount { get; internal set; }

        public static float timeScale
        {
            get { return scale; }
            set { scale = Math.Max(0f, value); }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal double resumeAt;
        internal int resumeFrame;
        internal Coroutine child;
        internal bool waitsForChild;
    }

    /// <summary>
    /// The frame loop. One frame lasts 0.02 s × timeScale: the Starts that are due, FixedUpdate and
    /// the physics step (while timeScale is above 0), Update, the animators, the Invokes and
    /// coroutines that are due, then the destroys at the end of the frame.
    /// </summary>
    public static class World
    {
        public const float FrameTime = 0.02f;
        const double Epsilon = 1e-6;

        class PendingInvoke
        {
            public MonoBehaviour target;
            public string method;
            public double due;
        }

        class PendingDestroy
        {
            public Object target;
            public double due;
        }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<PendingDestroy> destroys = new List<PendingDestroy>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        public static void RunFrame()
        {
            Input.BeginFrame();
            Time.frameCount++;
            // Each frame here lasts exactly FrameTime scaled by timeScale, while Unity's deltaTime
            // follows the real duration of the frame.
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.now += Time.deltaTime;

            foreach (var mb in Scripts())
            {
                if (!mb.started && Running(mb))
                {
                    mb.started = true;
                    CallMessage(mb, "Start");
                }
            }
            if (Time.timeScale > 0f)
            {
                // FixedUpdate and the physics step run once per frame here; Unity runs as many
                // fixed steps as the elapsed time calls for, which can be none or several.
                SendToStarted("FixedUpdate");
                Physics2D.Step(Time.deltaTime);
            }
            // No LateUpdate is sent in this stub, unlike Unity, which sends it to scripts after
            // Update every frame.
            SendToStarted("Update");
            foreach (var c in LiveComponents())
            {
                if (c is Animator animator && Running(animator))
                {
                    animator.Tick(Time.deltaTime);
                }
            }
            RunInvokes();
            RunCoroutines();
            RunDestroys();
            components.RemoveAll(c => c.destroyed);
            objects.RemoveAll(o => o.destroyed);
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++)
            {
                RunFrame();
            }
        }

        /// <summary>
        /// Every object is destroyed, without messages, and nothing is left in the loop; time starts
        /// again at 0 with a time scale of 1.
        /// </summary>
        public static void Reset()
        {
            foreach (var go in objects)
            {
                go.destroyed = true;
            }
            foreach (var c in components)
            {
                c.destroyed = true;
            }
            objects.Clear();
            components.Clear();
            invokes.Clear();
            coroutines.Clear();
            destroys.Clear();
            Physics2D.ResetContacts();
            Time.now = 0;
            Time.deltaTime = 0;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Input.Reset();
        }

        /// <summary>
        /// Unity's quit: OnApplicationQuit to every script, then every object is destroyed with its
        /// OnDisable and OnDestroy, and the scene is empty.
        /// </summary>
        public static void Quit()
        {
            foreach (var mb in Scripts())
            {
                if (mb.awoken)
                {
                    CallMessage(mb, "OnApplicationQuit");
                }
            }
            foreach (var go in LiveObjects())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            Reset();
        }

        static void SendToStarted(string message)
        {
            foreach (var mb in Scripts())
            {
                if (mb.started && Running(mb))
                {
                    CallMessage(mb, message);
                }
            }
        }

        static IEnumerable<MonoBehaviour> Scripts()
        {
            foreach (var c in components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    yield return mb;
                }
            }
        }

        internal static bool Running(Component c)
        {
            return !c.destroyed && c.enabledAnnounced;
        }

        internal static IEnumerable<Component> LiveComponents()
        {
            foreach (var c in components.ToArray())
            {
                if (!c.destroyed)
                {
                    yield return c;
                }
            }
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (var go in objects.ToArray())
            {
                if (!go.destroyed)
                {
                    yield return go;
                }
            }
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void RegisterComponent(Component c)
        {
            components.Add(c);
        }

        #region Messages

        static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (methods.TryGetValue(key, out var found))
            {
                return found;
            }
            // The most derived declaration wins, whatever its access, as Unity finds messages.
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name == name && m.GetParameters().Length == parameters)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            methods[key] = found;
            return found;
        }

        /// <summary>
        /// An exception in a script is logged and the loop goes on, as in Unity.
        /// </summary>
        internal static void CallMessage(MonoBehaviour mb, string name, params object[] args)
        {
            var m = FindMethod(mb.GetType(), name, args.Length);
            if (m == null)
            {
                return;
            }
            try
            {
                object result = m.Invoke(mb, args);
                if (result is IEnumerator routine)
                {
                    StartCoroutine(mb, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        internal static void Activate(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour awake)
                {
                    CallMessage(awake, "Awake");
                }
                if (c.destroyed || !c.gameObject.activeAnnounced)
                {
                    return;
                }
            }
            if (c.enabledAnnounced || (c is Behaviour b && !b.enabled))
            {
                return;
            }
            c.enabledAnnounced = true;
            c.OnEngineEnable();
            if (c is MonoBehaviour mb)
            {
                CallMessage(mb, "OnEnable");
            }
        }

        internal static void Deactivate(Component c, bool objectInactive)
        {
            if (objectInactive && c is MonoBehaviour owner)
            {
                StopCoroutines(owner);
            }
            if (!c.enabledAnnounced)
            {
                return;
            }
            c.enabledAnnounced = false;
            c.OnEngineDisable();
            if (c is MonoBehaviour mb)
            {
                CallMessage(mb, "OnDisable");
            }
        }

        /// <summary>
        /// Announces a change of activity to the object and its children: Awake the first time,
        /// then OnEnable or OnDisable.
        /// </summary>
        internal static void RefreshActive(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            bool now = go.activeInHierarchy;
            if (now != go.activeAnnounced)
            {
                go.activeAnnounced = now;
                foreach (var c in go.components.ToArray())
                {
                    if (go.activeAnnounced != now)
                    {
                        break;
                    }
                    if (now)
                    {
                        Activate(c);
                    }
                    else
                    {
                        Deactivate(c, true);
                    }
                }
            }
            foreach (var child in go.transform.children.ToArray())
            {
                RefreshActive(child.gameObject);
            }
        }

        #endregion

        #region Invoke

        internal static void AddInvoke(MonoBehaviour target, string method, float time)
        {
            invokes.Add(new PendingInvoke { target = target, method = method, due = Time.now + time });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            var due = invokes.FindAll(i => i.due <= Time.now + Epsilon);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (var i in due)
            {
                if (!invokes.Remove(i) || i.target.destroyed)
                {
                    continue;
                }
                CallMessage(i.target, i.method);
            }
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c != null)
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines.FindAll(c => c.owner == (object)owner))
            {
                StopCoroutine(c);
            }
        }

        /// <summary>
        /// Runs the routine to its next yield: null waits a frame, WaitForSeconds waits in scaled
        /// time, and a Coroutine waits until that routine ends.
        /// </summary>
        static void Advance(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (c.done)
            {
                return;
            }
            if (!more)
            {
                c.done = true;
                coroutines.Remove(c);
                return;
            }
            object current = c.routine.Current;
            c.resumeAt = 0;
            c.resumeFrame = Time.frameCount + 1;
            c.waitsForChild = false;
            if (current is WaitForSeconds wait)
            {
                c.resumeAt = Time.now + wait.seconds;
            }
            else if (current is Coroutine child)
            {
                c.child = child;
                c.waitsForChild = true;
            }
        }

        static void RunCoroutines()
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done)
                {
                    continue;
                }
                bool ready = c.waitsForChild ? c.child == null || c.child.done : Time.frameCount >= c.resumeFrame && Time.now + Epsilon >= c.resumeAt;
                if (ready)
                {
                    Advance(c);
                }
            }
        }

        #endregion

        #region Destroy

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is Transform)
            {
                Debug.LogWarning("Destroying the transform component is not allowed.");
                return;
            }
            destroys.Add(new PendingDestroy { target = obj, due = Time.now + t });
        }

        static void RunDestroys()
        {
            // Destroys asked for by OnDisable or OnDestroy run in the same frame.
            for (int pass = 0; pass < 16; pass++)
            {
                var due = destroys.FindAll(d => d.due <= Time.now + Epsilon);
                if (due.Count == 0)
                {
                    return;
                }
                foreach (var d in due)
                {
                    destroys.Remove(d);
                }
                foreach (var d in due)
                {
                    DestroyNow(d.target);
                }
            }
        }

        static void CollectTree(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (var child in go.transform.children.ToArray())
            {
                CollectTree(child.gameObject, all);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                var all = new List<GameObject>();
                CollectTree(go, all);
                foreach (var g in all)
                {
                    foreach (var c in g.components.ToArray())
                    {
                        Deactivate(c, true);
                    }
                }
                foreach (var g in all)
                {
                    foreach (var c in g.components.ToArray())
                    {
                        if (c.awoken && !c.destroyed && c is MonoBehaviour mb)
                        {
                            CallMessage(mb, "OnDestroy");
                        }
                    }
                }
                var parent = go.transform.parentField;
                if (parent != null)
                {
                    parent.children.Remove(go.transform);
                    go.transform.parentField = null;
                }
                foreach (var g in all)
                {
                    g.destroyed = true;
                    foreach (var c in g.components)
                    {
                        MarkDestroyed(c);
                    }
                }
            }
            else if (obj is Component component)
            {
                Deactivate(component, true);
                if (component.awoken && component is MonoBehaviour mb)
                {
                    CallMessage(mb, "OnDestroy");
                }
                MarkDestroyed(component);
                component.gameObject.components.Remove(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void MarkDestroyed(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
                CancelInvoke(mb, null);
            }
        }

        #endregion
    }
}
