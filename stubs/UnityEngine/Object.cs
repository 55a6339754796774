// Stand-in for the Unity engine (not Unity): the object model the scripts call, hierarchy,
// Instantiate, Destroy and the Find functions, computed for real; it draws nothing.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal string objectName;
        public virtual string name { get => objectName; set => objectName = value; }

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? (object)a == b : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// worldPositionStays is ignored here and the copy always keeps its local offset under the
        /// new parent. Unity keeps the world position when that argument is true.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent, bool worldPositionStays)
        {
            GameObject copy = original.Copy(parent);
            Engine.AwakeNew();
            return copy;
        }

        public static void Destroy(Object o) => Engine.doomed.Add(o);

        public static T FindObjectOfType<T>() where T : Component => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Component =>
            Engine.Active().SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public int layer;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.roots.Add(transform);
        }

        internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        /// <summary>
        /// No Awake runs here, unlike Unity, which calls Awake inside AddComponent on an active
        /// object.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject Find(string name) => Engine.Active().FirstOrDefault(g => g.name == name);

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Active().Where(g => g.tag == tag).ToArray();

        // Calls the method on each script of the object, converting the value to the parameter's type.
        public void SendMessage(string method, object value = null)
        {
            foreach (MonoBehaviour s in components.OfType<MonoBehaviour>().ToList())
            {
                s.Call(method, value);
            }
        }

        internal GameObject Copy(Transform parent)
        {
            GameObject go = new GameObject(name) { layer = layer, tag = tag, activeSelf = activeSelf };
            go.transform.SetParent(parent, false);
            go.transform.local = transform.local;
            foreach (Component c in components.Where(c => !(c is Transform)))
            {
                Component k = c.Clone();
                k.gameObject = go;
                go.components.Add(k);
            }
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.Copy(go.transform);
            }
            return go;
        }

        internal void Kill()
        {
            destroyed = true;
            components.ForEach(c => c.destroyed = true);
            transform.children.ForEach(c => c.gameObject.Kill());
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal virtual Component Clone() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal override Component Clone()
        {
            MonoBehaviour c = (MonoBehaviour)base.Clone();
            c.awoken = c.started = false;
            return c;
        }

        /// <summary>
        /// A script without the named method is silently skipped, and a mismatched argument is
        /// converted, so the string "true" reaches a bool parameter. Unity logs an error when
        /// SendMessage finds no receiver.
        /// </summary>
        internal void Call(string method, object value)
        {
            MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return;
            ParameterInfo[] p = m.GetParameters();
            object[] args = p.Length == 0 ? null
                : new[] { value == null || p[0].ParameterType.IsInstanceOfType(value) ? value : System.Convert.ChangeType(value, p[0].ParameterType) };
            m.Invoke(this, args);
        }

        public void Invoke(string method, float time) => Engine.timers.Add(new Engine.Timer { owner = this, method = method, due = Engine.now + time });

        public void InvokeRepeating(string method, float time, float repeatRate) =>
            Engine.timers.Add(new Engine.Timer { owner = this, method = method, due = Engine.now + time, repeat = repeatRate });

        public void CancelInvoke(string method) => Engine.timers.RemoveAll(t => t.owner == this && t.method == method);

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Timer t = new Engine.Timer { owner = this, routine = routine };
            Engine.timers.Add(t);
            t.Step();
        }
    }

    public class Transform : Component
    {
        internal Vector3 local;
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// Position is only the parent's position plus the local offset, with no rotation or scale,
        /// unlike Unity.
        /// </summary>
        public Vector3 position
        {
            get => parentTransform == null ? local : parentTransform.position + local;
            set => local = parentTransform == null ? value : value - parentTransform.position;
        }

        public Transform parent { get => parentTransform; set => SetParent(value, true); }
        public int childCount => children.Count;
        /// <summary>
        /// Fixed world axes whatever the object's facing, unlike Unity, where these follow the
        /// rotation.
        /// </summary>
        public Vector3 up => Vector3.up;
        public Vector3 forward => Vector3.forward;
        public Vector3 right => Vector3.right;

        public Transform GetChild(int index) => children[index];

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t?.children.FirstOrDefault(c => c.name == part);
            }
            return t;
        }

        internal void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            (parentTransform?.children ?? Engine.roots).Remove(this);
            parentTransform = p;
            (p?.children ?? Engine.roots).Add(this);
            if (worldPositionStays) position = world;
        }
    }
}
