// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform): written from how the game's scripts use them. Objects
// test false once destroyed; activating an object wakes its behaviours, deactivating it stops
// their coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each GameObject registers itself with Engine and creates its Transform or RectTransform
    /// before the other requested components, so those components already find a transform.
    /// MonoBehaviours go into Engine.behaviours as they attach. SetActive records activeInHierarchy
    /// for the whole subtree before changing the flag, then compares each object's old and new
    /// states. Position, rotation, scale and matrices are worked out by walking up the parent chain
    /// on every read.
    /// </summary>
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        /// <summary>
        /// This marks the object gone at once, so it tests false straight away; Unity destroys it
        /// only at the end of the current frame. On a GameObject this sets only that object's own
        /// flag, while its components and children still test true; in Unity they go with it.
        /// </summary>
        public static void Destroy(Object obj) { obj.destroyed = true; }
        public override bool Equals(object o) { return o is Object u ? this == u : o == null && IsNull(this); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        /// <summary>
        /// Unity appends the type in parentheses, for example "Cube (UnityEngine.GameObject)". This
        /// stub returns the bare name.
        /// </summary>
        public override string ToString() { return name; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool self = true;

        public Transform transform { get; private set; }

        /// <summary>A RectTransform among the types makes this a UI object.</summary>
        public GameObject(string name = "GameObject", params Type[] types)
        {
            this.name = name;
            Engine.objects.Add(this);
            transform = Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            Attach(transform);
            foreach (Type t in types)
                if (t != typeof(RectTransform)) AddComponent(t);
        }

        public bool activeSelf { get { return self; } }
        public bool activeInHierarchy { get { return self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            if (self == value) return;
            var before = new List<(GameObject, bool)>();
            Walk(transform, g => before.Add((g, g.activeInHierarchy)));
            self = value;
            foreach (var (g, was) in before)
            {
                if (was && !g.activeInHierarchy) Engine.StopCoroutinesOf(g);
                if (!was && g.activeInHierarchy && !Engine.loading) Engine.Wake(g);
            }
        }

        static void Walk(Transform t, Action<GameObject> f)
        {
            f(t.gameObject);
            foreach (Transform c in t.children.ToArray()) Walk(c, f);
        }

        void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                Engine.behaviours.Add(mb);
                if (!Engine.loading && activeInHierarchy) Engine.Wake(mb);
            }
        }

        public Component AddComponent(Type t)
        {
            var c = (Component)Activator.CreateInstance(t);
            Attach(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components) if (c is T t) return t;
            return null;
        }

        public T[] GetComponentsInChildren<T>() where T : class
        {
            var found = new List<T>();
            Walk(transform, g => { if (g.activeInHierarchy) foreach (Component c in g.components) if (c is T t) found.Add(t); });
            return found.ToArray();
        }

        internal void Destroy()
        {
            destroyed = true;
            foreach (Component c in components) c.destroyed = true;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() where T : class { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Here enabled is a plain field, so changing it calls nothing. In Unity, setting enabled
        /// runs the behaviour's OnEnable or OnDisable.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>Runs the routine to its first yield; does nothing on an inactive object.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy) return null;
            var c = new Coroutine { owner = this, routine = routine };
            Engine.Step(c);
            if (!c.done) Engine.coroutines.Add(c);
            return c;
        }
    }

    public class Transform : Component, IEnumerable
    {
        Vector3 lp;
        Quaternion lr = Quaternion.identity;
        Vector3 ls = Vector3.one;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = p;
            if (p != null) p.children.Add(this);
            if (!worldPositionStays) return;
            position = pos;
            rotation = rot;
            Vector3 ps = p != null ? p.lossyScale : Vector3.one;
            ls = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
        }

        public IEnumerator GetEnumerator() { return children.GetEnumerator(); }

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }

        public Vector3 position
        {
            get { return parentTransform != null ? parentTransform.TransformPoint(lp) : lp; }
            set { lp = parentTransform != null ? parentTransform.InverseTransformPoint(value) : value; }
        }

        public Quaternion rotation
        {
            get { return parentTransform != null ? parentTransform.rotation * lr : lr; }
            set { lr = parentTransform != null ? Quaternion.Inverse(parentTransform.rotation) * value : value; }
        }

        public Vector3 lossyScale { get { return parentTransform != null ? Vector3.Scale(parentTransform.lossyScale, ls) : ls; } }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(lp, lr, ls);
                return parentTransform != null ? parentTransform.localToWorldMatrix * m : m;
            }
        }

        /// <summary>The inverse of localToWorldMatrix: undoes the position, then the rotation, then the scale.</summary>
        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1 / ls.x, 1 / ls.y, 1 / ls.z))
                    * Matrix4x4.TRS(Vector3.zero, Quaternion.Inverse(lr), Vector3.one) * Matrix4x4.TRS(-lp, Quaternion.identity, Vector3.one);
                return parentTransform != null ? m * parentTransform.worldToLocalMatrix : m;
            }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = lp + lr * Vector3.Scale(ls, p);
            return parentTransform != null ? parentTransform.TransformPoint(q) : q;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = parentTransform != null ? parentTransform.InverseTransformPoint(p) : p;
            q = Quaternion.Inverse(lr) * (q - lp);
            return new Vector3(q.x / ls.x, q.y / ls.y, q.z / ls.z);
        }

        public void LookAt(Transform target, Vector3 up) { LookAt(target.position, up); }
        public void LookAt(Vector3 point, Vector3 up)
        {
            Vector3 dir = point - position;
            if (dir != Vector3.zero) rotation = Quaternion.LookRotation(dir, up);
        }

        /// <summary>Turns by the given Euler angles about the object's own axes.</summary>
        public void Rotate(Vector3 euler) { lr = lr * Quaternion.Euler(euler); }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// This is the local position's x and y, with z kept. In Unity the anchored position is
        /// measured from the anchors and matches the local position only when the anchors sit at
        /// the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
    }
}
