// Stands in for the Unity engine, which cannot run here: its objects, components and hierarchy.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original) => original.Copy(null, original.transform.position);

        public static GameObject Instantiate(GameObject original, Transform parent) => original.Copy(parent, null);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => original.Copy(null, position);

        // Takes effect at the end of the frame.
        public static void Destroy(GameObject obj) => PlayerLoop.destroyed.Add(obj);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<RectTransform>();
            PlayerLoop.objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        // Every object has a RectTransform here, UI or not.
        public Transform transform => (Transform)components[0];

        public void SetActive(bool value)
        {
            activeSelf = value;
            PlayerLoop.Awaken(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            PlayerLoop.Awaken(this);
            return component;
        }

        /// <summary>
        /// Matches the whole name only; Unity also reads a name containing slashes as a path
        /// through the hierarchy, which this stub does not.
        /// </summary>
        public static GameObject Find(string name) => PlayerLoop.objects.Find(g => g.name == name && g.activeInHierarchy);

        /// <summary>
        /// A tag that no object uses gives null here, whereas Unity throws when the tag is not
        /// defined in the project.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => PlayerLoop.objects.Find(g => g.tag == tag && g.activeInHierarchy);

        internal GameObject Copy(Transform parent, Vector3? position)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(map);
            copy.name = name + "(Clone)";
            copy.transform.Attach(parent);
            if (position.HasValue) copy.transform.position = position.Value;
            foreach (var component in map.Values.OfType<Component>()) component.Remap(map);
            PlayerLoop.Awaken(copy);
            return copy;
        }

        GameObject CopyTree(Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            map[this] = copy;
            copy.components.Clear();
            foreach (var component in components) copy.components.Add((Component)(map[component] = component.Copy(copy)));
            foreach (Transform child in transform) child.gameObject.CopyTree(map).transform.Attach(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal virtual Component Copy(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }

        // Points a copy's references into the original at the copy's own parts, as Unity's Instantiate does.
        internal void Remap(Dictionary<Object, Object> map)
        {
            for (var type = GetType(); type != typeof(Object); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (field.GetValue(this) is Object target && map.TryGetValue(target, out var copy))
                        field.SetValue(this, copy);
        }

        // What the screen shows of this component, if anything.
        internal virtual string Show() => null;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => PlayerLoop.StartRoutine(this, routine);

        // Unity calls a script's messages by name, private or not.
        internal void Send(string message) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);

        internal override Component Copy(GameObject owner)
        {
            var copy = (MonoBehaviour)base.Copy(owner);
            copy.awoken = copy.started = false;
            return copy;
        }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        List<Transform> children = new();
        public Vector3 localPosition;
        public Vector3 localScale = new(1, 1, 1);

        // Keeps the world position, as Unity does.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                var world = position;
                Attach(value);
                position = world;
            }
        }

        public Vector3 position
        {
            // Adds up local positions only, so a parent's scale and rotation do not move its
            // children here as they would in Unity.
            get => localPosition + (parentTransform?.position ?? default);
            set => localPosition = value - (parentTransform?.position ?? default);
        }

        internal void Attach(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        internal override Component Copy(GameObject owner)
        {
            var copy = (Transform)base.Copy(owner);
            copy.parentTransform = null;
            copy.children = new();
            return copy;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin, anchorMax, pivot, sizeDelta;
    }
}
