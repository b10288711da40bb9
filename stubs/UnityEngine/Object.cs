// Stand-in for the Unity engine's Object, GameObject and Component: names, tags, layers, the own
// `active` flag of Unity 3, components by type or name, cloning and destroying.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = string.Empty;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public static Object Instantiate(Object original) { return Cloner.Clone(original); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Cloner.Clone(original);
            Transform t = copy is GameObject ? ((GameObject)copy).transform : ((Component)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        /// <summary>Destroyed at the end of the frame.</summary>
        public static void Destroy(Object o) { if (o) Engine.pendingDestroy.Add(o); }
        public static void DestroyObject(Object o) { Destroy(o); }
        public static void DestroyImmediate(Object o) { Engine.DestroyNow(o); }
        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o is Component ? ((Component)o).gameObject : o as GameObject;
            if (go) go.transform.root.gameObject.keep = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep, prefab;
        public string tag = "Untagged";
        public int layer;
        public bool active = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.owner = this;
            components.Add(c);
            if (c is MonoBehaviour) Engine.Added((MonoBehaviour)c, !prefab);
            return c;
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string typeName)
        {
            foreach (Component c in components) if (!c.destroyed && c.GetType().Name == typeName) return c;
            return null;
        }
        public Component[] GetComponents() { return components.FindAll(c => !c.destroyed).ToArray(); }
        /// <summary>
        /// Children are searched whether they are active or not. Unity's GetComponentInChildren
        /// returns a component only from an active GameObject.
        /// </summary>
        public T GetComponentInChildren<T>() where T : Component
        {
            T c = GetComponent<T>();
            if (c) return c;
            foreach (Transform child in transform)
            {
                c = child.gameObject.GetComponentInChildren<T>();
                if (c) return c;
            }
            return null;
        }

        public void SetActiveRecursively(bool state)
        {
            active = state;
            foreach (Transform child in transform) child.gameObject.SetActiveRecursively(state);
        }

        /// <summary>An active object by name, or by a path from a root object ("GUI/FlightGUI").</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in Engine.Roots())
                {
                    if (root.name != parts[0]) continue;
                    Transform t = root.transform.FindChild(parts[1]);
                    if (t && t.gameObject.active) return t.gameObject;
                }
                return null;
            }
            foreach (GameObject go in Engine.Live()) if (go.name == name && go.active) return go;
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub. Unity throws a
        /// UnityException instead.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in Engine.Live()) if (go.tag == tag && go.active) found.Add(go);
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
        public Component GetComponent(string typeName) { return owner.GetComponent(typeName); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>Copies a hierarchy with its components' field values; references that point inside
    /// the original point inside the copy.</summary>
    static class Cloner
    {
        public static Object Clone(Object original)
        {
            // Only a GameObject or a Component can be cloned here, because any other Object, such
            // as a Material, fails this cast with an InvalidCastException. Unity's Instantiate
            // copies such assets too.
            GameObject root = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(root, null, map);
            copy.name = root.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
            foreach (Object o in map.Values)
                if (o is MonoBehaviour) Engine.Awake((MonoBehaviour)o);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            go.tag = source.tag; go.layer = source.layer; go.active = source.active;
            map[source] = go;
            map[source.transform] = go.transform;
            Transform t = go.transform, s = source.transform;
            t.SetParentLocal(parent);
            t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
            for (int i = 1; i < source.components.Count; i++)
            {
                Component c = (Component)Activator.CreateInstance(source.components[i].GetType());
                c.owner = go;
                go.components.Add(c);
                if (c is MonoBehaviour) Engine.Added((MonoBehaviour)c, false);
                map[source.components[i]] = c;
            }
            foreach (Transform child in s) CopyTree(child.gameObject, t, map);
            return go;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (; type != null && type != typeof(Component) && type != typeof(object); type = type.BaseType)
            {
                if (type == typeof(MonoBehaviour)) continue;
                // Every instance field is copied, including private ones without SerializeField.
                // Unity's Instantiate carries over only serialized fields, so in a Unity clone
                // such a private field starts at its default value, but here it keeps the
                // original's value.
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            Object o = v as Object;
            if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            Type type = v.GetType();
            if (v is Array)
            {
                Array a = (Array)((Array)v).Clone();
                for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i), map), i);
                return a;
            }
            if (type.IsClass && (type.Attributes & TypeAttributes.Serializable) != 0 && type != typeof(string) && !(v is Delegate))
            {
                object copy = Activator.CreateInstance(type);
                CopyFields(v, copy, type, map);
                return copy;
            }
            // A delegate bound to an object inside the copied hierarchy is rebound to that
            // object's copy. Unity does not serialize delegate fields, so they come out null in
            // its clones.
            if (v is Delegate)
            {
                Delegate d = (Delegate)v;
                Object target = d.Target as Object;
                Object m;
                if (!ReferenceEquals(target, null) && map.TryGetValue(target, out m)) return Delegate.CreateDelegate(d.GetType(), m, d.Method);
            }
            return v;
        }
    }
}
