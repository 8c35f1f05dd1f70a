// Stand-in for the Unity engine: Object, GameObject, Component and MonoBehaviour with Unity's life
// cycle (Awake on first activation, Start before the first Update), Destroy at the end of the frame
// and Instantiate that rewires references inside the cloned tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        internal virtual bool IsDestroyed { get { return destroyed; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.IsDestroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static void Destroy(Object obj)
        {
            if (!IsNull(obj)) Engine.DestroyAtEndOfFrame(obj);
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original); }

        /// <summary>The active, undestroyed components of the given type in the loaded scene.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in Engine.Objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.components)
                    if (type.IsInstanceOfType(c) && !c.IsDestroyed) found.Add(c);
            }
            return found.ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool _activeSelf = true;
        public int layer;
        public string tag = "Untagged";

        public Transform transform { get; private set; }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy
        {
            get { return _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>As in Unity, typeof(RectTransform) among the components gives a UI transform.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Only RectTransform is looked for among the types; any other type passed is not
            // added, whereas Unity's constructor adds each listed component.
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Engine.Objects.Add(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy) Engine.Wake(this);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        internal void SetActiveQuietly(bool value) { _activeSelf = value; }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            if (value)
            {
                if (activeInHierarchy) Engine.Enable(this);
            }
            else
            {
                Engine.StopCoroutines(this);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }

        internal override bool IsDestroyed { get { return destroyed || gameObject == null || gameObject.destroyed; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        /// <summary>Engine state of a stand-in component that Instantiate copies beside its public fields.</summary>
        internal virtual void CopyFrom(Component source, Func<object, object> remap) { }
        internal virtual void OnEnabled() { }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here: setting it calls no OnEnable or OnDisable, unlike Unity's enabled
        /// property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal Action update, fixedUpdate, start;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal void BindMessages()
        {
            update = Bind("Update");
            fixedUpdate = Bind("FixedUpdate");
            start = Bind("Start");
        }

        internal Action Bind(string method)
        {
            for (var t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) return (Action)Delegate.CreateDelegate(typeof(Action), this, m);
            }
            return null;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + gameObject.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(routine, this);
            coroutines.Add(c);
            c.Advance();
            return c;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            for (var t = GetType(); t != null; t = t.BaseType)
            {
                var m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) return StartCoroutine((IEnumerator)m.Invoke(this, null));
            }
            throw new MissingMethodException(GetType().Name, methodName);
        }

        public void StopAllCoroutines()
        {
            foreach (var c in coroutines) c.done = true;
            coroutines.Clear();
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        internal float until;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Coroutine : YieldInstruction
    {
        private readonly IEnumerator _routine;
        private readonly MonoBehaviour _owner;
        private object _waitingFor;
        internal bool done;
        /// <summary>The frame it started in: it runs to its first yield at once, then from the next frame.</summary>
        internal readonly int frame = Engine.FrameCount;

        internal Coroutine(IEnumerator routine, MonoBehaviour owner) { _routine = routine; _owner = owner; }

        /// <summary>Runs the routine to its next yield once what it waits for is over.</summary>
        internal void Advance()
        {
            if (done) return;
            // Only WaitForSeconds and AsyncOperation hold a routine back here; a yielded Coroutine
            // is not waited on, so the routine goes on at its next Advance, whereas Unity waits
            // until that coroutine finishes.
            if (_waitingFor is WaitForSeconds w && Time.time < w.until) return;
            if (_waitingFor is AsyncOperation a && !a.isDone) return;
            bool more;
            try { more = _routine.MoveNext(); }
            catch (Exception e) { Engine.ReportError(_owner, "coroutine", e); more = false; }
            if (!more)
            {
                done = true;
                _owner.coroutines.Remove(this);
                return;
            }
            _waitingFor = _routine.Current;
            if (_waitingFor is WaitForSeconds wait) wait.until = Time.time + wait.seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation = true;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    public enum Space { World, Self }
}
