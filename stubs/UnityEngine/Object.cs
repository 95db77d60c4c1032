// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour and MonoBehaviour, with
// Unity's fake null, serialized fields that are never null, and Instantiate cloning a hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string _name = "";

        public virtual string name { get { return _name; } set { _name = value; } }

        internal virtual bool IsDead => destroyed;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.IsDead;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        /// <summary>
        /// Returns only the name. Unity's Object.ToString also appends the type in parentheses, so
        /// text built from ToString differs.
        /// </summary>
        public override string ToString() => name;

        public static void Destroy(Object obj)
        {
            if (!IsNull(obj)) EngineLoop.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in EngineLoop.objects.ToList())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (go is T g) return g;
                foreach (Component c in go.components)
                    if (c is T t && !c.destroyed) return t;
            }
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Clone(original, null, position, rotation);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, null, null);

        static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            if (parent) copy.transform.SetParent(parent, false);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            if (copy.activeInHierarchy) copy.Activate(true);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelfValue = source.activeSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = go;
                go.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    bool engine = t.Assembly == typeof(Object).Assembly;
                    if (engine || f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) yield return f;
                }
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case string _: return value;
                case Array a:
                    Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Remap(a.GetValue(i), map), i);
                    return arr;
                case IList l when value.GetType().IsGenericType:
                    IList list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in l) list.Add(Remap(item, map));
                    return list;
            }
            Type type = value.GetType();
            if (type.IsClass && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type))
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }

        /// <summary>Serialized fields are never null, as after Unity's serializer.</summary>
        internal static void FillSerialized(object target, int depth = 0)
        {
            // Nesting stops after depth 5 here. Unity's serializer goes down to ten levels before
            // it stops.
            if (depth > 5) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
                else if (t.IsClass && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                    && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                {
                    object value = Activator.CreateInstance(t, true);
                    FillSerialized(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }
    }

    public enum Space { World, Self }

    public class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfValue = true;
        [NonSerialized] internal bool keepOnLoad;
        [NonSerialized] Transform _transform;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            _transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            _transform.gameObject = this;
            this.components.Add(_transform);
            EngineLoop.objects.Add(this);
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => !destroyed && activeSelfValue && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy);

        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return _transform;
            foreach (RequireComponent r in type.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            FillSerialized(c);
            components.Add(c);
            if (activeInHierarchy) c.Wake();
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return new T[0];
            return GetComponents<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            // Walks up to the root without checking whether each GameObject is active. Unity's
            // GetComponentInParent by default returns components only from active GameObjects.
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (was != activeInHierarchy) Activate(value);
        }

        /// <summary>Sends Awake/OnEnable or OnDisable down the part of the hierarchy that changed.</summary>
        internal void Activate(bool active)
        {
            if (activeSelfValue == false && active) return;
            foreach (Component c in components.ToList())
            {
                if (c.destroyed) continue;
                if (active) c.Wake();
                else c.Sleep();
            }
            foreach (Transform child in transform.children.ToList())
                if (child.gameObject.activeSelfValue) child.gameObject.Activate(active);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject _gameObject;
        [NonSerialized] internal bool awoken, started, enabledCalled;

        public GameObject gameObject { get { return _gameObject; } internal set { _gameObject = value; } }
        public Transform transform => _gameObject?.transform;
        public override string name { get { return _gameObject?.name; } set { _gameObject.name = value; } }

        internal override bool IsDead => destroyed || ReferenceEquals(_gameObject, null) || _gameObject.destroyed;

        internal virtual bool IsEnabled => true;

        public bool CompareTag(string t) => gameObject.tag == t;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
                if (destroyed || !gameObject.activeInHierarchy) return;
            }
            if (IsEnabled && !enabledCalled)
            {
                enabledCalled = true;
                Send("OnEnable");
            }
        }

        internal void Sleep()
        {
            if (enabledCalled)
            {
                enabledCalled = false;
                Send("OnDisable");
            }
            EngineLoop.StopCoroutines(this, null);
        }

        internal void Send(string message, params object[] args) => EngineLoop.Send(this, message, args);
    }

    public class Behaviour : Component
    {
        [NonSerialized] bool _enabled = true;

        internal override bool IsEnabled => _enabled;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (gameObject == null || !gameObject.activeInHierarchy) return;
                if (value) Wake();
                else if (enabledCalled) { enabledCalled = false; Send("OnDisable"); }
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = EngineLoop.FindMethod(GetType(), methodName);
            return EngineLoop.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
        }

        public void StopCoroutine(IEnumerator routine) => EngineLoop.StopCoroutines(this, c => c.routine == routine);

        public void StopCoroutine(string methodName) => EngineLoop.StopCoroutines(this, c => c.methodName == methodName);

        public void StopAllCoroutines() => EngineLoop.StopCoroutines(this, null);

        public void Invoke(string methodName, float time) => EngineLoop.invokes.Add(new EngineLoop.Invocation { owner = this, method = methodName, at = Time.time + time });

        public void CancelInvoke(string methodName) => EngineLoop.invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName);

        public static void print(object message) => Debug.Log(message);
    }

    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    /// <summary>
    /// These attributes drop their arguments. Unity's versions keep them in public fields such as
    /// header, height, tooltip, min and max.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// Only one required type is kept. Unity's RequireComponent also has constructors for two
        /// and three types, stored in m_Type1 and m_Type2.
        /// </summary>
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
