// Stand-in for the Unity engine (not Unity's code): objects, components, transforms and behaviours,
// only as far as the game's scripts, the example and the tests use them. The player loop and the
// lifecycle messages are in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Object overloads == so that a destroyed object equals null. Here a destroyed object
    /// stays non-null, and its destruction shows only in its GameObject's internal destroyed flag.
    /// </summary>
    public class Object
    {
        string _name = "";
        public virtual string name { get => _name; set => _name = value; }

        /// <summary>Clones the object with its children and components; references into the
        /// original's own parts point at the clone's. An active clone is woken at once.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject or a Component can be cloned here; Unity can also instantiate
            // other objects, such as a Material, which here throws an InvalidCastException.
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var clone = Host.Clone(source, map);
            clone.name = source.name + "(Clone)";
            if (clone.activeSelf) Host.Propagate(clone, true);
            return (T)map[original];
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) => Host.destroyQueue.Add(obj as GameObject ?? ((Component)obj).gameObject);

        public static void DontDestroyOnLoad(Object target) =>
            (target as GameObject ?? ((Component)target).gameObject).transform.root.gameObject.keep = true;

        public static Object[] FindObjectsOfType(Type type) =>
            Host.All().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray<Object>();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, destroyed, keep;
        public string tag = "Untagged";
        public int layer;

        public Transform transform { get; }

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            Attach(transform);
            Host.roots.Add(this);
            if (Host.loading) Host.loaded.Add(this);
            foreach (var type in types.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(type);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Host.Propagate(this, !was);
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
            Host.Register(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            Attach(c);
            if (c is MonoBehaviour b && activeInHierarchy) Host.Activated(b);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>Sees active objects only.</summary>
        public static GameObject FindWithTag(string tag) => Host.All().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        /// <summary>
        /// Unity throws for a tag that isn't defined; here such a tag simply yields an empty array.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Host.All().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public string tag { get => owner.tag; set => owner.tag = value; }
        public override string name { get => owner.name; set => owner.name = value; }
        public T GetComponent<T>() => owner.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour b && owner.activeInHierarchy && !Host.loading)
                {
                    if (!value) Host.Send(b, "OnDisable");
                    else if (!b.awoken) Host.Activated(b);
                    else Host.Enabled(b);
                }
            }
        }

        public bool isActiveAndEnabled => isEnabled && owner.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(string methodName)
        {
            var method = Host.Method(GetType(), methodName);
            if (method == null)
            {
                Debug.Log("Coroutine '" + methodName + "' couldn't be started: " + GetType().Name + " has no such method");
                return null;
            }
            return Host.StartRoutine(this, methodName, (IEnumerator)method.Invoke(this, null));
        }

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartRoutine(this, null, routine);

        public void StopCoroutine(string methodName) => Host.StopRoutines(this, methodName);

        public void StopAllCoroutines() => Host.StopRoutines(this, null);
    }

    /// <summary>World position is the parent's position plus the local one (translation only);
    /// world rotation is the parent's rotation times the local one.</summary>
    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent => _parent;
        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            var pos = position;
            var rot = rotation;
            if (_parent != null) _parent.children.Remove(this); else Host.roots.Remove(gameObject);
            _parent = parent;
            if (parent != null) parent.children.Add(this); else Host.roots.Add(gameObject);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            if (was != gameObject.activeInHierarchy) Host.Propagate(gameObject, !was);
        }

        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);

        /// <summary>Moves along the transform's own axes.</summary>
        public void Translate(Vector3 translation) => position += rotation * translation;
    }

    public class RectTransform : Transform { }
}
