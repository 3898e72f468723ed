// Stand-in for the Unity engine's player loop. Not Unity API: a small frame driver that the host and
// the tests use to run frames (Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate, then the
// deferred destroys and level loads at the end of the frame) and to reset everything between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        class Pending { public MonoBehaviour owner; public string method; public float at; public float repeat; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Pending> invokes = new List<Pending>();
        /// <summary>Answers of outside services (a store), each after its number of frames.</summary>
        static readonly List<KeyValuePair<int, Action>> answers = new List<KeyValuePair<int, Action>>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<KeyValuePair<string, bool>> levelQueue = new List<KeyValuePair<string, bool>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>Seconds one frame lasts before Time.timeScale.</summary>
        public static float FrameStep = 1f / 30f;
        /// <summary>Where Application.dataPath points (Resources/ lies under it).</summary>
        public static string DataPath = AppContext.BaseDirectory.TrimEnd('/', '\\');
        /// <summary>Every level load in order, as "name" or "name (additive)".</summary>
        public static readonly List<string> LoadedLevels = new List<string>();
        /// <summary>Every URL that Application.OpenURL was given.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>Exceptions that scripts threw inside messages (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Raised after a level load, with the level name and whether it was additive, so a
        /// caller can build the objects that scene holds.</summary>
        public static event Action<string, bool> LevelLoaded;
        /// <summary>Set by Application.Quit.</summary>
        public static bool Quit;

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static IEnumerable<GameObject> AllObjects() { return objects.Where(o => !o.destroyed).ToList(); }

        public static void Reset()
        {
            foreach (var go in objects.ToList())
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            objects.Clear(); invokes.Clear(); answers.Clear(); coroutines.Clear(); destroyQueue.Clear(); levelQueue.Clear();
            LoadedLevels.Clear(); OpenedUrls.Clear(); Errors.Clear(); Social.Reports.Clear();
            LevelLoaded = null; Quit = false;
            Time.Reset();
            Input.Reset();
            Application.loadedLevelName = string.Empty;
            PlayerPrefs.Reload();
        }

        /// <summary>What the device does when the app goes to the background (true) or comes back:
        /// OnApplicationPause on every active script.</summary>
        public static void ApplicationPause(bool pause)
        {
            foreach (var b in Live()) Send(b, "OnApplicationPause", pause);
        }

        /// <summary>Runs n frames.</summary>
        public static void Step(int n = 1) { for (int i = 0; i < n; i++) Frame(); }

        static void Frame()
        {
            Time.Advance(FrameStep);
            StartPending();
            // FixedUpdate runs exactly once per frame and the bodies move by Time.deltaTime. Unity
            // instead runs FixedUpdate zero or more times per frame on its fixed timestep.
            foreach (var b in Live()) if (b.started) Send(b, "FixedUpdate");
            foreach (var rb in AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody2D>())) rb.Simulate(Time.deltaTime);
            foreach (var b in Live()) if (b.started && !b.destroyed) Send(b, "Update");
            foreach (var p in invokes.ToList())
            {
                if (p.at > Time.time || !invokes.Contains(p)) continue;
                if (p.owner.destroyed) { invokes.Remove(p); continue; }
                if (p.repeat < 0) invokes.Remove(p); else p.at += Math.Max(p.repeat, 0.0001f);
                // As Unity: Invoke calls only a method without parameters, else it logs an error.
                if (!Parameterless(p.owner.GetType(), p.method))
                    Debug.LogError("Trying to Invoke method: " + p.owner.GetType().Name + "." + p.method + " couldn't be called.");
                else Send(p.owner, p.method);
            }
            foreach (var a in answers.Where(a => a.Key <= Time.frameCount).ToList()) { answers.Remove(a); a.Value(); }
            foreach (var c in coroutines.ToList()) Resume(c);
            StartPending();
            foreach (var b in Live()) if (b.started) Send(b, "LateUpdate");
            EndOfFrame();
        }

        static List<MonoBehaviour> Live()
        {
            return AllObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>().ToList())
                .Where(b => !b.destroyed && b.enabledField && b.awoken).ToList();
        }

        static void StartPending()
        {
            foreach (var b in Live()) if (!b.started && !b.destroyed && b.enabledField) { b.started = true; Send(b, "Start"); }
        }

        static void EndOfFrame()
        {
            foreach (var d in destroyQueue.ToList())
                if (d.Value <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.Key); }
            // A level that a loading level asks for is loaded before the frame ends too.
            while (levelQueue.Count > 0)
            {
                var l = levelQueue[0];
                levelQueue.RemoveAt(0);
                if (!l.Value)
                {
                    foreach (var go in AllObjects().Where(g => g.transform.parent == null && !g.keep)) DestroyNow(go);
                    Application.loadedLevelName = l.Key;
                }
                LoadedLevels.Add(l.Value ? l.Key + " (additive)" : l.Key);
                Debug.Log("Level loaded: " + l.Key + (l.Value ? " (additive)" : string.Empty));
                LevelLoaded?.Invoke(l.Key, l.Value);
            }
        }

        internal static void QueueLevel(string name, bool additive) { levelQueue.Add(new KeyValuePair<string, bool>(name, additive)); }

        internal static void QueueDestroy(Object obj, float t) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed || obj.dying) return;
            if (obj is GameObject go)
            {
                // As Unity: OnDisable, then OnDestroy, to the object and its children (the parent
                // first) while the hierarchy is whole; only then are they marked destroyed and removed.
                var tree = new List<GameObject>();
                Tree(go, tree);
                var parts = tree.SelectMany(g => g.components).ToList();
                foreach (var c in parts) c.dying = true;
                foreach (var b in parts.OfType<Behaviour>()) if (b.enabledCalled) { b.enabledCalled = false; Send(b, "OnDisable"); }
                foreach (var b in parts.OfType<Behaviour>()) if (b.awoken) Send(b, "OnDestroy");
                foreach (var c in parts) Gone(c);
                foreach (var g in tree) { g.destroyed = true; objects.Remove(g); }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                var b = c as Behaviour;
                if (b != null && b.enabledCalled) { b.enabledCalled = false; Send(b, "OnDisable"); }
                if (b != null && b.awoken) Send(b, "OnDestroy");
                Gone(c);
                c.gameObject?.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Tree(GameObject go, List<GameObject> tree)
        {
            if (go.destroyed || go.dying) return;
            go.dying = true;
            tree.Add(go);
            foreach (var child in go.transform.children.ToList()) Tree(child.gameObject, tree);
        }

        static void Gone(Component c)
        {
            c.destroyed = true;
            invokes.RemoveAll(i => i.owner == (object)c);
            coroutines.RemoveAll(r => r.owner == (object)c);
        }

        /// <summary>Calls a message by name on the concrete type or its bases, private ones too;
        /// nothing happens when none is there.</summary>
        public static object Send(Component target, string name, object arg = null)
        {
            var type = target.GetType();
            string key = type.FullName + "." + name + (arg == null ? "" : "#1");
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                {
                    var found = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && !x.IsGenericMethodDefinition).ToList();
                    m = found.FirstOrDefault(x => x.GetParameters().Length == (arg == null ? 0 : 1))
                        ?? found.FirstOrDefault(x => x.GetParameters().Length <= 1);
                }
                methods[key] = m;
            }
            if (m == null) return null;
            try
            {
                var args = m.GetParameters().Length == 0 ? null : new[] { arg };
                return m.Invoke(m.IsStatic ? null : target, args);
            }
            catch (TargetInvocationException e)
            {
                Errors.Add(e.InnerException);
                Debug.LogError(e.InnerException);
                return null;
            }
        }

        static bool Parameterless(Type t, string name)
        {
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                if (t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null) return true;
            return false;
        }

        /// <summary>An outside service answers a few frames later, as a store does.</summary>
        internal static void Answer(int frames, Action answer) { answers.Add(new KeyValuePair<int, Action>(Time.frameCount + frames, answer)); }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new Pending { owner = owner, method = method, at = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(p => p.owner == (object)owner && (method == null || p.method == method));
        }
        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Any(p => p.owner == (object)owner && p.method == method);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(MonoBehaviour owner, object which)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner && (which == null || c == which || c.routine == which
                || (which is string s && c.routine != null && c.routine.GetType().Name.Contains("<" + s + ">")))).ToList())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        static void Resume(Coroutine c)
        {
            if (c.done || !coroutines.Contains(c)) return;
            if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; coroutines.Remove(c); return; }
            // A routine steps at most once per frame, so a routine started during this frame's
            // coroutine pass is not stepped again until the next frame.
            if (c.stepFrame == Time.frameCount) return;
            if (c.waitUntil >= 0 && Time.time < c.waitUntil) return;
            if (c.waitFor != null && !c.waitFor.done) return;
            if (c.waitWww != null && !c.waitWww.isDone) return;
            Advance(c);
        }

        static void Advance(Coroutine c)
        {
            c.waitUntil = -1; c.waitFor = null; c.waitWww = null;
            c.stepFrame = Time.frameCount;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e)
            {
                Errors.Add(e); Debug.LogError(e);
                more = false;
            }
            if (!more) { c.done = true; coroutines.Remove(c); return; }
            // Any other yielded value, null included, only waits for the next frame, because
            // stepFrame blocks a second step in the same frame. Unity resumes WaitForEndOfFrame in
            // the same frame and WaitForFixedUpdate after physics.
            switch (c.routine.Current)
            {
                case WaitForSeconds w: c.waitUntil = Time.time + w.seconds; break;
                case WWW www: c.waitWww = www; break;
                case Coroutine sub: c.waitFor = sub; break;
                case IEnumerator e: c.waitFor = StartCoroutine(c.owner, e); break;
            }
        }
    }
}
