// Stand-in for the Unity engine: objects, components, the transform hierarchy and behaviours.
// It holds only what the game's scripts and the host part (example and tests) call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns; a destroyed object reads as false.
    /// </summary>
    public class Object
    {
        public string name;

        internal virtual bool alive { get { return true; } }

        public static implicit operator bool(Object o)
        {
            return o is not null && o.alive;
        }

        /// <summary>
        /// An active copy of the object and its components, awake before it returns.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            // The copy starts active even when the original is inactive, as this game's prefabs
            // are, whereas Unity's copy keeps the original's active state. It also copies no child
            // objects, unlike Unity, which copies the whole hierarchy.
            GameObject copy = original.Clone(position, rotation);
            Host.AwakenTree(copy);
            return copy;
        }

        public static void Destroy(GameObject obj)
        {
            Host.Destroy(obj);
        }

        public static void DontDestroyOnLoad(GameObject target)
        {
            target.transform.root.gameObject.kept = true;
        }

        public static T FindObjectOfType<T>(bool includeInactive = false) where T : Component
        {
            return FindObjectsOfType<T>(includeInactive).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Component
        {
            return Host.objects.Where(o => includeInactive || o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<T>()).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        internal bool kept;
        private bool _activeSelf = true;

        public string tag = "Untagged";

        public Transform transform { get; private set; }

        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get { return !destroyed && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal override bool alive { get { return !destroyed; } }

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Host.objects.Add(this);
        }

        /// <summary>
        /// Adding a Transform kind (RectTransform) replaces the object's transform, as in the engine.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake or OnEnable is sent here, while Unity sends them at once to a script added
            // to an active object.
            T c = new T();
            c.gameObject = this;
            if (c is Transform t)
            {
                if (transform != null)
                {
                    components.Remove(transform);
                }
                transform = t;
            }
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            _activeSelf = value;
            if (value)
            {
                Host.AwakenTree(this);
            }
            else
            {
                Host.EndCoroutines();
            }
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that was never defined gives an empty array here, while Unity throws.
            return Host.objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();
        }

        internal GameObject Clone(Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(name + "(Clone)") { tag = tag };
            copy.transform.localScale = transform.localScale;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (Component c in components.Where(c => c != transform))
            {
                copy.components.Add(c.CloneFor(copy));
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        internal override bool alive { get { return gameObject; } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component CloneFor(GameObject owner)
        {
            // This is a shallow copy, so fields that point at the original's objects still point
            // there, whereas Unity points references inside the copied hierarchy at the copy.
            Component c = (Component)MemberwiseClone();
            c.gameObject = owner;
            return c;
        }
    }

    public class Transform : Component
    {
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
            set
            {
                _parent?.children.Remove(this);
                // The local position is kept, so the world position moves with the new parent;
                // Unity's parent setter keeps the world position instead.
                _parent = value;
                _parent?.children.Add(this);
            }
        }

        public Transform root { get { return _parent == null ? this : _parent.root; } }

        public Vector3 lossyScale
        {
            get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
        }

        /// <summary>
        /// The parent's position plus the local position scaled by the parent's scale.
        /// </summary>
        public Vector3 position
        {
            // The parent's rotation plays no part here, unlike Unity, where a child's position
            // turns with its parent.
            get { return _parent == null ? localPosition : _parent.position + Vector3.Scale(localPosition, _parent.lossyScale); }
            set
            {
                if (_parent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 offset = value - _parent.position;
                Vector3 scale = _parent.lossyScale;
                localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
            }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }
    }

    public class RectTransform : Transform
    {
    }

    public class MonoBehaviour : Component
    {
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();

        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Host.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Host.StopCoroutines(this);
        }

        /// <summary>
        /// Calls the message method of that name, public or private, if the script has one.
        /// </summary>
        internal object Send(string message, params object[] args)
        {
            (Type, string) key = (GetType(), message);
            if (!_messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }
                _messages[key] = method;
            }
            return method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal override Component CloneFor(GameObject owner)
        {
            MonoBehaviour c = (MonoBehaviour)base.CloneFor(owner);
            c.awoken = false;
            c.started = false;
            return c;
        }
    }
}
