// Stand-in of Unity's object model: Object with the destroyed-object rule, GameObject, components,
// MonoBehaviour messages and coroutines, and Transform/RectTransform (position, z rotation, scale).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        static bool Dead(Object o) => o is null || o.destroyed;
        public static implicit operator bool(Object o) => !Dead(o);
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : o is null && Dead(this);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object o, float t = 0) { if (!Dead(o)) PlayerLoop.destroyQueue.Add((o, Time.time + t)); }
        public static void DestroyImmediate(Object o) { if (!Dead(o)) o.DestroyNow(); }
        internal virtual void DestroyNow() { }

        /// <summary>Makes a new instance of a prefab that Resources.Load returned.</summary>
        public static T Instantiate<T>(T original) where T : Object => (T)(Object)Prefab.Build(((GameObject)(Object)original).prefab);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Prefab.Node prefab;
        bool active = true;
        public Transform transform { get; }

        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            // Every object gets a RectTransform here, where Unity gives a plain Transform to an
            // object made with new GameObject.
            transform = new RectTransform();
            Attach(transform);
            if (inScene) PlayerLoop.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only Awake runs on activation here; Unity also sends OnEnable, and OnDisable on
        /// deactivation.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            if (value && activeInHierarchy) Messages.AwakeTree(this);
        }

        void Attach(Component c) { c.gameObject = this; components.Add(c); }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        internal Component AddComponent(Type type, bool awake = true)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (awake && activeInHierarchy) Messages.Awake(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));

        /// <summary>
        /// An object with no such method is passed over silently here, where Unity's SendMessage by
        /// default reports a missing receiver as an error.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var c in components.OfType<MonoBehaviour>().ToArray())
                Messages.Call(c, methodName, value);
        }

        internal override void DestroyNow()
        {
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
            foreach (var c in components.ToArray()) c.DestroyNow();
            destroyed = true;
            transform.SetParent(null, false);
            PlayerLoop.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (this is MonoBehaviour m && m.awoken) Messages.Call(m, "OnDestroy");
            destroyed = true;
            if (!(this is Transform)) gameObject.components.Remove(this);
        }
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
            var co = new Coroutine { routine = routine, owner = this };
            co.Step();
            if (!co.done) PlayerLoop.coroutines.Add(co);
            return co;
        }
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        internal float resumeAt;
        internal int frame;

        internal bool Ready => Time.time >= resumeAt - 1e-4f && PlayerLoop.frameCount > frame;

        internal void Step()
        {
            if (!routine.MoveNext()) { done = true; return; }
            frame = PlayerLoop.frameCount;
            // Only WaitForSeconds waits by time here; any other yielded value, a nested coroutine
            // included, resumes on the next frame, where Unity waits for that coroutine to end.
            resumeAt = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Unity's messages: the most derived method of the name, of any access.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name);
            return cache[(type, name)] = found;
        }

        internal static object Call(MonoBehaviour c, string name, params object[] args)
        {
            var m = Find(c.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        internal static void Awake(Component c)
        {
            if (c is MonoBehaviour m && !m.awoken) { m.awoken = true; Call(m, "Awake"); }
        }

        internal static void AwakeTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray()) Awake(c);
            foreach (var child in go.transform.children.ToArray()) AwakeTree(child.gameObject);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion localRotation;
        public Vector3 localScale = Vector3.one;

        public Transform parent => parentTransform;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            // Only the world position is kept here; Unity also keeps the world rotation and scale
            // when worldPositionStays is true.
            if (worldPositionStays) position = world;
        }

        public void SetAsLastSibling()
        {
            if (parentTransform == null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Add(this);
        }

        internal float worldAngle => localRotation.angle + (parentTransform?.worldAngle ?? 0);
        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(localScale, parentTransform.lossyScale);

        Vector3 ToParent(Vector3 p) => localPosition + localRotation * Vector3.Scale(localScale, p);
        internal Vector3 TransformPoint(Vector3 p) => parentTransform == null ? ToParent(p) : parentTransform.TransformPoint(ToParent(p));
        Vector3 FromParent(Vector3 p)
        {
            Vector3 v = Quaternion.Euler(0, 0, -localRotation.angle) * (p - localPosition);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }
        Vector3 InverseTransformPoint(Vector3 p) => FromParent(parentTransform == null ? p : parentTransform.InverseTransformPoint(p));

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }
    }

    public sealed class RectTransform : Transform { }
}
