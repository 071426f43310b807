// Stand-in for the Unity engine: GameObject, with its components, active flag and the life of its behaviours.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // Every object in the running scene (assets such as loaded prefabs are not in it).
        internal static readonly List<GameObject> s_Live = new List<GameObject>();

        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal Transform m_Transform;
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal bool m_IsLive;
        [NonSerialized] internal bool m_DontDestroyOnLoad;
        [NonSerialized] internal bool m_InPassiveBuild;
        // Set while a copy takes its original's components one by one: the required ones come with them.
        [NonSerialized] internal bool m_Copying;
        // Set on a placeholder for a prefab of unknown content (see Resources): it holds, blank, each component asked of it.
        [NonSerialized] internal bool m_Blank;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool live)
        {
            this.name = name;
            m_Transform = Transform.Create();
            Attach(m_Transform);
            m_IsLive = live;
            if (m_IsLive) s_Live.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => m_Transform;
        /// <summary>
        /// Any integer is kept here, whereas Unity accepts only layers 0 to 31 and logs an error
        /// otherwise.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is taken as a tag here, and CompareTag just compares strings, whereas Unity
        /// rejects a tag that is not defined in the tag manager.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = value ?? "Untagged"; }
        public bool CompareTag(string tag) => m_Tag == tag;
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (activeInHierarchy != was) HierarchyActiveChanged();
        }

        // Runs Awake/OnEnable or OnDisable through this object and its children as their activeInHierarchy flips.
        internal void HierarchyActiveChanged()
        {
            if (!m_IsLive || m_Destroyed) return;
            bool active = activeInHierarchy;
            foreach (var c in m_Components.ToArray())
                if (c is MonoBehaviour mb) { if (active) mb.Activate(); else mb.Deactivate(); }
            foreach (var child in m_Transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf) child.m_GameObject.HierarchyActiveChanged();
        }

        void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return m_Transform;
            if (typeof(RectTransform).IsAssignableFrom(componentType) && !(m_Transform is RectTransform))
            {
                var rt = (RectTransform)Activator.CreateInstance(componentType, true);
                m_Transform.ReplaceWith(rt);
                m_Components[m_Components.IndexOf(m_Transform)] = rt;
                rt.m_GameObject = this;
                m_Transform = rt;
                return rt;
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            if (!m_Copying)
                foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                    foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                        // Where any collider is required, a box collider is added.
                        if (t != null && GetComponent(t) == null) AddComponent(t == typeof(Collider) ? typeof(BoxCollider) : t);
            if (c is MonoBehaviour mb && m_IsLive && !m_InPassiveBuild && activeInHierarchy) mb.Activate();
            return c;
        }

        // Adds a component without running its life; used while building copies and placeholders.
        internal Component AddComponentPassive(Type componentType)
        {
            m_InPassiveBuild = true;
            try { return AddComponent(componentType); }
            finally { m_InPassiveBuild = false; }
        }

        internal void RemoveComponent(Component c)
        {
            if (c is MonoBehaviour mb) mb.Destroyed();
            m_Components.Remove(c);
            c.m_Destroyed = true;
        }

        /// <summary>
        /// On a blank placeholder, a missing component is added and filled instead of giving null,
        /// whereas Unity's GetComponent never adds a component.
        /// </summary>
        public Component GetComponent(Type type) => m_Components.FirstOrDefault(c => type.IsInstanceOfType(c)) ?? BlankComponent(type);
        public Component GetComponent(string type) => m_Components.FirstOrDefault(c => c.GetType().Name == type);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => m_Components.OfType<T>().ToArray();
        public Component[] GetComponents(Type type) => m_Components.Where(type.IsInstanceOfType).ToArray();

        // A blank placeholder's answer to a component it lacks: the component, made blank.
        Component BlankComponent(Type type)
        {
            if (!m_Blank || type.IsAbstract || !typeof(Component).IsAssignableFrom(type) || typeof(Transform).IsAssignableFrom(type)) return null;
            var c = AddComponentPassive(type);
            Resources.FillPlaceholder(c, new HashSet<Type> { type }, 0);
            if (c is MonoBehaviour mb && m_IsLive && activeInHierarchy) mb.Activate();
            return c;
        }

        IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in m_Transform.m_Children.ToArray())
                foreach (var go in child.m_GameObject.SelfAndDescendants(includeInactive))
                    yield return go;
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) =>
            GetComponentsInChildren<T>(includeInactive).FirstOrDefault() ?? (T)(object)BlankComponent(typeof(T));
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            SelfAndDescendants(includeInactive).SelectMany(go => go.m_Components.OfType<T>()).ToArray();
        public T GetComponentInParent<T>() => GetComponentsInParent<T>(false).FirstOrDefault();
        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var list = new List<T>();
            for (var t = m_Transform; t != null; t = t.m_Parent)
                if (includeInactive || t.m_GameObject.activeInHierarchy) list.AddRange(t.m_GameObject.m_Components.OfType<T>());
            return list.ToArray();
        }

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        /// <summary>
        /// Messages go to every MonoBehaviour here even when the object is inactive, whereas Unity
        /// sends no messages to inactive objects.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var c in m_Components.OfType<MonoBehaviour>().ToArray())
                received |= Messages.Send(c, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var root in s_Live.Where(g => g.m_Transform.m_Parent == null && g.activeInHierarchy && g.name == parts[0]))
                {
                    var t = parts.Length == 1 ? root.m_Transform : root.m_Transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return s_Live.FirstOrDefault(g => !g.m_Destroyed && g.name == name && g.activeInHierarchy);
        }

        internal void DestroyHierarchy()
        {
            if (m_Destroyed) return;
            foreach (var child in m_Transform.m_Children.ToArray()) child.m_GameObject.DestroyHierarchy();
            foreach (var c in m_Components.ToArray())
            {
                if (c is MonoBehaviour mb) mb.Destroyed();
                c.m_Destroyed = true;
            }
            m_Transform.m_Parent?.m_Children.Remove(m_Transform);
            m_Transform.m_Parent = null;
            m_Destroyed = true;
            s_Live.Remove(this);
        }

        // Brings a copied or placeholder hierarchy into the running scene and starts the life of its behaviours.
        internal void MakeLive()
        {
            var all = SelfAndDescendants(true).ToList();
            foreach (var go in all)
                if (!go.m_IsLive) { go.m_IsLive = true; s_Live.Add(go); }
            foreach (var go in all)
                if (go.activeInHierarchy)
                    foreach (var c in go.m_Components.ToArray())
                        if (c is MonoBehaviour mb && !mb.m_Destroyed && go.activeInHierarchy) mb.Activate();
        }
    }

    // Calls an object's message method by name (private methods included, as the engine does).
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            lock (cache)
            {
                if (cache.TryGetValue(key, out var m)) return m;
                for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount);
                    if (m != null) break;
                }
                cache[key] = m;
                return m;
            }
        }

        internal static bool Send(MonoBehaviour target, string name, object value)
        {
            var m = Find(target.GetType(), name, 1) ?? Find(target.GetType(), name, 0);
            if (m == null) return false;
            Call(target, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            return true;
        }

        // Runs the method; an exception is logged and the frame goes on, as in the engine.
        internal static object Call(MonoBehaviour target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }
    }
}
