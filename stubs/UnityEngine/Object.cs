// Stand-in for Unity's object model: Object, GameObject, Component, Transform, Behaviour, MonoBehaviour,
// ScriptableObject and the coroutine types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Num = System.Numerics;

namespace UnityEngine
{
    public class Object
    {
        private string _name = "";
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }

        public static implicit operator bool(Object obj) => !(obj is null) && !obj.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => $"{name} ({GetType().FullName})";

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Engine.Clone(original, position, rotation);

        public static void Destroy(Object obj, float t = 0f) => Engine.Destroys.Add((obj, Time.time + t));

        public static void DontDestroyOnLoad(Object target)
        {
            var transform = (target as GameObject)?.transform ?? (target as Component)?.transform;
            while (transform.parent != null) transform = transform.parent;
            transform.gameObject.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.Live().SelectMany(go => go.components.OfType<T>()).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool dontDestroy;
        internal bool active = true;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.Objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            if (activeInHierarchy && !Engine.Building) Engine.AwakeTree(this);
        }

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy && !Engine.Building) Engine.Awake(behaviour);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// This search and GetComponentInParent below ignore whether objects are active, whereas
        /// Unity by default skips inactive GameObjects.
        /// </summary>
        public T GetComponentInChildren<T>() =>
            GetComponent<T>() is T found && found != null ? found
                : transform.children.Select(child => child.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        public T GetComponentInParent<T>() =>
            GetComponent<T>() is T found && found != null ? found
                : transform.parent == null ? default : transform.parent.gameObject.GetComponentInParent<T>();

        public static GameObject Find(string name) => Engine.Live().FirstOrDefault(go => go.name == name);

        public static GameObject FindGameObjectWithTag(string tag) => Engine.Live().FirstOrDefault(go => go.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var stack = new Stack<IEnumerator>();
            stack.Push(routine);
            if (Engine.Step(stack)) Engine.Coroutines.Add((this, stack));
            return new Coroutine();
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// This only constructs the object; Unity also calls Awake and OnEnable on a new
        /// ScriptableObject.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public sealed class Coroutine
    {
    }

    // Unity polls keepWaiting every frame; a coroutine runs it as a nested IEnumerator.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class Transform : Component
    {
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => _parent; set => SetParent(value); }

        Num.Matrix4x4 LocalMatrix =>
            Num.Matrix4x4.CreateScale(localScale.ToNumerics()) * Num.Matrix4x4.CreateFromQuaternion(localRotation.ToNumerics())
            * Num.Matrix4x4.CreateTranslation(localPosition.ToNumerics());

        Num.Matrix4x4 WorldMatrix => _parent == null ? LocalMatrix : LocalMatrix * _parent.WorldMatrix;

        public Vector3 position
        {
            get => Vector3.From(WorldMatrix.Translation);
            set
            {
                Num.Matrix4x4.Invert(_parent == null ? Num.Matrix4x4.Identity : _parent.WorldMatrix, out var inverse);
                localPosition = Vector3.From(Num.Vector3.Transform(value.ToNumerics(), inverse));
            }
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.From(Num.Quaternion.Inverse(_parent.rotation.ToNumerics())) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 right => rotation * Vector3.right;

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            var oldPosition = position;
            var oldRotation = rotation;
            _parent?.children.Remove(this);
            _parent = parent;
            parent?.children.Add(this);
            // Only position and rotation are kept; localScale is left unchanged, whereas Unity
            // also adjusts it to keep the world scale.
            if (worldPositionStays)
            {
                position = oldPosition;
                rotation = oldRotation;
            }
        }

        /// <summary>
        /// This looks only at direct children by exact name, unlike Unity, which also accepts a
        /// slash-separated path into deeper descendants.
        /// </summary>
        public Transform Find(string name) => children.FirstOrDefault(child => child.name == name);

        public Vector3 TransformPoint(Vector3 point) => Vector3.From(Num.Vector3.Transform(point.ToNumerics(), WorldMatrix));

        public void Rotate(float xAngle, float yAngle, float zAngle) =>
            localRotation = localRotation * Quaternion.Euler(new Vector3(xAngle, yAngle, zAngle));
    }
}
