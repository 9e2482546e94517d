// Stand-in for the Unity engine: the frame loop that calls the scripts, coroutines, Invoke,
// messages, Time, Debug, Application and Screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly int m_Epoch;
        internal readonly Stack<IEnumerator> m_Routines = new Stack<IEnumerator>();
        internal object m_Wait;
        internal int m_Frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Epoch = owner.m_RoutineEpoch;
            m_Routines.Push(routine);
        }

        internal bool Alive => m_Epoch == m_Owner.m_RoutineEpoch && m_Owner.gameObject.IsLive;
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public sealed class WaitWhile
    {
        internal readonly Func<bool> m_Predicate;

        public WaitWhile(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }
    }

    public static class Time
    {
        /// <summary>
        /// The fixed step, used by FixedUpdate and Update alike.
        /// </summary>
        public static float deltaTime => 0.02f;

        public static float time { get; internal set; }

        internal static int frameCount;
    }

    public static class Debug
    {
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        internal static void LogException(Exception e) =>
            Console.WriteLine($"Error: {e.GetType().Name}: {e.Message} {e.StackTrace?.Split('\n')[0].Trim()}");
    }

    public static class Application
    {
        /// <summary>
        /// Raised by Quit; the host stops on it.
        /// </summary>
        public static event Action quitting;

        public static void Quit() => quitting?.Invoke();
    }

    public static class Screen
    {
        /// <summary>
        /// Always 1920 by 1080 here; Unity reports the actual screen or window size.
        /// </summary>
        public static int width => 1920;

        public static int height => 1080;
    }

    /// <summary>
    /// Runs the scripts frame by frame; the host calls RunFrame.
    /// </summary>
    public static class Engine
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        static List<Coroutine> s_Waiting = new List<Coroutine>();
        static List<Coroutine> s_EndOfFrame = new List<Coroutine>();
        static readonly List<(MonoBehaviour m_Owner, string m_Method, float m_Time)> s_Invokes = new List<(MonoBehaviour, string, float)>();

        public static void RunFrame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;

            foreach (MonoBehaviour behaviour in Live<MonoBehaviour>())
            {
                if (!behaviour.m_Started && behaviour.isActiveAndEnabled)
                {
                    behaviour.m_Started = true;
                    Call(behaviour, "Start");
                }
            }
            // One FixedUpdate and one physics step run per frame here; Unity runs as many fixed
            // steps as elapsed time calls for, which can be none or several.
            Tick("FixedUpdate");
            Physics2D.Step(Time.deltaTime);
            // No LateUpdate call follows Update here, unlike Unity, which calls LateUpdate on
            // every active, enabled script each frame.
            Tick("Update");
            foreach (Animator animator in Live<Animator>())
                animator.FireEvents();

            List<Coroutine> waiting = s_Waiting;
            s_Waiting = new List<Coroutine>();
            foreach (Coroutine routine in waiting)
            {
                if (!routine.Alive)
                    continue;
                if (routine.m_Frame >= Time.frameCount || (routine.m_Wait is WaitWhile wait && wait.m_Predicate()))
                    s_Waiting.Add(routine);
                else
                    Step(routine);
            }

            foreach (var invoke in s_Invokes.Where(i => i.m_Time <= Time.time).ToList())
            {
                s_Invokes.Remove(invoke);
                if (invoke.m_Owner.isActiveAndEnabled)
                    Call(invoke.m_Owner, invoke.m_Method);
            }

            List<Coroutine> endOfFrame = s_EndOfFrame;
            s_EndOfFrame = new List<Coroutine>();
            foreach (Coroutine routine in endOfFrame)
                Step(routine);
        }

        static void Tick(string method)
        {
            foreach (MonoBehaviour behaviour in Live<MonoBehaviour>())
            {
                if (behaviour.m_Started && behaviour.isActiveAndEnabled)
                    Call(behaviour, method);
            }
        }

        /// <summary>
        /// Active objects of the loaded scenes, in load order, depth first.
        /// </summary>
        internal static IEnumerable<GameObject> LiveObjects() =>
            SceneManager.s_Loaded.ToList().SelectMany(s => s.m_Roots.ToList()).SelectMany(g => g.Hierarchy(true));

        internal static List<T> Live<T>() => LiveObjects().SelectMany(g => g.m_Components.OfType<T>()).ToList();

        /// <summary>
        /// Awake (the first time) and OnEnable for an object that has just become active, then for its
        /// active children.
        /// </summary>
        internal static void Activate(GameObject gameObject)
        {
            if (!gameObject.IsLive)
                return;
            foreach (MonoBehaviour behaviour in gameObject.m_Components.OfType<MonoBehaviour>().ToList())
                Awaken(behaviour);
            foreach (Transform child in gameObject.transform.m_Children.ToList())
            {
                if (child.gameObject.activeSelf)
                    Activate(child.gameObject);
            }
        }

        internal static void Awaken(MonoBehaviour behaviour)
        {
            if (!behaviour.m_Awoken)
            {
                behaviour.m_Awoken = true;
                Call(behaviour, "Awake");
            }
            if (behaviour.isActiveAndEnabled)
                Call(behaviour, "OnEnable");
        }

        /// <summary>
        /// A message that no script has a method for is dropped silently here, unlike Unity's
        /// SendMessage, which by default logs an error when no receiver is found.
        /// </summary>
        internal static void Message(GameObject gameObject, string method, params object[] args)
        {
            foreach (MonoBehaviour behaviour in gameObject.m_Components.OfType<MonoBehaviour>().ToList())
            {
                if (behaviour.isActiveAndEnabled)
                    Call(behaviour, method, args);
            }
        }

        /// <summary>
        /// Calls a script's method of that name and parameter count, public or not; an exception is
        /// printed as an error line and the caller goes on.
        /// </summary>
        internal static void Call(MonoBehaviour target, string method, params object[] args)
        {
            var key = (target.GetType(), method, args.Length);
            if (!s_Methods.TryGetValue(key, out MethodInfo info))
            {
                for (Type t = target.GetType(); info == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    info = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
                }
                s_Methods[key] = info;
            }
            try
            {
                info?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            Step(coroutine);
            return coroutine;
        }

        /// <summary>
        /// Runs a routine up to its next yield and files it by what it waits on.
        /// </summary>
        static void Step(Coroutine coroutine)
        {
            while (coroutine.Alive)
            {
                IEnumerator routine = coroutine.m_Routines.Peek();
                try
                {
                    if (!routine.MoveNext())
                    {
                        coroutine.m_Routines.Pop();
                        if (coroutine.m_Routines.Count == 0)
                            return;
                        continue;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    return;
                }

                if (routine.Current is IEnumerator nested)
                {
                    coroutine.m_Routines.Push(nested);
                    continue;
                }
                // Any other yielded value, a Coroutine included, only waits until the next frame
                // here; Unity waits for a yielded Coroutine to finish.
                coroutine.m_Wait = routine.Current;
                coroutine.m_Frame = Time.frameCount;
                (routine.Current is WaitForEndOfFrame ? s_EndOfFrame : s_Waiting).Add(coroutine);
                return;
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time) => s_Invokes.Add((owner, method, Time.time + time));

        internal static void CancelInvoke(MonoBehaviour owner, string method) => s_Invokes.RemoveAll(i => i.m_Owner == owner && i.m_Method == method);
    }
}
