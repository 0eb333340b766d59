// Stand-in for Unity's engine (UnityEngine): the object model - Object, GameObject, Component,
// Behaviour and MonoBehaviour. Written for this project from its callers; no renderer, no physics.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string m_name = string.Empty;
        internal bool m_b_destroyed;

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_b_destroyed;
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object o)
        {
            return o is Object && this == (Object)o || o == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static Object Instantiate(Object original)
        {
            return Engine.Instantiate(original, null, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Instantiate(original, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Instantiate(original, null, Quaternion.identity);
        }

        /// <summary>Destroys at the end of the frame, or t seconds later.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            Engine.DestroyLater(obj, t);
        }

        public static void DestroyObject(Object obj, float t = 0f)
        {
            Engine.DestroyLater(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        /// <summary>There is one scene that is never unloaded, so every object already survives.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        /// <summary>Scene objects only; unlike Unity, inactive ones are found too.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.SceneObjectsOfType(type)) return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> l = new List<T>();
            foreach (Object o in Engine.SceneObjectsOfType(typeof(T))) l.Add((T)o);
            return l.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> m_l_comps = new List<Component>();
        internal bool m_b_active_self = true;
        internal bool m_b_asset;
        Transform m_transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool b_asset)
        {
            this.name = name;
            m_b_asset = b_asset;
            m_transform = new Transform();
            Attach(m_transform);
            if (!b_asset) Engine.s_l_objects.Add(this);
        }

        public Transform transform { get { return m_transform; } }

        public bool activeSelf { get { return m_b_active_self; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_b_active_self || m_b_destroyed) return false;
                Transform p = m_transform.m_parent;
                return ReferenceEquals(p, null) || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_b_active_self == value) return;
            bool b_was = activeInHierarchy;
            m_b_active_self = value;
            if (b_was != activeInHierarchy && !m_b_asset) Engine.Activate(this, !b_was);
        }

        internal void Attach(Component c)
        {
            c.m_go = this;
            m_l_comps.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Awake and OnEnable run at once when the object is active, as in Unity.</summary>
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.InitSerializedCollections(c);
            if (!m_b_asset && activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_l_comps)
            {
                if (!c.m_b_destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponents<T>() where T : Component
        {
            List<T> l = new List<T>();
            foreach (Component c in m_l_comps)
            {
                if (!c.m_b_destroyed && c is T) l.Add((T)c);
            }
            return l.ToArray();
        }

        /// <summary>Calls the method on every MonoBehaviour of an active object; a message no one
        /// receives is logged as an error.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            bool b_received = false;
            foreach (Component c in m_l_comps.ToArray())
            {
                if (c.m_b_destroyed || !(c is MonoBehaviour)) continue;
                b_received |= Engine.CallMessage(c, methodName, value);
            }
            if (!b_received) Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }

        /// <summary>The first active scene object of that name.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.s_l_objects.ToArray())
            {
                // A name containing '/' is matched here only as a whole object name, whereas Unity
                // reads it as a path down the transform hierarchy.
                if (go.name == name && go.activeInHierarchy) return go;
            }
            return null;
        }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
    }

    public class Component : Object
    {
        internal GameObject m_go;
        internal bool m_b_awoken;
        internal bool m_b_started;

        public GameObject gameObject { get { return m_go; } }
        public Transform transform { get { return m_go.transform; } }

        public override string name
        {
            get { return m_go.name; }
            set { m_go.name = value; }
        }

        public T GetComponent<T>() where T : Component
        {
            return m_go.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return m_go.GetComponent(type);
        }

        public void SendMessage(string methodName, object value = null)
        {
            m_go.SendMessage(methodName, value);
        }

        public Rigidbody rigidbody { get { return m_go.rigidbody; } }
        public Collider collider { get { return m_go.collider; } }
        public ParticleSystem particleSystem { get { return m_go.particleSystem; } }
        public Camera camera { get { return m_go.camera; } }
        public Animation animation { get { return m_go.animation; } }
        public Renderer renderer { get { return m_go.renderer; } }
    }

    public class Behaviour : Component
    {
        internal bool m_b_enabled = true;

        public bool enabled
        {
            get { return m_b_enabled; }
            set
            {
                if (m_b_enabled == value) return;
                m_b_enabled = value;
                if (m_b_awoken && m_go.activeInHierarchy) Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine at once up to its first yield, as Unity does.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!m_go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this);
        }

        /// <summary>Calls the named method, private ones included, time seconds later.</summary>
        public void Invoke(string methodName, float time)
        {
            Coroutine co = StartCoroutine(CoInvoke(methodName, time));
            if (co != null) co.m_str_invoke = methodName;
        }

        /// <summary>Drops the pending invokes of the named method.</summary>
        public void CancelInvoke(string methodName)
        {
            Engine.StopCoroutines(this, methodName);
        }

        IEnumerator CoInvoke(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.CallMessage(this, methodName, null);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_f_seconds;

        public WaitForSeconds(float seconds)
        {
            m_f_seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal Stack<IEnumerator> m_st_routines = new Stack<IEnumerator>();
        internal object m_wait;
        internal float m_f_wake_time;
        internal int m_n_wait_frame;
        internal bool m_b_done;
        internal string m_str_invoke;
    }
}
