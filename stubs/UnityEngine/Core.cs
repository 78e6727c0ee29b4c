// Stand-in for the engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// ScriptableObject, Transform, coroutines and the serialization attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// A destroyed object compares equal to null, as in the engine.
        /// </summary>
        public static bool operator ==(Object a, Object b) =>
            a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static GameObject Instantiate(GameObject original, Transform parent = null) =>
            Engine.Wake(Engine.Copy(original, parent));

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Engine.Copy(original, null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return Engine.Wake(copy);
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj) => Engine.doomed.Add(obj);

        public static T FindFirstObjectByType<T>() where T : Object => Engine.Find<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new();
        internal bool inScene = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = Attach(new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Activating wakes what was never woken and calls OnEnable; deactivating stops coroutines below.
        /// </summary>
        public void SetActive(bool value)
        {
            if (value == activeSelf)
            {
                return;
            }
            activeSelf = value;
            if (value)
            {
                Engine.Wake(this);
            }
            else
            {
                Engine.coroutines.RemoveAll(c => !c.owner.gameObject.activeInHierarchy);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = Attach(new T());
            if (component is Behaviour behaviour)
            {
                Engine.Wake(behaviour);
            }
            return component;
        }

        /// <summary>
        /// Null serialized lists and arrays come out empty, as the engine's serializer leaves them.
        /// </summary>
        internal T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            foreach (var field in Engine.Serialized(component.GetType()))
            {
                if (field.GetValue(component) == null && typeof(IList).IsAssignableFrom(field.FieldType))
                {
                    field.SetValue(component, field.FieldType.IsArray
                        ? Array.CreateInstance(field.FieldType.GetElementType(), 0)
                        : Activator.CreateInstance(field.FieldType));
                }
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public bool CompareTag(string tag) => this.tag == tag;
        /// <summary>
        /// An undefined tag gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Engine.objects.Find(g => g.tag == tag && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool isEnabled = true;
        internal bool awake, started;

        public bool enabled
        {
            get => isEnabled;
            // Disabling calls no OnDisable in this stub, unlike Unity.
            set
            {
                bool enabling = value && !isEnabled;
                isEnabled = value;
                if (enabling && awake && gameObject.activeInHierarchy)
                {
                    Engine.Call(this, "OnEnable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Runs the routine at once up to its first yield; the frame loop resumes it.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new() { owner = this, routine = routine, frame = Engine.frame };
            if (Engine.Resume(coroutine))
            {
                Engine.coroutines.Add(coroutine);
            }
            return coroutine;
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// No Awake or OnEnable is called here, unlike Unity's CreateInstance.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float wait;
        internal int frame;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Position and rotation relative to the parent; a child follows its parent and turns with it.
    /// </summary>
    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        /// <summary>
        /// Keeps the local values, as SetParent(parent, false) does.
        /// </summary>
        public Transform parent
        {
            get => parentTransform;
            // Unity's parent setter keeps the world position instead; here the child keeps its
            // local values and moves with the new parent.
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;

        public void Rotate(float xAngle, float yAngle, float zAngle) =>
            localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
        public int order;
    }
}
