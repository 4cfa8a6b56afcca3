// Stand-in for UnityEngine's object model (Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour, ScriptableObject): hierarchy, activation and the life-cycle messages called by
// name as the engine does. Written for this project from the game's calls; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] readonly int instanceId = ++nextId;

        [field: NonSerialized] public virtual string name { get; set; } = string.Empty;
        public HideFlags hideFlags { get; set; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return instanceId; }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original); }
        public static void Destroy(Object obj) { Engine.QueueDestroy(obj); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.AllComponents().OfType<T>().FirstOrDefault(c => (c as Component).gameObject.activeInHierarchy);
        }
        /// <summary>Copy used by Instantiate for assets (materials, scriptable objects).</summary>
        protected internal virtual Object CloneAsset() { return (Object)MemberwiseClone(); }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal string sceneName;
        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            sceneName = Engine.CurrentSceneForNewObjects;
            // Every new object gets a RectTransform here. In Unity, an object made with new
            // GameObject gets a plain Transform.
            transform = new RectTransform();
            Attach(transform);
            Engine.Register(this);
        }

        [field: NonSerialized] public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy { get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            Serialization.FillDefaults(c);
            Attach(c);
            Engine.Register(c);
            if (c is Behaviour b && activeInHierarchy && !Engine.Loading) b.Activate();
            return c;
        }
        internal void AttachClone(Component c) { Attach(c); Engine.Register(c); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        /// <summary>Objects count as active when they and their parents up to this one are.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(this, includeInactive, result);
            return result.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.activeSelf) return;
            result.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.children.ToList()) Collect(child.gameObject, includeInactive, result);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy)
                {
                    T c = t.gameObject.GetComponent<T>();
                    if (c != null) return c;
                }
            return default(T);
        }

        public void SetActive(bool value)
        {
            if (value == activeSelf) return;
            if (value)
            {
                activeSelf = true;
                if (activeInHierarchy && !Engine.Loading) Engine.ActivateTree(this);
            }
            else
            {
                List<GameObject> wereActive = transform.SelfAndDescendants().Where(g => g.activeInHierarchy).ToList();
                activeSelf = false;
                foreach (GameObject g in wereActive)
                    foreach (Behaviour b in g.components.OfType<Behaviour>().ToList()) b.Deactivate();
            }
        }

        public static GameObject Find(string name)
        {
            // Matches the whole name only. Unity's GameObject.Find reads a name containing '/' as
            // a path through the hierarchy; here that finds nothing unless an object has that
            // literal name.
            return Engine.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        [field: NonSerialized] public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject != null ? gameObject.name : base.name; } set { if (gameObject != null) gameObject.name = value; else base.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;

        public Transform parent { get; private set; }
        public Transform GetChild(int index) { return children[index]; }
        public void SetAsLastSibling() { if (parent != null) { parent.children.Remove(this); parent.children.Add(this); } }

        /// <summary>
        /// worldPositionStays is ignored, so localPosition is kept as it is. When the flag is true,
        /// Unity instead changes localPosition so the object keeps its world position.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parent) return;
            bool wasActive = gameObject.activeInHierarchy;
            List<GameObject> wereActive = wasActive ? SelfAndDescendants().Where(g => g.activeInHierarchy).ToList() : null;
            if (parent != null) parent.children.Remove(this);
            parent = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
                foreach (GameObject g in SelfAndDescendants()) g.sceneName = newParent.gameObject.sceneName;
            }
            bool nowActive = gameObject.activeInHierarchy;
            if (!wasActive && nowActive && !Engine.Loading) Engine.ActivateTree(gameObject);
            if (wasActive && !nowActive)
                foreach (GameObject g in wereActive)
                    foreach (Behaviour b in g.components.OfType<Behaviour>().ToList()) b.Deactivate();
        }

        public Transform Find(string childName)
        {
            // Looks only at direct children, matching the exact name. Unity's Transform.Find also
            // follows '/'-separated paths into deeper descendants.
            foreach (Transform c in children) if (c.gameObject.name == childName) return c;
            return null;
        }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return gameObject;
            foreach (Transform c in children.ToList())
                foreach (GameObject g in c.SelfAndDescendants()) yield return g;
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchoredPosition;
        /// <summary>
        /// The size comes straight from sizeDelta. In Unity, rect also depends on the anchors and
        /// the parent's size, so the two agree only when the anchors meet at one point.
        /// </summary>
        public Rect rect { get { return new Rect { width = sizeDelta.x, height = sizeDelta.y }; } }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) sizeDelta.x = size; else sizeDelta.y = size;
        }
        public void GetWorldCorners(Vector3[] corners)
        {
            // Sums localPosition up through the parents and adds sizeDelta. It ignores the
            // anchors, pivot, anchoredPosition, rotation and scale that Unity applies. The corner
            // order (bottom-left, top-left, top-right, bottom-right) matches Unity.
            float x = 0, y = 0;
            for (Transform t = this; t != null; t = t.parent) { x += t.localPosition.x; y += t.localPosition.y; }
            corners[0] = new Vector3(x, y, 0);
            corners[1] = new Vector3(x, y + sizeDelta.y, 0);
            corners[2] = new Vector3(x + sizeDelta.x, y + sizeDelta.y, 0);
            corners[3] = new Vector3(x + sizeDelta.x, y, 0);
        }
    }

    public class Behaviour : Component
    {
        [NonSerialized] bool isEnabled = true;
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool onEnableCalled;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (value == isEnabled) return;
                isEnabled = value;
                if (!awoken || !gameObject.activeInHierarchy) return;
                if (value) { onEnableCalled = true; SendMessageByName("OnEnable"); }
                else Deactivate(true);
            }
        }
        public bool isActiveAndEnabled { get { return isEnabled && !destroyed && gameObject != null && gameObject.activeInHierarchy; } }

        internal virtual void Activate()
        {
            if (destroyed) return;
            if (!awoken) { awoken = true; SendMessageByName("Awake"); }
            if (isEnabled && !onEnableCalled && gameObject.activeInHierarchy) { onEnableCalled = true; SendMessageByName("OnEnable"); }
        }

        internal virtual void Deactivate(bool keepEnabledFlag = false)
        {
            if (!onEnableCalled) return;
            onEnableCalled = false;
            SendMessageByName("OnDisable");
            if (this is MonoBehaviour mb && !keepEnabledFlag) mb.StopAllCoroutines();
        }

        internal void SendMessageByName(string method)
        {
            MethodInfo m = Messages.Find(GetType(), method);
            if (m == null) return;
            try { m.Invoke(this, null); }
            catch (TargetInvocationException e) { Engine.ReportException(e.InnerException ?? e); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;
        [NonSerialized] internal Action updateCall, lateUpdateCall;
        [NonSerialized] internal bool callsResolved;
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        [NonSerialized] internal readonly List<(string method, float time)> invokes = new List<(string, float)>();

        internal void ResolveCalls()
        {
            if (callsResolved) return;
            callsResolved = true;
            MethodInfo u = Messages.Find(GetType(), "Update");
            MethodInfo l = Messages.Find(GetType(), "LateUpdate");
            if (u != null) updateCall = (Action)Delegate.CreateDelegate(typeof(Action), this, u);
            if (l != null) lateUpdateCall = (Action)Delegate.CreateDelegate(typeof(Action), this, l);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The coroutine starts even when the object is inactive. Unity refuses to start a
            // coroutine on an inactive GameObject and logs an error.
            var c = new Coroutine(routine);
            coroutines.Add(c);
            c.Advance();
            return c;
        }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in coroutines.Where(c => c.root == routine).ToList()) c.Stop(); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToList()) c.Stop(); }

        public void Invoke(string methodName, float time) { invokes.Add((methodName, Time.time + time)); }

        internal void RunDueInvokes()
        {
            if (invokes.Count == 0) return;
            foreach (var due in invokes.Where(i => i.time <= Time.time + 1e-5f).ToList())
            {
                invokes.Remove(due);
                if (destroyed) return;
                SendMessageByName(due.method);
            }
        }

        internal void RunCoroutines()
        {
            if (coroutines.Count == 0) return;
            foreach (Coroutine c in coroutines.ToList()) if (!c.finished && c.Ready()) c.Advance();
            coroutines.RemoveAll(c => c.finished);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serialization.FillDefaults(so);
            // Here a new instance takes its type's name, whereas Unity leaves a fresh
            // ScriptableObject's name empty.
            so.name = type.Name;
            return so;
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool finished;
        float resumeAt = -1f;
        Coroutine waitingFor;

        internal Coroutine(IEnumerator routine)
        {
            root = routine;
            stack.Push(routine);
        }

        internal void Stop() { finished = true; }

        internal bool Ready()
        {
            if (waitingFor != null) return waitingFor.finished;
            if (resumeAt < 0) return true;
            return Time.time + 1e-5f >= resumeAt;
        }

        internal void Advance()
        {
            waitingFor = null;
            resumeAt = -1f;
            while (!finished && stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Engine.ReportException(e); finished = true; return; }
                if (finished) return;
                if (!more) { stack.Pop(); continue; }
                object current = top.Current;
                if (current is IEnumerator nested) { stack.Push(nested); continue; }
                if (current is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                else if (current is Coroutine c) waitingFor = c;
                return;
            }
            finished = true;
        }
    }

    /// <summary>Finds life-cycle methods by name on the most derived type that declares them.</summary>
    static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        public static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo found)) return found;
            MethodInfo m = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
            {
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) break;
            }
            cache[(type, name)] = m;
            return m;
        }
    }
}
