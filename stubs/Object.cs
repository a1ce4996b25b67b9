// Stand-in of the engine, not the engine: objects, components, scripts and the transform
// hierarchy, written from what the scripts in src/ call. Host.cs runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable CS0660, CS0661
namespace UnityEngine
{
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored, so adding a script adds none of its required components, unlike
        /// Unity, which adds them with the script.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    public class Object
    {
        private string objectName;
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        static bool Alive(Object o) => o is not null && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original) where T : Object => Copy(original, null, default);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Copy(original, position, rotation);

        public static void Destroy(Object o) => Host.doomed.Add(o);

        /// <summary>
        /// Only components are searched, so FindObjectsOfType&lt;GameObject&gt; gives an empty
        /// array here, while Unity returns the active game objects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object => Host.Live<T>().ToArray();

        /// <summary>
        /// Copies the original's object with its children and components; fields that the
        /// engine would save (public or SerializeField) are copied, and those that point into the
        /// original are pointed at the copy. The copy is placed, then wakes.
        /// </summary>
        static T Copy<T>(T original, Vector3? position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (var (from, to) in map)
            {
                for (var type = from.GetType(); from is Component && type != typeof(Component); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!field.IsPublic && !field.IsDefined(typeof(SerializeField)))
                            continue;
                        var value = field.GetValue(from);
                        // Among collections only arrays are copied; a List<T> field keeps the
                        // copy's own default, while Unity copies serialized List<T> fields as
                        // well.
                        if (value is Array array)
                        {
                            array = (Array)array.Clone();
                            for (var i = 0; i < array.Length; i++)
                                if (array.GetValue(i) is Object item && map.TryGetValue(item, out var itemCopy))
                                    array.SetValue(itemCopy, i);
                            value = array;
                        }
                        else if (value is Object reference && map.TryGetValue(reference, out var referenceCopy))
                            value = referenceCopy;
                        else if (value is IEnumerable && value is not string)
                            continue;
                        field.SetValue(to, value);
                    }
                }
            }
            if (position is Vector3 place)
                (root.transform.position, root.transform.rotation) = (place, rotation);
            Host.Wake(root);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { layer = source.layer, activeSelf = source.activeSelf };
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.components.Where(c => c is not Transform))
                map[component] = copy.Attach(component.GetType());
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;
        public int layer;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Host.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        internal bool live => !destroyed && activeInHierarchy && !Root().isPrefab;

        GameObject Root() => transform.parent is null ? this : transform.parent.gameObject.Root();

        public void SetActive(bool value)
        {
            activeSelf = value;
            // Only Awake is sent here; Unity also calls OnEnable on activation and OnDisable on
            // deactivation, and neither happens in this stub.
            Host.Wake(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Attach(typeof(T));
            Host.Wake(this);
            return component;
        }

        internal Component Attach(System.Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>() =>
            Tree(transform).Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();

        static IEnumerable<Transform> Tree(Transform t) => t.children.SelectMany(Tree).Prepend(t);

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t is not null; t = t.parent)
                if (t.GetComponent<T>() is T found)
                    return found;
            return default;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Changing this field sends no message, while Unity calls OnEnable or OnDisable on the
        /// script.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal bool live => !destroyed && gameObject.live;

        public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Time.time + time));

        public void StartCoroutine(IEnumerator routine)
        {
            // Yielded values are ignored, and the routine steps once per frame after this first
            // step. Unity instead resumes a routine according to what it yields, such as
            // WaitForSeconds, and StartCoroutine there returns a Coroutine.
            if (routine.MoveNext())
                Host.routines.Add((this, routine));
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            get => parent is null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent is null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent is null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent is null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 lossyScale => parent is null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Matrix4x4 localToWorldMatrix => Matrix4x4.TRS(position, rotation, lossyScale);

        internal Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position), scale = lossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            var (oldPosition, oldRotation) = (position, rotation);
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
                (position, rotation) = (oldPosition, oldRotation);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation *= Quaternion.Euler(xAngle, yAngle, zAngle);

        public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);
    }
}
