// Stand-in for the Unity engine's player loop (the host's own API, not Unity's): plays frames of
// 1/60 s: Start, Update, FixedUpdate with physics, coroutines, Invoke, then destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitUntil : YieldInstruction
    {
        internal Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public static class EngineLoop
    {
        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        static Dictionary<Coroutine, Func<bool>> waits = new Dictionary<Coroutine, Func<bool>>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Every object in the scene, active or not.</summary>
        public static IReadOnlyList<GameObject> Objects => objects;

        /// <summary>Every line logged through Debug since the last Reset.</summary>
        public static List<string> Log { get; } = new List<string>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && !m.IsGenericMethod);
            return methods[(type, name)] = found;
        }

        internal static void Send(Component target, string message, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), message);
            if (m == null) return;
            object result = Call(() => m.Invoke(target, m.GetParameters().Length == 0 ? null : args));
            if (result is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e, null);
        }

        /// <summary>Runs script code; an exception is logged, as Unity does, and the loop goes on.</summary>
        public static object Call(Func<object> action)
        {
            try { return action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogException(e);
                return null;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = name };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(Component owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == (object)owner && (match == null || match(c))) c.done = true;
        }

        static void Step(Coroutine c)
        {
            if (c.done) return;
            bool more = false;
            Call(() => more = c.routine.MoveNext());
            if (!more || c.done) { c.done = true; return; }
            switch (c.routine.Current)
            {
                case WaitForSeconds w: float until = Time.time + w.seconds; waits[c] = () => Time.time >= until; break;
                case WaitUntil u: waits[c] = u.predicate; break;
                case Coroutine inner: waits[c] = () => inner.done; break;
                case WWW www: waits[c] = () => www.WaitDone(); break;
                // Any other yielded value, null and WaitForEndOfFrame included, resumes in the
                // next frame's coroutine pass; Unity resumes WaitForEndOfFrame at the end of the
                // same frame.
                default: waits.Remove(c); break;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || !c.owner) { c.done = true; continue; }
                if (waits.TryGetValue(c, out Func<bool> ready))
                {
                    bool ok = false;
                    Call(() => ok = ready());
                    if (!ok) continue;
                }
                Step(c);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (Coroutine c in waits.Keys.Where(k => k.done).ToList()) waits.Remove(c);
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.Where(i => i.at <= Time.time).ToList())
            {
                if (!invokes.Remove(i) || !i.owner) continue;
                MethodInfo m = FindMethod(i.owner.GetType(), i.method);
                if (m != null) Call(() => m.Invoke(i.owner, null));
            }
        }

        static IEnumerable<Component> Live()
        {
            foreach (GameObject go in objects.ToList())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components.ToList())
                        if (!c.destroyed && c.IsEnabled && c.enabledCalled) yield return c;
        }

        /// <summary>Plays frames of 1/60 s game time for the given seconds of real frames.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds * 60));
            for (int f = 0; f < frames; f++) Frame();
        }

        static void Frame()
        {
            Time.time += Time.deltaTime;
            foreach (Component c in Live().ToList())
                if (!c.started && c.IsEnabled && c.gameObject.activeInHierarchy) { c.started = true; c.Send("Start"); }
            foreach (Component c in Live().ToList())
                if (c.started && !c.destroyed && c.enabledCalled) c.Send("Update");
            // FixedUpdate runs once a frame, after Update, and is skipped while timeScale is zero;
            // Unity runs it before Update on its own fixed step, so zero, one or several times a
            // frame.
            if (Time.timeScale > 0)
            {
                foreach (Component c in Live().ToList())
                    if (c.started && !c.destroyed && c.enabledCalled) c.Send("FixedUpdate");
                Physics.Step(Time.deltaTime);
            }
            // No LateUpdate is sent in any frame, whereas Unity calls it on every enabled script
            // after Update.
            RunCoroutines();
            RunInvokes();
            ProcessDestroys();
            SceneManager.ProcessLoad();
        }

        internal static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (o.destroyed) continue;
                if (o is GameObject go) DestroyTree(go, true);
                else if (o is Component c)
                {
                    if (c.enabledCalled) { c.enabledCalled = false; c.Send("OnDisable"); }
                    c.Send("OnDestroy");
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
            }
        }

        internal static void DestroyTree(GameObject go, bool messages)
        {
            if (messages && go.activeInHierarchy) go.Activate(false);
            foreach (Transform child in go.transform.children.ToList()) DestroyTree(child.gameObject, messages);
            if (messages) foreach (Component c in go.components.ToList()) c.Send("OnDestroy");
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            go.transform.parentValue?.children.Remove(go.transform);
            objects.Remove(go);
            invokes.RemoveAll(i => i.owner.gameObject == (object)go);
        }

        /// <summary>Destroys every object and resets time, PlayerPrefs, ads state and the log.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToList()) DestroyTree(go, true);
            objects.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            waits.Clear();
            invokes.Clear();
            Physics.touching.Clear();
            Time.time = 0;
            Time.timeScale = 1;
            PlayerPrefs.values.Clear();
            Advertisements.Advertisement.Reset();
            AudioListener.pause = false;
            AudioListener.volume = 1;
            SceneManager.Reset();
            Log.Clear();
        }
    }
}
