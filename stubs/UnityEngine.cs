// Stand-in for the Unity engine (UnityEngine), which is not rebuilt: plain objects and components and
// a frame loop that the player and the tests drive, running the game's scripts as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static void DontDestroyOnLoad(Object target) => Engine.Keep(target);

        public static void DestroyImmediate(Object obj) => obj.destroyed = true;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        /// <summary>Passing typeof(RectTransform) makes a UI object, as in Unity.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour && !Engine.building) Engine.Wake();
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy && !gameObject.destroyed;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        public bool useGUILayout = true;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal float resumeAt;
        internal int frame;
        internal bool done;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    /// <summary>
    /// The frame loop: scenes registered by name, loaded at the end of a frame; Awake once a scene
    /// is built, Start before the first Update, then Update, coroutines and tweens each frame.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool building, quitRequested;
        static string pendingScene;

        public static string sceneName { get; private set; }
        public static bool paused { get; private set; }
        public static bool quit { get; private set; }

        /// <summary>True while a start, a wait, a tween or a scene load is still to come.</summary>
        public static bool busy => pendingScene != null || quitRequested || coroutines.Count > 0 ||
            DG.Tweening.DOTween.tweens.Count > 0 || Behaviours().Any(b => !b.started && b.isActiveAndEnabled);

        public static void Register(string name, Action build) => scenes[name] = build;

        /// <summary>A fresh launch: no objects, the clock at zero, every stand-in new.</summary>
        public static void Reset(int screenWidth, int screenHeight)
        {
            objects.Clear();
            kept.Clear();
            coroutines.Clear();
            pendingScene = null;
            quitRequested = paused = quit = false;
            Time.timeScale = 1f;
            Time.time = 0;
            Time.frameCount = 0;
            Input.held = null;
            Screen.currentResolution = new Resolution { width = screenWidth, height = screenHeight };
            Screen.SetResolution(screenWidth, screenHeight, true);
            DG.Tweening.DOTween.tweens.Clear();
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Reset();
            GoogleMobileAd.Reset();
            IronSource.Reset();
            UM_GameServiceManager.Reset();
            SA.Common.Pattern.Singleton<UM_Camera>.Reset();
            SA.Common.Pattern.Singleton<InAppStore>.Reset();
        }

        public static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        public static IEnumerable<T> Live<T>() where T : Component =>
            objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).Where(c => c != null);

        public static void Load(string name)
        {
            foreach (var o in objects.Where(o => !kept.Contains(Root(o))).ToList())
            {
                o.destroyed = true;
                objects.Remove(o);
            }
            coroutines.RemoveAll(c => c.owner.gameObject.destroyed);
            building = true;
            sceneName = name;
            scenes[name]();
            building = false;
            Wake();
        }

        internal static void LoadAtEndOfFrame(string name) => pendingScene = name;

        internal static void Keep(Object target) => kept.Add(Root(target is Component c ? c.gameObject : (GameObject)target));

        static GameObject Root(GameObject o) => o.transform.parent == null ? o : Root(o.transform.parent.gameObject);

        /// <summary>Awake on every behaviour not yet awoken whose object is active.</summary>
        internal static void Wake()
        {
            foreach (var b in Behaviours().Where(b => !b.awoken && b.gameObject.activeInHierarchy))
            {
                b.awoken = true;
                Call(b, "Awake");
            }
        }

        public static void Frame()
        {
            if (paused || quit) return;
            Time.frameCount++;
            Time.time += FrameTime * Time.timeScale;
            Wake();
            foreach (var b in Behaviours().Where(b => !b.started && b.isActiveAndEnabled))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in Behaviours().Where(b => b.started && b.isActiveAndEnabled))
                Call(b, "Update");
            Resume(c => c.wait is WaitForSeconds ? Time.time >= c.resumeAt : !(c.wait is WaitForEndOfFrame) && c.frame < Time.frameCount);
            DG.Tweening.DOTween.Update(FrameTime * Time.timeScale);
            Resume(c => c.wait is WaitForEndOfFrame);
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                Load(name);
            }
            if (quitRequested) Quit();
        }

        /// <summary>The back key or another key held for a number of frames, one by default.</summary>
        public static void Press(KeyCode key, int frames = 1)
        {
            Input.held = key;
            Input.downFrame = Time.frameCount + 1;
            for (int i = 0; i < frames; i++) Frame();
            Input.held = null;
        }

        /// <summary>The system pauses or resumes the app.</summary>
        public static void Pause(bool pause)
        {
            paused = pause;
            foreach (var b in Behaviours().Where(b => b.isActiveAndEnabled))
                Call(b, "OnApplicationPause", pause);
        }

        /// <summary>Ends the app as Android does: paused first, then the prefs are written.</summary>
        public static void Quit()
        {
            if (quit) return;
            if (!paused) Pause(true);
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
            quitRequested = false;
            quit = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            Advance(c);
            if (!c.done) coroutines.Add(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            if (!c.routine.MoveNext())
            {
                c.done = true;
                return;
            }
            c.wait = c.routine.Current;
            c.frame = Time.frameCount;
            if (c.wait is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
        }

        static void Resume(Func<Coroutine, bool> due)
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.owner.gameObject.destroyed) c.done = true;
                else if (due(c)) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void Call(MonoBehaviour b, string method, params object[] args) =>
            b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);
    }
}
