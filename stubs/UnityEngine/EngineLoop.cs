// Stands in for the Unity engine, which these machines lack: the frame loop that drives the game's
// components (their messages, coroutines, Invoke calls, end-of-frame destruction) and the registry of
// scenes by name. The start program registers the scenes, loads the first one and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly List<AsyncOperation> pendingLoads = new List<AsyncOperation>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static float fixedTimeLeft;
        static bool quitRequested;

        // ---- settings

        // the program's data folder (PlayerPrefs, persistentDataPath): GAME_DATA_DIR, else ./data
        public static string DataFolder = Environment.GetEnvironmentVariable("GAME_DATA_DIR")
            ?? System.IO.Path.Combine(Environment.CurrentDirectory, "data");

        // the folder Resources.Load and AssetBundle read from: GAME_RESOURCES_DIR, else ./resources
        public static string ResourcesFolder = Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR")
            ?? System.IO.Path.Combine(Environment.CurrentDirectory, "resources");

        // ---- scenes

        // a scene: a name and the code that builds its objects
        public static void RegisterScene(string name, Action build)
        {
            scenes.RemoveAll(s => s.Key == name);
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        // loads a scene now: the objects not kept by DontDestroyOnLoad go unless additive
        public static void LoadScene(string name, bool additive = false)
        {
            int index = scenes.FindIndex(s => s.Key == name);
            // A name that is not registered only warns here, and a load that is not additive still
            // destroys the root objects not kept by DontDestroyOnLoad. The scene is also built
            // inside this call, so its objects exist when it returns. Unity logs an error and
            // loads nothing for a scene missing from the build, and its LoadScene finishes on the
            // next frame.
            if (index < 0) Debug.LogWarning("Scene '" + name + "' is not registered; it loads empty.");
            if (!additive)
            {
                foreach (var go in gameObjects.ToArray())
                    if (!go.destroyed && ReferenceEquals(go.transform.parent, null) && !go.keepOnLoad) Object.DestroyNow(go);
                destroyQueue.RemoveAll(d => !Object.Alive(d.Key));
            }
            if (index >= 0) scenes[index].Value();
        }

        internal static AsyncOperation QueueLoad(string name, bool additive)
        {
            var op = new AsyncOperation { sceneName = name, additive = additive };
            pendingLoads.Add(op);
            return op;
        }

        // ---- running

        // runs frames at the target frame rate in real time until Application.Quit (or maxFrames, or
        // until beforeFrame, asked between frames, answers false: the start's touch screen)
        public static void Run(int maxFrames = -1, Func<bool> beforeFrame = null)
        {
            var last = clock.Elapsed.TotalSeconds;
            for (int n = 0; (maxFrames < 0 || n < maxFrames) && !quitRequested; n++)
            {
                if (beforeFrame != null && !beforeFrame()) break;
                double now = clock.Elapsed.TotalSeconds;
                float dt = (float)(now - last);
                last = now;
                Frame(n == 0 ? 0f : Math.Min(dt, Time.maximumDeltaTime));
                int rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
                double wait = 1.0 / rate - (clock.Elapsed.TotalSeconds - now);
                if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
        }

        // runs frames of a fixed length (dt seconds), as fast as they go
        public static void RunFrames(int count, float dt)
        {
            for (int n = 0; n < count && !quitRequested; n++) Frame(dt);
        }

        public static bool QuitRequested { get { return quitRequested; } }

        internal static void RequestQuit() { quitRequested = true; }

        // one frame of dt real seconds
        public static void Frame(float dt)
        {
            Time.unscaledDeltaTime = dt;
            Time.unscaledTime += dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            Input.NextFrame();

            // fixed steps
            fixedTimeLeft += Time.deltaTime;
            float frameDelta = Time.deltaTime;
            // Fixed steps run before Start here, and ForLive skips scripts not yet started. A
            // script made this frame therefore gets no FixedUpdate until the next frame, whereas
            // Unity calls Start before the first FixedUpdate.
            while (Time.fixedDeltaTime > 0f && fixedTimeLeft >= Time.fixedDeltaTime)
            {
                fixedTimeLeft -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                ForLive("FixedUpdate");
                ResumeCoroutines(Phase.Fixed);
            }
            Time.deltaTime = frameDelta;

            // Start before the first Update
            foreach (var mb in behaviours.ToArray())
                if (mb.Live && !mb.started)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            ForLive("Update");
            NavMeshAgent.StepAll(Time.deltaTime);
            Animator.StepAll(Time.deltaTime);
            RunInvokes();
            AdvanceLoads();
            ResumeCoroutines(Phase.Update);
            ForLive("LateUpdate");
            Render();
            ResumeCoroutines(Phase.EndOfFrame);
            RunDestroyQueue();
            ActivateLoads();
        }

        // sends the message to every started script that is live
        static void ForLive(string message)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.Live && mb.started) Send(mb, message);
        }

        // the camera and renderer messages, with no picture to draw
        static void Render()
        {
            foreach (var cam in Object.FindObjectsOfType<Camera>())
            {
                if (!cam.enabled) continue;
                var onCamera = cam.gameObject.components.ToArray();
                SendTo(onCamera, "OnPreCull");
                foreach (var r in Object.FindObjectsOfType<Renderer>())
                    if (r.enabled) SendTo(r.gameObject.components.ToArray(), "OnWillRenderObject");
                SendTo(onCamera, "OnPreRender");
                SendTo(onCamera, "OnPostRender");
                foreach (var c in onCamera)
                    if (c is MonoBehaviour mb && mb.Live) CallWith(mb, "OnRenderImage", null, null);
            }
            // OnGUI is sent once a frame here, while Unity calls it once for each GUI event, so
            // several times a frame.
            ForLive("OnGUI");
        }

        static void SendTo(Component[] components, string message)
        {
            foreach (var c in components)
                if (c is MonoBehaviour mb && mb.Live) Send(mb, message);
        }

        // ---- registries

        internal static void Register(GameObject go) { gameObjects.Add(go); }

        internal static void RegisterTree(GameObject go)
        {
            gameObjects.Add(go);
            foreach (var c in go.components)
                if (c is MonoBehaviour mb) behaviours.Add(mb);
            foreach (var child in go.transform.children) RegisterTree(child.gameObject);
        }

        internal static void Unregister(GameObject go) { gameObjects.Remove(go); }

        internal static void Register(MonoBehaviour mb) { behaviours.Add(mb); }

        internal static void Unregister(MonoBehaviour mb) { behaviours.Remove(mb); }

        internal static IEnumerable<GameObject> SceneObjects() { return gameObjects.ToArray(); }

        // the scene's root objects, in the order they were made (what the screen shows hangs under them)
        public static GameObject[] SceneRoots()
        {
            return gameObjects.FindAll(go => !go.destroyed && !go.isAsset && ReferenceEquals(go.transform.parent, null)).ToArray();
        }

        // the live objects of a type in the scene: GameObjects, or components of active objects
        internal static IEnumerable<Object> LiveObjects(Type type)
        {
            foreach (var go in gameObjects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (var c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ---- messages by method name

        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Methods(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var found)) return found;
            var list = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 2
                        && !list.Exists(o => o.GetBaseDefinition() == m.GetBaseDefinition()))
                        list.Add(m);
            found = list.ToArray();
            methodCache[(type, name)] = found;
            return found;
        }

        // sends a message with no argument; a message method that returns IEnumerator runs as a coroutine
        internal static void Send(MonoBehaviour mb, string message)
        {
            var result = Call(mb, message, null, out bool found);
            if (found && result is IEnumerator routine && !mb.destroyed && mb.gameObject.activeInHierarchy)
                StartCoroutine(mb, routine);
        }

        // calls the method of that name with the argument (or with none: a method with one parameter
        // is given the argument, one with none is called without it); found tells whether there was one
        internal static object Call(MonoBehaviour mb, string methodName, object arg, out bool found)
        {
            found = false;
            MethodInfo pick = null;
            foreach (var m in Methods(mb.GetType(), methodName))
            {
                var ps = m.GetParameters();
                if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) { pick = m; break; }
                if (ps.Length == 0 && pick == null) pick = m;
            }
            if (pick == null) return null;
            found = true;
            return Invoke(mb, pick, pick.GetParameters().Length == 0 ? null : new[] { arg });
        }

        // calls the method of that name that takes these arguments
        static void CallWith(MonoBehaviour mb, string methodName, params object[] args)
        {
            foreach (var m in Methods(mb.GetType(), methodName))
                if (m.GetParameters().Length == args.Length)
                {
                    Invoke(mb, m, args);
                    return;
                }
        }

        static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        // ---- coroutines

        internal enum Phase { Update, Fixed, EndOfFrame }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        // runs the routine (and the routines it yields) up to the next thing to wait for
        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                if (c.stack.Count == 0) { Finish(c); return; }
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.done) return;
                if (!more) { c.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.waitFor = y;
                c.waitFrame = Time.frameCount;
                c.waitUntil = y is WaitForSeconds w ? Time.time + w.seconds : 0f;
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        static Phase PhaseOf(object y)
        {
            if (y is WaitForEndOfFrame) return Phase.EndOfFrame;
            if (y is WaitForFixedUpdate) return Phase.Fixed;
            return Phase.Update;
        }

        static bool Ready(Coroutine c)
        {
            var y = c.waitFor;
            if (y is WaitForEndOfFrame || y is WaitForFixedUpdate) return true;
            if (Time.frameCount <= c.waitFrame) return false;
            if (y is WaitForSeconds) return Time.time >= c.waitUntil;
            if (y is Coroutine other) return other.done;
            if (y is AsyncOperation op) return op.isDone;
            if (y is WWW www) return www.isDone;
            return true;
        }

        static void ResumeCoroutines(Phase phase)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done || PhaseOf(c.waitFor) != phase) continue;
                if (c.owner.destroyed) { Finish(c); continue; }
                if (Ready(c)) Advance(c);
            }
        }

        // stops the owner's coroutines that match (all when match is null)
        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var c in coroutines.ToArray())
                if (ReferenceEquals(c.owner, owner) && (match == null || match(c))) Finish(c);
        }

        // ---- Invoke

        sealed class InvokeCall
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new InvokeCall { owner = owner, method = method, due = Time.time + delay });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i)) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (Time.time < i.due) continue;
                invokes.Remove(i);
                // With a null argument, Call may pick a method whose single parameter is a
                // reference type and pass it null; Unity's Invoke calls only methods with no
                // parameters.
                Call(i.owner, i.method, null, out bool found);
                if (!found) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }

        // ---- destruction at the end of the frame

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroyQueue()
        {
            foreach (var d in destroyQueue.ToArray())
            {
                if (d.Value > Time.time) continue;
                destroyQueue.Remove(d);
                Object.DestroyNow(d.Key);
            }
        }

        // ---- scene loading in steps

        static void AdvanceLoads()
        {
            // Progress jumps to 0.9 on the first frame after the request, and when activation is
            // allowed ActivateLoads builds the scene at the end of that same frame; in Unity the
            // load takes as many frames as the loading needs.
            foreach (var op in pendingLoads)
                if (op.progress < 0.9f) op.progress = 0.9f;
        }

        static void ActivateLoads()
        {
            foreach (var op in pendingLoads.ToArray())
            {
                if (op.progress < 0.9f || !op.allowSceneActivation) continue;
                pendingLoads.Remove(op);
                LoadScene(op.sceneName, op.additive);
                op.progress = 1f;
                op.isDone = true;
            }
        }
    }
}
