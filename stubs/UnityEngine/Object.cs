// Stand-in for the engine's object model: Object (destroyed equals null), GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        static int nextId;
        internal bool destroyed;
        internal readonly int id = ++nextId;
        string nameField;
        public virtual string name { get { return nameField; } set { nameField = value; } }
        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() => id;
        /// <summary>
        /// Uses the short type name, so a GameObject prints as "Cube (GameObject)", where Unity
        /// prints the namespace-qualified type name.
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";
        public override bool Equals(object o) => o is Object ob ? this == ob : o == null && destroyed;
        public override int GetHashCode() => id;
        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static void Destroy(Object o) => Engine.Destroy(o, 0);
        public static void Destroy(Object o, float t) => Engine.Destroy(o, t);
        public static void DestroyImmediate(Object o) => Engine.DestroyNow(o);
        /// <summary>
        /// allowAssets is ignored, and both overloads take the same path.
        /// </summary>
        public static void DestroyImmediate(Object o, bool allowAssets) => Engine.DestroyNow(o);
        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.sceneHandle = Engine.dontDestroyScene;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, null, null, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Clone(original, parent, null, null, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, position, rotation, true);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, position, rotation, true);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, position, rotation, true);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T), false);
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => (T)FindObjectOfType(typeof(T), includeInactive);
        public static Object FindObjectOfType(Type t) => FindObjectOfType(t, false);
        public static Object FindObjectOfType(Type t, bool includeInactive) => Engine.FindObjects(t, includeInactive).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjects(typeof(T), false).Cast<T>().ToArray();
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => Engine.FindObjects(typeof(T), includeInactive).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type t, bool includeInactive = false) => Engine.FindObjects(t, includeInactive).ToArray();
        public static T FindFirstObjectByType<T>() where T : Object => FindObjectOfType<T>();
        public static T FindAnyObjectByType<T>() where T : Object => FindObjectOfType<T>();
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type t)
        {
            var so = (ScriptableObject)Activator.CreateInstance(t, true);
            Cloner.Defaults(so);
            // Names the instance after its type, where Unity leaves a new ScriptableObject with an
            // empty name.
            so.name = t.Name;
            Engine.Send(so, "Awake"); Engine.Send(so, "OnEnable");
            return so;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal int sceneHandle;
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool isStatic { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            sceneHandle = Engine.currentScene;
            AddComponentInternal(typeof(Transform));
            Engine.allObjects.Add(this);
            if (types.Length > 0 && typeof(Transform).IsAssignableFrom(types[0])) ReplaceTransform(types[0]);
            foreach (Type t in types) AddComponent(t);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent) if (!t.gameObject.activeSelfField) return false;
                return !destroyed;
            }
        }
        public SceneManagement.Scene scene => new SceneManagement.Scene(sceneHandle);

        public void SetActive(bool value)
        {
            if (activeSelfField == value || destroyed) return;
            bool before = activeInHierarchy;
            activeSelfField = value;
            bool after = activeInHierarchy;
            if (before != after) Engine.ActivationChanged(this, after);
        }

        public bool CompareTag(string t) => tag == t;

        internal Component AddComponentInternal(Type t)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            Cloner.Defaults(c);
            c.gameObjectField = this;
            c.name = name;
            components.Add(c);
            return c;
        }
        public Component AddComponent(Type t)
        {
            if (typeof(Transform).IsAssignableFrom(t)) return ReplaceTransform(t);
            Component c = AddComponentInternal(t);
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type need in new[] { r.m_Type0, r.m_Type1 })
                    if (need != null && GetComponent(need) == null) AddComponent(need);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>A UI object's RectTransform takes the place of its Transform, keeping its place in the hierarchy.</summary>
        Component ReplaceTransform(Type t)
        {
            Transform old = transform;
            if (t.IsInstanceOfType(old)) return old;
            var n = (Transform)Activator.CreateInstance(t, true);
            n.gameObjectField = this; n.name = name;
            n.m_LocalPosition = old.m_LocalPosition; n.m_LocalRotation = old.m_LocalRotation; n.m_LocalScale = old.m_LocalScale;
            n.parentField = old.parentField;
            if (old.parentField != null) old.parentField.children[old.parentField.children.IndexOf(old)] = n;
            foreach (Transform c in old.children) { c.parentField = n; n.children.Add(c); }
            old.destroyed = true;
            components[0] = n;
            return n;
        }

        public Component GetComponent(Type t) { foreach (Component c in components) if (!c.destroyed && t.IsInstanceOfType(c)) return c; return null; }
        public T GetComponent<T>() { foreach (Component c in components) if (!c.destroyed && c is T t) return t; return default; }
        public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
        public bool TryGetComponent<T>(out T comp) { comp = GetComponent<T>(); return comp != null && !(comp is Object o && o == null); }
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public void GetComponents<T>(List<T> list) { list.Clear(); list.AddRange(GetComponents<T>()); }
        public T GetComponentInChildren<T>() => transform.FindInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => transform.FindInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => transform.FindAllInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => transform.FindAllInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => transform.FindInParent<T>();
        public T[] GetComponentsInParent<T>() => transform.FindAllInParent<T>();

        public void SendMessage(string method) => SendMessage(method, null);
        public void SendMessage(string method, object value) { foreach (Component c in components.ToArray()) if (c is MonoBehaviour) Engine.Send(c, method, value); }
        /// <summary>
        /// The options argument is ignored, so the call behaves as the two-argument SendMessage.
        /// </summary>
        public void SendMessage(string method, object value, SendMessageOptions options) => SendMessage(method, value);
        public void BroadcastMessage(string method, object value = null) { foreach (Transform t in transform.GetComponentsInChildren<Transform>(false)) t.gameObject.SendMessage(method, value); }

        /// <summary>
        /// Compares the whole name only, so a path made of a parent and child name joined by a
        /// slash finds nothing, unlike Unity, which walks hierarchy paths.
        /// </summary>
        public static GameObject Find(string name) => Engine.allObjects.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);
        public static GameObject FindGameObjectWithTag(string tag) => Engine.allObjects.FirstOrDefault(g => !g.destroyed && g.tag == tag && g.activeInHierarchy);
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.allObjects.Where(g => !g.destroyed && g.tag == tag && g.activeInHierarchy).ToArray();
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>(); go.AddComponent<MeshRenderer>();
            // Cylinder, Plane and Quad all get a BoxCollider here, while Unity gives a Cylinder a
            // CapsuleCollider and a Plane or Quad a MeshCollider.
            if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>();
            else if (type == PrimitiveType.Capsule) go.AddComponent<CapsuleCollider>();
            else go.AddComponent<BoxCollider>();
            return go;
        }
    }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        internal GameObject gameObjectField;
        public GameObject gameObject => gameObjectField;
        public Transform transform => gameObjectField?.transform;
        public override string name { get { return gameObjectField != null ? gameObjectField.name : base.name; } set { if (gameObjectField != null) gameObjectField.name = value; else base.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public bool CompareTag(string t) => gameObject.tag == t;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type t) => gameObject.GetComponent(t);
        public Component GetComponent(string t) => gameObject.GetComponent(t);
        public bool TryGetComponent<T>(out T comp) => gameObject.TryGetComponent(out comp);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public void GetComponents<T>(List<T> list) => gameObject.GetComponents(list);
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>() => gameObject.GetComponentsInParent<T>();
        public void SendMessage(string method, object value = null) => gameObject.SendMessage(method, value);
        public void SendMessage(string method, object value, SendMessageOptions options) => gameObject.SendMessage(method, value);
        public void BroadcastMessage(string method, object value = null) => gameObject.BroadcastMessage(method, value);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal bool awoken, started, enabledCalled;
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (gameObject != null && gameObject.activeInHierarchy && awoken) Engine.SetEnabledState(this, value);
            }
        }
        public bool isActiveAndEnabled => m_Enabled && !destroyed && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public bool useGUILayout { get; set; }
        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string method) => StartCoroutine(method, null);
        public Coroutine StartCoroutine(string method, object value)
        {
            MethodInfo m = Engine.FindMethod(GetType(), method);
            return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
        }
        public void StopCoroutine(Coroutine c) => Engine.StopCoroutine(this, c);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutine(this, routine);
        public void StopCoroutine(string method) => Engine.StopCoroutine(this, method);
        public void StopAllCoroutines() => Engine.StopAllCoroutines(this);

        public void Invoke(string method, float time) => Engine.Invoke(this, method, time, -1);
        public void InvokeRepeating(string method, float time, float rate) => Engine.Invoke(this, method, time, rate);
        public void CancelInvoke() => Engine.CancelInvoke(this, null);
        public void CancelInvoke(string method) => Engine.CancelInvoke(this, method);
        public bool IsInvoking() => Engine.IsInvoking(this, null);
        public bool IsInvoking(string method) => Engine.IsInvoking(this, method);
    }

    public class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal object waiting;
        internal float waitUntil;
        internal bool done;
        internal int frame;
    }
    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; until = -1; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < until) return true;
                until = -1; return false;
            }
        }
    }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress jumps from 0 to 1 on completion, unlike Unity, which reports values in between
        /// while loading.
        /// </summary>
        public float progress => isDone ? 1 : 0;
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }
}
