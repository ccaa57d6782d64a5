// Stands in for Unity (UnityEngine): time, input, logging, the data folder, the attributes,
// the scenes and the frame loop that calls the scripts' messages
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// The frame length is fixed at 0.02 s here, so Time.time rises by exactly that each frame;
        /// Unity measures deltaTime and it varies.
        /// </summary>
        public static float deltaTime = 0.02f;
        public static float fixedDeltaTime = 0.02f;
        public static float time;
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only Space and the letters exist here, numbered from 0, unlike Unity's KeyCode, which
        /// has many more keys and gives letters their character codes.
        /// </summary>
        Space, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), lastFrame = new HashSet<KeyCode>();

        // The host holds these keys down from the next frame on (none: all released)
        public static void Hold(params KeyCode[] keys)
        {
            held = new HashSet<KeyCode>(keys);
            lastFrame = new HashSet<KeyCode>();
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !lastFrame.Contains(key);
        internal static void EndFrame() { lastFrame = new HashSet<KeyCode>(held); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
    }

    public static class Application
    {
        static string dataPath = Path.Combine(Environment.CurrentDirectory, "PersistentData");

        // The host may choose the folder
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            set { dataPath = value; }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
    }

    // The frame loop: Start once, then FixedUpdate and Update every frame; destroys and scene loads at its end (OnDestroy)
    public static class Engine
    {
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static bool inFrame;

        public static void Frame()
        {
            inFrame = true;
            foreach (var b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            // FixedUpdate runs exactly once per frame here, while Unity may run it several times
            // or not at all in a frame.
            foreach (var b in Behaviours()) { if (Alive(b)) { Send(b, "FixedUpdate"); } }
            foreach (var b in Behaviours()) { if (Alive(b)) { Send(b, "Update"); } }
            foreach (var go in destroyed) { Remove(go); }
            destroyed.Clear();
            Input.EndFrame();
            Time.time += Time.deltaTime;
            inFrame = false;
            SceneManager.LoadPending();
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++) { Frame(); }
        }

        // Calls a message or a method as Unity would (a button's click, a trigger); an exception is logged
        public static object Send(Component target, string method, params object[] args)
        {
            MethodInfo m = Message(target.GetType(), method);
            if (m == null) { return null; }
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        public static MethodInfo Message(Type type, string method)
        {
            if (!messages.TryGetValue((type, method), out MethodInfo m))
            {
                for (Type t = type; m == null && t != null; t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == method);
                }
                messages[(type, method)] = m;
            }
            return m;
        }

        static bool Alive(MonoBehaviour b) => !b.gameObject.isDestroyed && b.gameObject.activeInHierarchy;

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in SceneManager.GetActiveScene().roots.ToList()) { Collect(go, list); }
            return list;
        }

        static void Collect(GameObject go, List<MonoBehaviour> list)
        {
            if (!go.activeSelf || go.isDestroyed) { return; }
            list.AddRange(go.components.OfType<MonoBehaviour>());
            foreach (Transform child in go.transform) { Collect(child.gameObject, list); }
        }

        // OnDestroy for the scripts that have started, in the object and its children
        internal static void Destroying(GameObject go)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>()) { if (b.started) { Send(b, "OnDestroy"); } }
            foreach (Transform child in go.transform) { Destroying(child.gameObject); }
        }

        static void Remove(GameObject go)
        {
            Destroying(go);
            go.isDestroyed = true;
            if (go.transform.parent != null) { go.transform.parent.children.Remove(go.transform); }
            else { SceneManager.GetActiveScene().roots.Remove(go); }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public class Scene
    {
        internal readonly List<GameObject> roots = new List<GameObject>();
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public GameObject[] GetRootGameObjects() => roots.ToArray();
    }

    public static class SceneManager
    {
        static Scene active = new Scene { name = "", buildIndex = -1 };
        static string pending;

        // The host's part: the scenes of the build by index, and what fills a scene when it loads
        public static string[] scenes = new string[0];
        public static Action<string> builder;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(int sceneBuildIndex) { LoadScene(scenes[sceneBuildIndex]); }

        // Takes effect at the end of the frame
        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
            if (!Engine.inFrame) { LoadPending(); }
        }

        internal static void LoadPending()
        {
            if (pending == null) { return; }
            foreach (var go in active.roots) { Engine.Destroying(go); go.isDestroyed = true; }
            active = new Scene { name = pending, buildIndex = Array.IndexOf(scenes, pending) };
            pending = null;
            builder?.Invoke(active.name);
        }
    }
}
