// Stand-in for the Unity engine, not the engine: objects, GameObjects, components, the hierarchy and
// the messages (Awake, OnEnable, Start, Update, OnDisable, OnDestroy) the engine sends to them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        private string m_name;
        internal bool m_destroyed;
        public HideFlags hideFlags;

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        // As in the engine, a destroyed object compares equal to null and is false.
        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.m_destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, null)) return !b;
            if (ReferenceEquals(b, null)) return !a;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns only the name, where Unity's ToString also appends the type in parentheses.
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Destroys at once here, while Unity defers Destroy to the end of the current frame, so
        /// code after the call already sees the object as null.
        /// </summary>
        public static void Destroy(Object obj)
        {
            DestroyImmediate(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject) ((GameObject)obj).DestroyHierarchy();
            else if (obj is Component) ((Component)obj).DestroyComponent();
            obj.m_destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component ? ((Component)target).gameObject : (GameObject)target;
            go.transform.root.gameObject.m_scene = SceneManager.DontDestroyOnLoadScene;
        }

        /// <summary>
        /// Only a GameObject can be copied here: a component original fails the cast, where Unity
        /// copies its GameObject and returns the copied component. The copy also keeps the source's
        /// name, without Unity's "(Clone)" suffix.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var source = (GameObject)(Object)original;
            var map = new Dictionary<object, object>();
            GameObject copy = source.CopyHierarchy(null, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopySerializedFields(pair.Key, pair.Value, typeof(Component), map);
            }
            copy.m_scene = SceneManager.GetActiveScene();
            if (copy.activeInHierarchy) copy.Propagate(true);
            return (T)(Object)copy;
        }

        // Copies the fields the engine would serialize; references into the copied hierarchy are
        // pointed at the copies, lists and serializable classes are copied, the rest is shared.
        private static void CopySerializedFields(object source, object target, Type stopAt, Dictionary<object, object> map)
        {
            for (Type type = source.GetType(); type != stopAt && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic && !field.IsNotSerialized) || field.IsDefined(typeof(SerializeField), false))
                        field.SetValue(target, CopyValue(field.GetValue(source), map));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            object mapped;
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
            if (value is Array)
            {
                var array = (Array)((Array)value).Clone();
                for (int i = 0; i < array.Length; i++) array.SetValue(CopyValue(array.GetValue(i), map), i);
                return array;
            }
            if (value is IList && value.GetType().IsGenericType)
            {
                var list = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in (IList)value) list.Add(CopyValue(item, map));
                return list;
            }
            if ((value.GetType().Attributes & TypeAttributes.Serializable) != 0 && value.GetType().GetConstructor(Type.EmptyTypes) != null)
            {
                object copy = Activator.CreateInstance(value.GetType());
                CopySerializedFields(value, copy, typeof(object), map);
                return copy;
            }
            return value;
        }
    }

    public sealed class GameObject : Object
    {
        private static readonly List<GameObject> s_all = new List<GameObject>();
        internal readonly List<Component> m_components = new List<Component>();
        internal Scene m_scene;
        private bool m_active = true;
        public int layer;

        public GameObject(string name) : this(name, SceneManager.GetActiveScene())
        {
        }

        internal GameObject(string name, Scene scene)
        {
            this.name = name;
            m_scene = scene;
            Attach(new Transform());
            s_all.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)m_components[0]; }
        }

        public Scene scene
        {
            get { return transform.root.gameObject.m_scene; }
        }

        public bool activeSelf
        {
            get { return m_active; }
        }

        public bool activeInHierarchy
        {
            get { return m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        // Only objects in a loaded scene get messages; prefab assets are in none.
        internal bool IsLive
        {
            get { return !m_destroyed && scene != null && scene.isLoaded; }
        }

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            m_active = value;
            if (wasActive != activeInHierarchy) Propagate(!wasActive);
        }

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T));
            Attach(component);
            if (IsLive && activeInHierarchy) component.Activate();
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var component in m_components)
            {
                if (component is T) return (T)(object)component;
            }
            return default(T);
        }

        /// <summary>
        /// Inactive objects are included here, while Unity's overload without arguments skips
        /// components on inactive GameObjects.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            foreach (var go in Hierarchy())
            {
                foreach (var component in go.m_components)
                {
                    if (component is T) found.Add((T)(object)component);
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// A message no component handles is ignored silently here, where Unity by default logs an
        /// error for a message without a receiver.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (var component in m_components.ToArray()) component.Send(methodName);
        }

        private void Attach(Component component)
        {
            component.m_gameObject = this;
            m_components.Add(component);
        }

        internal List<GameObject> Hierarchy()
        {
            var all = new List<GameObject> { this };
            foreach (var child in transform.m_children) all.AddRange(child.gameObject.Hierarchy());
            return all;
        }

        internal void Propagate(bool activate)
        {
            if (!IsLive || (activate && !activeSelf)) return;
            foreach (var component in m_components.ToArray())
            {
                if (activate && !activeInHierarchy) return;
                if (activate) component.Activate();
                else component.Deactivate();
            }
            foreach (var child in transform.m_children.ToArray()) child.gameObject.Propagate(activate);
        }

        internal void DestroyHierarchy()
        {
            foreach (var child in transform.m_children.ToArray()) DestroyImmediate(child.gameObject);
            foreach (var component in m_components.ToArray())
            {
                if (!(component is Transform)) DestroyImmediate(component);
            }
            if (transform.parent != null) transform.parent.m_children.Remove(transform);
            s_all.Remove(this);
        }

        internal GameObject CopyHierarchy(Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(name, null) { layer = layer, hideFlags = hideFlags, m_active = m_active };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.rotation = transform.rotation;
            copy.transform.m_parent = parent;
            if (parent != null) parent.m_children.Add(copy.transform);
            foreach (var component in m_components)
            {
                if (component is Transform) continue;
                var componentCopy = (Component)Activator.CreateInstance(component.GetType());
                copy.Attach(componentCopy);
                map[component] = componentCopy;
            }
            foreach (var child in transform.m_children) child.gameObject.CopyHierarchy(copy.transform, map);
            return copy;
        }

        internal static void DestroyScene(Scene scene)
        {
            foreach (var go in s_all.ToArray())
            {
                if (go.transform.parent == null && go.m_scene == scene) DestroyImmediate(go);
            }
        }

        // One frame of the player loop: Start once for components not yet started, then Update.
        internal static void RunFrame()
        {
            foreach (string message in new[] { "Start", "Update" })
            {
                foreach (var go in s_all.ToArray())
                {
                    if (!go.IsLive || !go.activeInHierarchy) continue;
                    foreach (var component in go.m_components.ToArray())
                    {
                        var behaviour = component as Behaviour;
                        if (behaviour == null || !behaviour.enabled || !component.m_awake || component.m_destroyed) continue;
                        if (message == "Update" || !component.m_started)
                        {
                            component.m_started = true;
                            component.Send(message);
                        }
                    }
                }
            }
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_awake;
        internal bool m_enableSent;
        internal bool m_started;

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject.transform; }
        }

        public override string name
        {
            get { return m_gameObject.name; }
            set { m_gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        internal void Activate()
        {
            if (m_destroyed) return;
            if (!m_awake)
            {
                m_awake = true;
                Send("Awake");
            }
            var behaviour = this as Behaviour;
            if (behaviour != null && behaviour.enabled && !m_enableSent && gameObject.activeInHierarchy && !m_destroyed)
            {
                m_enableSent = true;
                Send("OnEnable");
            }
        }

        internal void Deactivate()
        {
            if (!m_enableSent) return;
            m_enableSent = false;
            Send("OnDisable");
        }

        internal void DestroyComponent()
        {
            Deactivate();
            if (m_awake) Send("OnDestroy");
            m_gameObject.m_components.Remove(this);
        }

        // Messages go to a method of that name, public or private, on the most derived type.
        internal void Send(string message)
        {
            for (Type type = GetType(); type != typeof(Component); type = type.BaseType)
            {
                var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method == null) continue;
                try
                {
                    method.Invoke(this, null);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
                return;
            }
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                m_enabled = value;
                if (!m_awake || !gameObject.IsLive || !gameObject.activeInHierarchy) return;
                if (value) Activate();
                else Deactivate();
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        public Vector3 localPosition;
        /// <summary>
        /// rotation is a plain stored value that does not follow the parent, unlike Unity's world
        /// rotation.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;

        /// <summary>
        /// World position is only the sum of local positions up the chain; unlike Unity, parent
        /// rotation and scale are not applied.
        /// </summary>
        public Vector3 position
        {
            get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
            set { localPosition = m_parent == null ? value : value - m_parent.position; }
        }

        public Transform root
        {
            get { return m_parent == null ? this : m_parent.root; }
        }

        // Keeps the world position, as the engine does; a child taken out keeps its scene.
        public Transform parent
        {
            get { return m_parent; }
            set
            {
                Vector3 worldPosition = position;
                Scene oldScene = gameObject.scene;
                bool wasActive = gameObject.activeInHierarchy;
                if (m_parent != null) m_parent.m_children.Remove(this);
                m_parent = value;
                if (value != null) value.m_children.Add(this);
                else gameObject.m_scene = oldScene;
                position = worldPosition;
                if (wasActive != gameObject.activeInHierarchy) gameObject.Propagate(!wasActive);
            }
        }
    }
}
