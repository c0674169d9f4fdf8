// Stand-in for the Unity engine's object model and frame loop: scene objects and their components,
// the MonoBehaviour messages, coroutines and InvokeRepeating. The host builds a scene with Load and
// runs it one frame at a time with Step.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static T Instantiate<T>(T original) where T : Object
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = Engine.Copy(original as GameObject ?? ((Component)(Object)original).gameObject, copies);
            foreach (Object component in copies.Values)
            {
                Engine.Remap(component, copies);
            }
            Engine.Awaken(copy);
            return (T)copies[original];
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Instantiate(original);
            Transform transform = copy is GameObject ? ((GameObject)copy).transform : ((Component)copy).transform;
            transform.position = position;
            transform.rotation = rotation;
            return copy;
        }

        public static void Destroy(Object obj)
        {
            // Only a whole object is removed, and at once. Unity's Destroy can also remove a
            // single component, and it delays destruction until after the current Update loop.
            // Here a component passed in is ignored.
            if (obj is GameObject)
            {
                Engine.Remove((GameObject)obj);
            }
        }

        internal Object Copy()
        {
            return (Object)MemberwiseClone();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene = true;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, where Unity gives a non-UI object a plain
            // Transform.
            Attach(new RectTransform());
            Engine.scene.Add(this);
        }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public Transform transform { get; internal set; }

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            // No OnEnable or OnDisable message is sent here, unlike Unity. Switching an object on
            // only wakes scripts that have not yet awoken.
            if (!wasActive)
            {
                Engine.Awaken(this);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = Attach(new T());
            Engine.Awaken(this);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public static GameObject Find(string name)
        {
            // The name is matched whole, so a path with slashes finds nothing here. Unity's Find
            // follows such a path through the hierarchy.
            return Engine.scene.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that no object uses gives an empty array in this stub, where Unity throws for
            // a tag not defined in its tag manager.
            return Engine.scene.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
        }

        internal T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            if (component is Transform)
            {
                transform = (Transform)(Component)component;
            }
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            // Inactive children are searched too, where Unity by default returns only components
            // found on active objects.
            T found = GetComponent<T>();
            for (int i = 0; found == null && i < transform.childCount; i++)
            {
                found = transform.GetChild(i).GetComponentInChildren<T>();
            }
            return found;
        }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        /// <summary>
        /// Position is a plain field in this stub, so moving a parent leaves its children where
        /// they are, unlike Unity, where children follow their parent.
        /// </summary>
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;

        public Transform parent { get; private set; }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            parent = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMin;
        public Vector2 offsetMax;
        public Rect rect;
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            Engine.Advance(coroutine);
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.repeats.Add(new Engine.Repeat { owner = this, method = methodName, next = Engine.time + time, rate = repeatRate });
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal double until;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// The host's side of the engine: loading a scene, stepping frames, clearing the scene, and what
    /// the device did (URLs opened, vibration, sounds, quitting).
    /// </summary>
    public static class Engine
    {
        public const double deltaTime = 0.02;
        public static readonly List<string> log = new List<string>();
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Repeat> repeats = new List<Repeat>();
        static readonly List<MonoBehaviour> starting = new List<MonoBehaviour>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static int frameCount;
        static bool loading;

        public static double time { get { return frameCount * deltaTime; } }

        public static IReadOnlyList<GameObject> objects { get { return scene; } }

        /// <summary>True while a coroutine waits or an active component has yet to start.</summary>
        public static bool busy
        {
            get { return coroutines.Count > 0 || starting.Any(b => b.gameObject.activeInHierarchy); }
        }

        /// <summary>Runs build to create the scene's objects, then wakes the active ones.</summary>
        public static void Load(Action build)
        {
            loading = true;
            try
            {
                build();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject root in scene.Where(o => o.transform.parent == null).ToList())
            {
                Awaken(root);
            }
        }

        /// <summary>Takes an object and its children out of the scene, to be cloned later.</summary>
        public static GameObject Prefab(GameObject prefab)
        {
            prefab.inScene = false;
            scene.Remove(prefab);
            foreach (Transform child in prefab.transform.children)
            {
                Prefab(child.gameObject);
            }
            return prefab;
        }

        public static void Clear()
        {
            foreach (GameObject obj in scene.ToList())
            {
                Remove(obj);
            }
            coroutines.Clear();
            repeats.Clear();
            starting.Clear();
            posted.Clear();
            log.Clear();
        }

        /// <summary>Queues work from any thread for the end of the next frame.</summary>
        internal static void Post(Action action)
        {
            posted.Enqueue(action);
        }

        /// <summary>Sends a message to the started scripts of one object, or of every active one.</summary>
        public static void Broadcast(GameObject obj, string message, object argument)
        {
            foreach (MonoBehaviour behaviour in Behaviours(obj == null ? scene.ToList() : new List<GameObject> { obj }))
            {
                Send(behaviour, message, argument);
            }
        }

        /// <summary>One frame of 0.02 s game time; requests in flight finish before it runs.</summary>
        public static void Step()
        {
            WWW.Wait();
            int events = posted.Count;
            frameCount++;
            foreach (MonoBehaviour behaviour in starting.Where(b => b.gameObject.activeInHierarchy).ToList())
            {
                starting.Remove(behaviour);
                Send(behaviour, "Start");
            }
            // FixedUpdate and the physics step run exactly once per frame here, where Unity runs
            // them on their own fixed timestep, zero or more times per frame.
            SendAll("FixedUpdate");
            Rigidbody2D.Simulate();
            SendAll("Update");
            foreach (Repeat repeat in repeats.ToList())
            {
                if (!repeat.owner.gameObject.inScene)
                {
                    repeats.Remove(repeat);
                }
                else if (repeat.owner.gameObject.activeInHierarchy && time >= repeat.next - deltaTime / 2)
                {
                    repeat.next += repeat.rate;
                    Send(repeat.owner, repeat.method);
                }
            }
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (!coroutine.owner.gameObject.inScene || !coroutine.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(coroutine);
                }
                else if (Ready(coroutine))
                {
                    Advance(coroutine);
                }
            }
            SendAll("LateUpdate");
            for (int i = 0; i < events && posted.TryDequeue(out Action action); i++)
            {
                Try(action);
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours(List<GameObject> objs)
        {
            return objs.Where(o => o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<MonoBehaviour>().ToList())
                .Where(b => b.awoken && !starting.Contains(b));
        }

        static void SendAll(string message)
        {
            foreach (MonoBehaviour behaviour in Behaviours(scene.ToList()).ToList())
            {
                if (behaviour.gameObject.activeInHierarchy)
                {
                    Send(behaviour, message);
                }
            }
        }

        internal static void Send(MonoBehaviour behaviour, string message, params object[] arguments)
        {
            MethodInfo method = Method(behaviour.GetType(), message);
            if (method != null)
            {
                Try(() => method.Invoke(behaviour, arguments));
            }
        }

        internal static MethodInfo Method(Type type, string name)
        {
            string key = type.FullName + "." + name;
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[key] = method;
            }
            return method;
        }

        static void Try(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.Log(e is TargetInvocationException ? e.InnerException : e);
            }
        }

        internal static void Awaken(GameObject obj)
        {
            if (loading || !obj.inScene || !obj.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in obj.components.OfType<MonoBehaviour>().ToList())
            {
                if (!behaviour.awoken)
                {
                    behaviour.awoken = true;
                    starting.Add(behaviour);
                    Send(behaviour, "Awake");
                }
            }
            foreach (Transform child in obj.transform.children.ToList())
            {
                Awaken(child.gameObject);
            }
        }

        internal static void Remove(GameObject obj)
        {
            if (obj == null || !obj.inScene)
            {
                return;
            }
            obj.inScene = false;
            scene.Remove(obj);
            foreach (Transform child in obj.transform.children.ToList())
            {
                Remove(child.gameObject);
            }
            obj.transform.SetParent(null);
            foreach (MonoBehaviour behaviour in obj.components.OfType<MonoBehaviour>().Where(b => b.awoken))
            {
                Send(behaviour, "OnDestroy");
            }
        }

        internal static GameObject Copy(GameObject source, Dictionary<Object, Object> copies)
        {
            // The copy keeps the source's name, where Unity appends (Clone) to the name of an
            // instantiated object.
            GameObject copy = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
            copy.components.Clear();
            copies[source] = copy;
            foreach (Component component in source.components)
            {
                // MemberwiseClone leaves list and array fields shared between original and copy,
                // where Unity's Instantiate gives the copy its own serialized collections.
                Component clone = (Component)component.Copy();
                if (clone is Transform)
                {
                    ((Transform)clone).children = new List<Transform>();
                }
                if (clone is MonoBehaviour)
                {
                    ((MonoBehaviour)clone).awoken = false;
                }
                copies[component] = copy.Attach(clone);
            }
            copy.transform.SetParent(null);
            foreach (Transform child in source.transform.children)
            {
                Copy(child.gameObject, copies).transform.SetParent(copy.transform);
            }
            return copy;
        }

        /// <summary>Points a copied component's references into the copied hierarchy at the copies.</summary>
        internal static void Remap(Object copy, Dictionary<Object, Object> copies)
        {
            for (Type type = copy.GetType(); type != typeof(Component) && copy is Component; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.GetValue(copy) is Object value && copies.TryGetValue(value, out Object mapped))
                    {
                        field.SetValue(copy, mapped);
                    }
                }
            }
        }

        internal static void Advance(Coroutine coroutine)
        {
            bool more = false;
            Try(() => more = coroutine.routine.MoveNext());
            if (!more)
            {
                coroutines.Remove(coroutine);
                return;
            }
            coroutine.frame = frameCount;
            WaitForSeconds wait = coroutine.routine.Current as WaitForSeconds;
            coroutine.until = wait == null ? 0 : time + wait.seconds;
        }

        static bool Ready(Coroutine coroutine)
        {
            object current = coroutine.routine.Current;
            if (current is WWW)
            {
                return ((WWW)current).isDone;
            }
            if (current is WaitForSeconds)
            {
                return time >= coroutine.until - deltaTime / 2;
            }
            return frameCount > coroutine.frame;
        }

        internal sealed class Repeat
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double next;
            internal float rate;
        }
    }
}
