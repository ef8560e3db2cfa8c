// A stand-in for the Unity engine, not Unity itself: its objects, components and frame loop, with only the
// members that the game's scripts and the example host call. There is no rendering and no collision detection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Only a null reference gives false here. In Unity, a destroyed object gives false too.
        /// </summary>
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null);

        // Clones the original's GameObject with its children and components; references inside it point into the clone.
        public static T Instantiate<T>(T original) where T : Object
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = original as GameObject ?? ((Component)(Object)original).gameObject;
            Clone(root, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component source && !(source is Transform)) CopyFields(source, pair.Value, map);
            }
            ((GameObject)map[root]).Wake();
            return (T)map[original];
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return Engine.All.OfType<T>().Where(c => c.gameObject.activeInHierarchy).ToArray();
        }

        private static void Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            // The clone keeps the source's name. Unity appends "(Clone)" to the name of the
            // instantiated root.
            GameObject clone = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
            clone.transform.SetParent(parent);
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localEulerAngles = source.transform.localEulerAngles;
            clone.transform.localScale = source.transform.localScale;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component component in source.Components.Skip(1))
            {
                map[component] = clone.Attach((Component)Activator.CreateInstance(component.GetType(), true));
            }
            foreach (Transform child in source.transform.Children) Clone(child.gameObject, clone.transform, map);
        }

        // Copies what Unity serializes: public fields and [SerializeField] ones.
        private static void CopyFields(object source, object clone, Dictionary<Object, Object> map)
        {
            for (Type type = source.GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsPublic && !field.IsDefined(typeof(SerializeField))) continue;
                    object value = field.GetValue(source);
                    // Values that are not Objects, such as lists and serializable classes, are
                    // shared with the original here. Unity gives the clone its own copies.
                    field.SetValue(clone, value is Object o && map.TryGetValue(o, out Object inside) ? inside : value);
                }
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        public string name;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
        }

        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Transform transform => (Transform)Components[0];
        public GameObject gameObject => this;

        public void SetActive(bool value)
        {
            activeSelf = value;
            // No OnEnable or OnDisable message is sent here, unlike Unity's SetActive.
            if (value) Wake();
            else Engine.StopInactiveRoutines();
        }

        // Awakes the behaviours of this object and its children that are active and not yet awoken, as Unity does.
        internal void Wake()
        {
            foreach (MonoBehaviour behaviour in Components.OfType<MonoBehaviour>().ToList()) Engine.Wake(behaviour);
            foreach (Transform child in transform.Children.ToList()) child.gameObject.Wake();
        }

        public T GetComponent<T>() where T : Component => Components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Awake is not called here, unlike Unity's AddComponent on an active object. It waits for
        /// the next Engine.Step or Wake.
        /// </summary>
        public T AddComponent<T>() where T : Component => (T)Attach((Component)Activator.CreateInstance(typeof(T), true));

        // Calls the named method on every behaviour of this object, as Unity's messages do.
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour behaviour in Components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo method = Engine.Method(behaviour.GetType(), methodName);
                // A behaviour without the method is skipped silently. Unity's SendMessage, with
                // its default options, logs an error when no behaviour receives the message.
                method?.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            Components.Add(component);
            Engine.All.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Awoken, Started;

        public void StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class WaitForSeconds
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public class WaitForFixedUpdate { }

    // Local values are kept; world position and angles are the parent's plus the local ones.
    public class Transform : Component
    {
        internal readonly List<Transform> Children = new List<Transform>();
        private Vector3 _localEulerAngles;

        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Vector3 localEulerAngles
        {
            get => _localEulerAngles;
            set => _localEulerAngles = new Vector3(Mathf.Repeat(value.x, 360), Mathf.Repeat(value.y, 360), Mathf.Repeat(value.z, 360));
        }

        public Vector3 position
        {
            // The parent's rotation and scale neither turn nor scale the local offset here, as
            // they do in Unity.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 eulerAngles
        {
            get => parent == null ? localEulerAngles : parent.eulerAngles + localEulerAngles;
            set => localEulerAngles = parent == null ? value : value - parent.eulerAngles;
        }

        public Quaternion localRotation
        {
            get => Quaternion.Euler(_localEulerAngles.x, _localEulerAngles.y, _localEulerAngles.z);
            set => localEulerAngles = value.eulerAngles;
        }

        // Keeps the world position and angles, as Unity's SetParent does.
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position, worldAngles = eulerAngles;
            parent?.Children.Remove(this);
            parent = newParent;
            parent?.Children.Add(this);
            position = worldPosition;
            eulerAngles = worldAngles;
        }
    }

    // The frame loop that Unity runs, for the host: Awake, Start, physics, Update, coroutines, LateUpdate, OnRenderObject.
    public static class Engine
    {
        private class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Body;
            public double Until;
            public int Frame;
        }

        internal static readonly List<Component> All = new List<Component>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        private static double clock;
        private static int frame;

        // Unloads what a scene left behind, before the next scene is built.
        public static void Reset()
        {
            All.Clear();
            routines.Clear();
            Time.timeScale = 1;
            Input.Clear();
        }

        public static void Step()
        {
            frame++;
            foreach (MonoBehaviour behaviour in Behaviours()) Wake(behaviour);
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.Awoken && !b.Started && b.isActiveAndEnabled))
            {
                behaviour.Started = true;
                Send(behaviour, "Start");
            }

            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            clock += Time.deltaTime;
            foreach (Rigidbody body in All.OfType<Rigidbody>().Where(b => !b.isKinematic && b.gameObject.activeInHierarchy))
            {
                body.velocity += gravity * Time.deltaTime;
                body.transform.position += body.velocity * Time.deltaTime;
            }

            Run("Update");
            foreach (Routine routine in routines.ToList())
            {
                bool waiting = routine.Frame == frame || clock < routine.Until || (routine.Body.Current is WaitForFixedUpdate && Time.deltaTime == 0);
                if (!waiting && routines.Contains(routine) && !Advance(routine)) routines.Remove(routine);
            }
            Run("LateUpdate");
            Run("OnRenderObject");
            Input.Clear();
        }

        internal static void Wake(MonoBehaviour behaviour)
        {
            if (behaviour.Awoken || !behaviour.gameObject.activeInHierarchy) return;
            behaviour.Awoken = true;
            Send(behaviour, "Awake");
        }

        // Runs the routine up to its first yield at once, as Unity does.
        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { Owner = owner, Body = body };
            if (Advance(routine)) routines.Add(routine);
        }

        internal static void StopInactiveRoutines() => routines.RemoveAll(r => !r.Owner.gameObject.activeInHierarchy);

        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                methods[(type, name)] = method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            return method;
        }

        private static bool Advance(Routine routine)
        {
            if (!routine.Body.MoveNext()) return false;
            routine.Frame = frame;
            routine.Until = clock + ((routine.Body.Current as WaitForSeconds)?.Seconds ?? 0);
            return true;
        }

        private static List<MonoBehaviour> Behaviours() => All.OfType<MonoBehaviour>().ToList();

        private static void Run(string message)
        {
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.Started && b.isActiveAndEnabled)) Send(behaviour, message);
        }

        private static void Send(MonoBehaviour behaviour, string message)
        {
            if (Method(behaviour.GetType(), message) is MethodInfo method && method.GetParameters().Length == 0) method.Invoke(behaviour, null);
        }
    }
}
