// Stand-in for the game engine (UnityEngine), which does not run here: objects, components, their life
// cycle, frames, coroutines and scenes, as the engine runs them for the game's scripts. It prints one line
// for each change a player would see or hear.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's side of the stand-in: scene builders, frames, a look-up by name, a reset.</summary>
    public static class EngineHost
    {
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<string> s_loaded = new List<string>();
        internal static string s_building;
        internal static double s_time;
        static int s_frame;
        static readonly List<Routine> s_routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

        class Routine
        {
            public MonoBehaviour Owner;
            public readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
            public double WakeAt;
            public int Frame;
        }

        /// <summary>Runs frames of Time.deltaTime for this many seconds.</summary>
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; --i)
            {
                s_frame++;
                s_time += Time.deltaTime;
                var live = s_objects.Where(g => g.activeInHierarchy).SelectMany(g => g.m_components).OfType<MonoBehaviour>().ToList();
                foreach (var behaviour in live)
                {
                    if (!behaviour.m_started && Alive(behaviour))
                    {
                        behaviour.m_started = true;
                        if (Call(behaviour, "Start") is IEnumerator routine)
                            behaviour.StartCoroutine(routine);
                    }
                }
                foreach (var behaviour in live)
                {
                    if (Alive(behaviour))
                        Call(behaviour, "Update");
                }
                foreach (var routine in s_routines.ToList())
                {
                    if (s_routines.Contains(routine) && routine.Frame < s_frame && routine.WakeAt <= s_time + 1e-6)
                        Step(routine);
                }
            }
        }

        static bool Alive(MonoBehaviour behaviour) => behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy;

        public static GameObject Find(string name) => s_objects.FirstOrDefault(g => g.name == name);

        /// <summary>Destroys every object and clears what the engine keeps, as a new start of the program.</summary>
        public static void Reset()
        {
            s_objects.ForEach(g => g.m_destroyed = true);
            s_objects.Clear();
            s_loaded.Clear();
            s_routines.Clear();
            s_time = 0;
            s_frame = 0;
            Application.platform = Application.OwnPlatform;
            Application.isPlaying = true;
            Social.Boards.Clear();
            FMODUnity.RuntimeManager.s_buses.Clear();
        }

        internal static void Print(string line)
        {
            if (s_building == null)
                Console.WriteLine(line);
        }

        /// <summary>Calls the action after this many seconds, or at the next frame.</summary>
        internal static void After(float seconds, Action action) => StartRoutine(null, Delay(seconds, action));

        static IEnumerator Delay(float seconds, Action action)
        {
            yield return seconds > 0 ? new WaitForSeconds(seconds) : null;
            action();
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            var started = new Routine { Owner = owner };
            started.Stack.Push(routine);
            s_routines.Add(started);
            Step(started);
        }

        static void Step(Routine routine)
        {
            try
            {
                while (routine.Stack.Count > 0)
                {
                    var top = routine.Stack.Peek();
                    if (!top.MoveNext())
                    {
                        routine.Stack.Pop();
                        continue;
                    }
                    if (top.Current is IEnumerator nested)
                    {
                        routine.Stack.Push(nested);
                        continue;
                    }
                    routine.Frame = s_frame;
                    routine.WakeAt = s_time + ((top.Current as WaitForSeconds)?.seconds ?? 0);
                    return;
                }
            }
            catch (Exception e)
            {
                Error(e);
            }
            s_routines.Remove(routine);
        }

        /// <summary>Wakes a script whose object became active (Awake once, then OnEnable), or puts it to sleep.</summary>
        internal static void Switch(Component component, bool on)
        {
            if (s_building != null || !(component is MonoBehaviour behaviour))
                return;
            if (on && !behaviour.m_awake)
            {
                behaviour.m_awake = true;
                Call(behaviour, "Awake");
            }
            if (on == behaviour.m_onEnabled || (on && !behaviour.enabled))
                return;
            behaviour.m_onEnabled = on;
            Call(behaviour, on ? "OnEnable" : "OnDisable");
            if (!on)
                s_routines.RemoveAll(r => r.Owner == behaviour);
        }

        internal static void Destroy(Object target)
        {
            if (target is Component component)
            {
                Switch(component, false);
                component.gameObject.m_components.Remove(component);
                component.m_destroyed = true;
                return;
            }
            var gameObject = (GameObject)target;
            foreach (var child in gameObject.transform.m_children.ToList())
                Destroy(child.gameObject);
            foreach (var part in gameObject.m_components.ToList())
                Destroy(part);
            gameObject.m_destroyed = true;
            gameObject.transform.parent = null;
            s_objects.Remove(gameObject);
        }

        static object Call(MonoBehaviour behaviour, string name)
        {
            var key = (behaviour.GetType(), name);
            if (!s_methods.TryGetValue(key, out var method))
            {
                for (var type = behaviour.GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                s_methods[key] = method;
            }
            try
            {
                return method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Error(e);
                return null;
            }
        }

        static void Error(Exception e) => Console.WriteLine(e.GetType().Name + " in " + e.TargetSite?.DeclaringType?.Name + "." + e.TargetSite?.Name + ": " + e.Message);
    }

    public class Object
    {
        public string name;
        internal bool m_destroyed;

        public static implicit operator bool(Object target) => !ReferenceEquals(target, null) && !target.m_destroyed;

        public static void Destroy(Object target)
        {
            if (target is GameObject)
                EngineHost.Print("destroy " + target.name);
            // Destroy takes effect at once in this stub, object, children and components together;
            // Unity destroys at the end of the current frame.
            EngineHost.Destroy(target);
        }

        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).m_keep = true;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform { get; }
        internal readonly List<Component> m_components = new List<Component>();
        internal readonly string m_scene = EngineHost.s_building;
        internal bool m_active = true, m_keep;

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform in this stub; a new GameObject in Unity gets a
            // plain Transform.
            transform = Attach(new RectTransform());
            EngineHost.s_objects.Add(this);
        }

        public bool activeSelf => m_active;
        public bool activeInHierarchy => m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Any tag is accepted in this stub and an unknown one gives null, unlike Unity, which
        /// throws for a tag not defined in the project.
        /// </summary>
        public static GameObject FindWithTag(string tag) => EngineHost.s_objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_active == value)
                return;
            var changed = value ? null : Tree(true).Where(g => g.activeInHierarchy).ToList();
            m_active = value;
            EngineHost.Print((value ? "show " : "hide ") + name);
            foreach (var gameObject in changed ?? Tree(true).Where(g => g.activeInHierarchy).ToList())
            {
                foreach (var component in gameObject.m_components.ToList())
                    EngineHost.Switch(component, value);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = Attach(new T());
            if (activeInHierarchy)
                EngineHost.Switch(component, true);
            return component;
        }

        public T GetComponent<T>() => m_components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => m_components.OfType<T>().ToArray();

        /// <summary>This object's always; its children's where they are active in the hierarchy, unless includeInactive.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.m_components.OfType<T>()).ToArray();

        IEnumerable<GameObject> Tree(bool includeInactive) => new[] { this }.Concat(transform.m_children
            .Select(t => t.gameObject).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.Tree(includeInactive)));

        T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            component.name = name;
            m_components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field in this stub, so changing it calls neither OnEnable nor OnDisable, as
        /// Unity's enabled property does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awake, m_onEnabled, m_started;

        /// <summary>
        /// Returns nothing in this stub; Unity's StartCoroutine returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (gameObject.activeInHierarchy)
                EngineHost.StartRoutine(this, routine);
            else
                Console.WriteLine("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition, localScale = Vector3.one;
        internal readonly List<Transform> m_children = new List<Transform>();
        Transform m_parent;

        public Transform parent
        {
            get => m_parent;
            set
            {
                m_parent?.m_children.Remove(this);
                m_parent = value;
                value?.m_children.Add(this);
            }
        }

        public int childCount => m_children.Count;
        public Transform GetChild(int index) => m_children[index];

        public void SetSiblingIndex(int index)
        {
            m_parent.m_children.Remove(this);
            m_parent.m_children.Insert(index, this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        /// <summary>
        /// Always starts at 0,0 with sizeDelta as its size in this stub; in Unity the rect depends
        /// on pivot and anchors.
        /// </summary>
        public Rect rect => new Rect(0, 0, sizeDelta.x, sizeDelta.y);
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>Builds a scene with the builder the host registered in EngineHost.Scenes, then starts it.</summary>
    public static class SceneManager
    {
        public static int sceneCount => EngineHost.s_loaded.Count;
        public static Scene GetSceneAt(int index) => new Scene { name = EngineHost.s_loaded[index] };

        /// <summary>
        /// The scene is built and woken within this call in this stub; Unity's LoadScene finishes
        /// loading in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single)
                EngineHost.s_loaded.ToList().ForEach(UnloadSceneAsync);
            EngineHost.s_building = sceneName;
            try
            {
                EngineHost.Scenes[sceneName]();
            }
            finally
            {
                EngineHost.s_building = null;
            }
            EngineHost.s_loaded.Add(sceneName);
            EngineHost.Print("scene " + sceneName + " loaded");
            foreach (var gameObject in EngineHost.s_objects.Where(g => g.m_scene == sceneName).ToList())
            {
                foreach (var component in gameObject.m_components.ToList())
                {
                    if (gameObject.activeInHierarchy)
                        EngineHost.Switch(component, true);
                }
            }
        }

        /// <summary>
        /// Unloads at once and returns nothing in this stub; Unity's UnloadSceneAsync runs over
        /// frames and returns an AsyncOperation.
        /// </summary>
        public static void UnloadSceneAsync(string sceneName)
        {
            if (!EngineHost.s_loaded.Remove(sceneName))
                return;
            foreach (var gameObject in EngineHost.s_objects.Where(g => g.m_scene == sceneName && !g.m_keep && g.transform.parent == null).ToList())
                EngineHost.Destroy(gameObject);
            EngineHost.Print("scene " + sceneName + " unloaded");
        }
    }
}
