// Stands in for the Unity engine, which these machines lack: an object in the scene.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        Transform ownTransform;
        bool selfActive = true;
        internal bool activeSent;    // the activation last told to the components
        internal bool keepOnLoad;    // DontDestroyOnLoad
        internal bool isAsset;       // a loaded prefab: outside the scene, never active
        string ownTag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            ownTransform = new Transform();
            ownTransform.owner = this;
            components.Add(ownTransform);
            if (!asset)
            {
                EngineLoop.Register(this);
                activeSent = true;
            }
        }

        public Transform transform { get { return ownTransform; } }

        public GameObject gameObject { get { return this; } }

        public int layer { get; set; }

        public string tag
        {
            get { return ownTag; }
            set { ownTag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool CompareTag(string tag) { return ownTag == tag; }

        public bool activeSelf { get { return selfActive; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!selfActive || isAsset || destroyed) return false;
                var p = ownTransform.parent;
                return ReferenceEquals(p, null) || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            selfActive = value;
            UpdateActivation();
        }

        // tells the components of this object and its children about a change of activeInHierarchy
        internal void UpdateActivation()
        {
            bool now = activeInHierarchy;
            if (now == activeSent) return;
            activeSent = now;
            foreach (var c in components.ToArray())
                if (!c.destroyed) c.ActiveChanged(now);
            foreach (var child in ownTransform.children.ToArray())
                child.gameObject.UpdateActivation();
        }

        // ---- components

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return ownTransform;
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.owner = this;
            components.Add(c);
            foreach (var req in componentType.GetCustomAttributes<RequireComponent>(true))
                foreach (var r in req.Types())
                    if (GetComponent(r) == null) AddComponent(r);
            if (c is MonoBehaviour mb && !isAsset) EngineLoop.Register(mb);
            if (activeSent && !isAsset) c.ActiveChanged(true);
            return c;
        }

        internal void RemoveComponent(Component c)
        {
            if (!components.Contains(c)) return;
            c.OnRemoved();
            components.Remove(c);
            if (c is MonoBehaviour mb) EngineLoop.Unregister(mb);
        }

        static bool Fits(Component c, Type type) { return !c.destroyed && type.IsInstanceOfType(c); }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (Fits(c, type)) return c;
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        // by the class name
        public Component GetComponent(string type)
        {
            foreach (var c in components)
                if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            return null;
        }

        internal Component GetComponentInChildren(Type type)
        {
            if (!activeInHierarchy) return null;
            var c = GetComponent(type);
            if (c != null) return c;
            foreach (var child in ownTransform.children)
            {
                c = child.gameObject.GetComponentInChildren(type);
                if (c != null) return c;
            }
            return null;
        }

        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

        internal Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            CollectInChildren(type, includeInactive, list);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }

        void CollectInChildren(Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (var c in components) if (Fits(c, type)) list.Add(c);
            foreach (var child in ownTransform.children)
                child.gameObject.CollectInChildren(type, includeInactive, list);
        }

        static T[] Cast<T>(Component[] found)
        {
            var arr = new T[found.Length];
            for (int i = 0; i < found.Length; i++) arr[i] = (T)(object)found[i];
            return arr;
        }

        // the old shortcuts to the first component of a kind
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }

        // ---- messages by method name

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = SendHere(methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = Broadcast(methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            for (var t = ownTransform; !ReferenceEquals(t, null); t = t.parent)
                any |= t.gameObject.SendHere(methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
        }

        bool SendHere(string methodName, object value)
        {
            bool any = false;
            foreach (var c in components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                EngineLoop.Call(mb, methodName, value, out bool found);
                any |= found;
            }
            return any;
        }

        bool Broadcast(string methodName, object value)
        {
            if (!activeInHierarchy) return false;
            bool any = SendHere(methodName, value);
            foreach (var child in ownTransform.children.ToArray())
                any |= child.gameObject.Broadcast(methodName, value);
            return any;
        }

        // ---- finding

        // by name among the active objects, or by a path from a root ("Root/Child/Leaf")
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            if (slash >= 0)
            {
                string rootName = path.Substring(0, slash), rest = path.Substring(slash + 1);
                foreach (var go in EngineLoop.SceneObjects())
                {
                    if (!ReferenceEquals(go.ownTransform.parent, null) || go.name != rootName) continue;
                    var t = go.ownTransform.Find(rest);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (var go in EngineLoop.SceneObjects())
                if (go.name == path && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (var go in EngineLoop.SceneObjects())
                if (go.ownTag == tag && go.activeInHierarchy) list.Add(go);
            return list.ToArray();
        }

        // ---- copying and destroying

        internal static GameObject CloneTree(GameObject original, Transform parent)
        {
            return CloneTree(original, parent, out _);
        }

        internal static GameObject CloneTree(GameObject original, Transform parent, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = CopyNode(original, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Value is Component c && !(c is Transform)) Remap(c, map);
            if (!ReferenceEquals(parent, null)) copy.ownTransform.SetParent(parent, false);
            EngineLoop.RegisterTree(copy);
            copy.activeSent = false;
            copy.UpdateActivation();
            return copy;
        }

        static GameObject CopyNode(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true);
            go.isAsset = false;
            go.activeSent = false;
            go.selfActive = src.selfActive;
            go.layer = src.layer;
            go.ownTag = src.ownTag;
            map[src] = go;
            map[src.ownTransform] = go.ownTransform;
            go.ownTransform.CopyLocal(src.ownTransform);
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = c.CloneFor(go);
                go.components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in src.ownTransform.children)
            {
                var cg = CopyNode(child.gameObject, map);
                cg.ownTransform.AttachTo(go.ownTransform);
            }
            return go;
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        // fields of a copied script that point into the copied tree point at the copies; lists,
        // arrays and serializable classes inside the script get their own copies
        static void Remap(object c, Dictionary<Object, Object> map, int depth = 4)
        {
            for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v == null) continue;
                    Type vt = v.GetType();
                    if (depth > 0 && vt.IsClass && vt.IsSerializable && !(v is Object) && !(v is string) && !(v is Array)
                        && !(v is Delegate) && !vt.IsGenericType && vt.Assembly != typeof(object).Assembly && !f.IsInitOnly)
                    {
                        object own = memberwiseClone.Invoke(v, null);
                        Remap(own, map, depth - 1);
                        f.SetValue(c, own);
                    }
                    else if (v is Object o)
                    {
                        if (map.TryGetValue(o, out var n)) f.SetValue(c, n);
                    }
                    else if (v is Delegate d)
                    {
                        // a serialized call (an EventDelegate's) names its target: the copy's
                        if (d.Target is Object dt && map.TryGetValue(dt, out var nt))
                            f.SetValue(c, Delegate.CreateDelegate(d.GetType(), nt, d.Method));
                    }
                    else if (v is Array arr)
                    {
                        var copy = (Array)arr.Clone();
                        for (int i = 0; i < copy.Length && copy.Rank == 1; i++)
                        {
                            object e = copy.GetValue(i);
                            if (e is Object eo && map.TryGetValue(eo, out var ne)) copy.SetValue(ne, i);
                            else if (depth > 0 && e != null && e.GetType().IsClass && e.GetType().IsSerializable && !(e is string) && !(e is Object))
                            {
                                // a serializable entry (an EventDelegate's parameter) is the copy's own
                                object own = memberwiseClone.Invoke(e, null);
                                Remap(own, map, depth - 1);
                                copy.SetValue(own, i);
                            }
                        }
                        f.SetValue(c, copy);
                    }
                    else if (v is System.Collections.IList list && v.GetType().IsGenericType
                             && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                    {
                        var copy = (System.Collections.IList)Activator.CreateInstance(v.GetType());
                        foreach (var e in list)
                        {
                            object own = e;
                            if (e is Object eo && map.TryGetValue(eo, out var ne)) own = ne;
                            else if (depth > 0 && e != null && e.GetType().IsClass && e.GetType().IsSerializable && !(e is string) && !(e is Object))
                            {
                                // a serializable entry (an EventDelegate) is the copy's own
                                own = memberwiseClone.Invoke(e, null);
                                Remap(own, map, depth - 1);
                            }
                            copy.Add(own);
                        }
                        f.SetValue(c, copy);
                    }
                }
            }
        }

        internal void DestroyTree()
        {
            if (destroyed) return;
            if (activeSent)
            {
                // the tree goes inactive first (OnDisable), then each part is destroyed (OnDestroy)
                selfActive = false;
                UpdateActivation();
            }
            foreach (var child in ownTransform.children.ToArray())
                child.gameObject.DestroyTree();
            foreach (var c in components.ToArray())
                if (!(c is Transform)) RemoveComponent(c);
            ownTransform.AttachTo(null);
            ownTransform.destroyed = true;
            destroyed = true;
            EngineLoop.Unregister(this);
        }
    }
}
