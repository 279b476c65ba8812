// Stand-in of the Unity engine (not Unity's code): objects, components, the scene and the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        // Copies a prefab into the scene: its layer, active state and a copy of each component.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = (GameObject)original;
            GameObject copy = new GameObject(source.name + "(Clone)") { layer = source.layer };
            copy.SetActive(source.activeSelf);
            // Components here are shallow copies and children are not copied, unlike Unity, which
            // copies the whole hierarchy and points references inside it at the copies.
            copy.components.AddRange(source.components.Where(component => !(component is Transform)).Select(component => component.CopyTo(copy)));
            copy.transform.position = position;
            if (!Engine.building)
            {
                Engine.objects.Add(copy);
            }
            Engine.Awake(copy);
            return copy;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only the object's own active flag is checked and results follow creation order,
            // unlike Unity, which also leaves out objects under an inactive parent and promises no
            // order.
            return Engine.objects.Where(gameObject => gameObject.activeSelf).SelectMany(gameObject => gameObject.components).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        public string name;
        public int layer;
        internal readonly List<Component> components = new List<Component>();

        // Joins the scene being built; made outside a build, it is a prefab.
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            // Objects made outside a build stay out of the scene here, unlike Unity, where a new
            // GameObject always joins the active scene.
            if (Engine.building)
            {
                Engine.objects.Add(this);
            }
        }

        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        /// <summary>
        /// SetActive only flips the flag here, while Unity also runs Awake and OnEnable when an
        /// object becomes active.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            T found = GetComponent<T>();
            return found != null || transform.parent == null ? found : transform.parent.GetComponentInParent<T>();
        }

        internal Component CopyTo(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
        public Transform parent { get; set; }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // Runs the routine at once up to its first yield; the frame resumes it from there.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { routine = routine };
            Engine.coroutines.Add(coroutine);
            Engine.Resume(coroutine);
            return coroutine;
        }

        // Calls Awake, Start or Update where the script has one, private or not, as Unity does.
        internal void Call(string message)
        {
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);
        }
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal int resumeFrame;
        internal float resumeTime;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    // The host's side of the stand-in: scene builders registered by name, and the frame.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static string pendingScene;
        internal static bool building;
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        public static void Register(string sceneName, Action build) => builders[sceneName] = build;

        // One frame: a pending load, Start where not yet, Update, due coroutines, physics, time.
        public static void Frame()
        {
            Time.frameCount++;
            if (pendingScene != null)
            {
                objects.Clear();
                coroutines.Clear();
                building = true;
                builders[pendingScene]();
                building = false;
                pendingScene = null;
                objects.ToList().ForEach(Awake);
            }
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>().Where(behaviour => behaviour.enabled && !behaviour.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>().Where(behaviour => behaviour.enabled))
            {
                behaviour.Call("Update");
            }
            foreach (Coroutine coroutine in coroutines.Where(coroutine => coroutine.resumeFrame < Time.frameCount && coroutine.resumeTime <= Time.time).ToList())
            {
                Resume(coroutine);
            }
            Rigidbody2D.Simulate(Time.deltaTime);
            Time.time += Time.deltaTime;
        }

        // Runs frames for the given seconds of game time, at least one.
        public static void Run(float seconds)
        {
            float end = Time.time + seconds;
            do
            {
                Frame();
            }
            while (Time.time < end - Time.deltaTime / 2);
        }

        internal static void Awake(GameObject gameObject)
        {
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                behaviour.Call("Awake");
            }
        }

        internal static void Resume(Coroutine coroutine)
        {
            if (!coroutine.routine.MoveNext())
            {
                coroutines.Remove(coroutine);
                return;
            }
            coroutine.resumeFrame = Time.frameCount;
            coroutine.resumeTime = Time.time + (coroutine.routine.Current is WaitForSeconds wait ? wait.seconds : 0);
        }
    }
}
