// Stand-in for Unity's engine (UnityEngine): the player loop. Engine is this stand-in's own entry
// for the host and the tests (Frame, Run, Reset); Time is Unity's. Lifecycle methods (Awake,
// OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy) are found by name, private ones
// included; coroutines, deferred destroys and Instantiate's deep copy live here too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Fixed step, so every run is repeatable.</summary>
        public const float STEP = 1f / 32f;

        /// <summary>
        /// Time moves only when Engine.Frame counts a frame, at 1/32 second each, so frame 64 reads
        /// 2.0, whereas Unity's Time.time follows the real clock and Time.timeScale.
        /// </summary>
        public static float time { get { return Engine.s_n_frame * STEP; } }
        /// <summary>
        /// This is always 1/32 however long a frame took, whereas Unity's deltaTime is the measured
        /// length of the last frame.
        /// </summary>
        public static float deltaTime { get { return STEP; } }
        public static int frameCount { get { return Engine.s_n_frame; } }
    }

    public static class Engine
    {
        internal static List<GameObject> s_l_objects = new List<GameObject>();
        internal static int s_n_frame;
        static List<Coroutine> s_l_coroutines = new List<Coroutine>();
        static List<KeyValuePair<float, Object>> s_l_destroys = new List<KeyValuePair<float, Object>>();
        static List<KeyValuePair<float, Action>> s_l_scheduled = new List<KeyValuePair<float, Action>>();
        static Dictionary<(Type, string, int), MethodInfo> s_d_methods = new Dictionary<(Type, string, int), MethodInfo>();

        #region Loop
        /// <summary>One frame: Start, Update, coroutines and due calls, LateUpdate, due destroys,
        /// end-of-frame coroutines.</summary>
        public static void Frame()
        {
            s_n_frame++;
            foreach (Component c in ActiveComponents())
            {
                if (!c.m_b_started && IsLive(c)) { c.m_b_started = true; Call(c, "Start"); }
            }
            foreach (Component c in ActiveComponents())
            {
                if (c.m_b_started && IsLive(c)) Call(c, "Update");
            }
            foreach (KeyValuePair<float, Action> kv in s_l_scheduled.ToArray())
            {
                if (kv.Key > Time.time) continue;
                s_l_scheduled.Remove(kv);
                kv.Value();
            }
            foreach (Coroutine co in s_l_coroutines.ToArray())
            {
                if (co.m_b_done || co.m_wait is WaitForEndOfFrame || co.m_n_wait_frame >= s_n_frame) continue;
                if (co.m_wait is WaitForSeconds && co.m_f_wake_time > Time.time + 1e-4f) continue;
                if (co.m_wait is Coroutine && !((Coroutine)co.m_wait).m_b_done) continue;
                Step(co);
            }
            foreach (Component c in ActiveComponents())
            {
                if (c.m_b_started && IsLive(c)) Call(c, "LateUpdate");
            }
            foreach (KeyValuePair<float, Object> kv in s_l_destroys.ToArray())
            {
                if (kv.Key > Time.time + 1e-4f) continue;
                s_l_destroys.Remove(kv);
                DestroyNow(kv.Value);
            }
            foreach (Coroutine co in s_l_coroutines.ToArray())
            {
                if (!co.m_b_done && co.m_wait is WaitForEndOfFrame && co.m_n_wait_frame <= s_n_frame) Step(co);
            }
            s_l_coroutines.RemoveAll(co => co.m_b_done);
        }

        /// <summary>Runs frames until the given seconds have passed.</summary>
        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / Time.STEP - 1e-3);
            for (int i = 0; i < Math.Max(1, n); i++) Frame();
        }

        /// <summary>Destroys every scene object without callbacks and sets time back to 0.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_l_objects)
            {
                go.m_b_destroyed = true;
                foreach (Component c in go.m_l_comps) c.m_b_destroyed = true;
            }
            s_l_objects.Clear();
            s_l_coroutines.Clear();
            s_l_destroys.Clear();
            s_l_scheduled.Clear();
            s_n_frame = 0;
            MasterAudio.ResetState();
            AppStore.AnswerPaidInTests(false);
        }

        /// <summary>Calls act after delay seconds, in the coroutine phase of a frame.</summary>
        public static void Schedule(float delay, Action act)
        {
            s_l_scheduled.Add(new KeyValuePair<float, Action>(Time.time + delay, act));
        }

        static bool IsLive(Component c)
        {
            return !c.m_b_destroyed && c.m_go.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).m_b_enabled);
        }

        static List<Component> ActiveComponents()
        {
            List<Component> l = new List<Component>();
            foreach (GameObject go in s_l_objects)
            {
                if (go.activeInHierarchy) l.AddRange(go.m_l_comps);
            }
            return l;
        }

        internal static IEnumerable<Object> SceneObjectsOfType(Type type)
        {
            foreach (GameObject go in s_l_objects.ToArray())
            {
                if (go.m_b_destroyed) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.m_l_comps.ToArray())
                {
                    if (!c.m_b_destroyed && type.IsInstanceOfType(c)) yield return c;
                }
            }
        }
        #endregion

        #region Lifecycle
        static MethodInfo FindMethod(Type type, string name, int n_params)
        {
            var key = (type, name, n_params);
            MethodInfo mi;
            if (s_d_methods.TryGetValue(key, out mi)) return mi;
            for (Type t = type; t != null && mi == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == n_params) { mi = m; break; }
                }
            }
            s_d_methods[key] = mi;
            return mi;
        }

        static object Invoke(MethodInfo mi, Component c, object[] args)
        {
            try
            {
                return mi.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.ToString());
                return null;
            }
        }

        internal static void Call(Component c, string name)
        {
            MethodInfo mi = FindMethod(c.GetType(), name, 0);
            if (mi != null)
            {
                object r = Invoke(mi, c, null);
                // Any lifecycle method that returns an IEnumerator is run as a coroutine here,
                // Update and LateUpdate included, whereas Unity allows this for Start but rejects
                // an Update or LateUpdate that returns one.
                if (r is IEnumerator && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine((IEnumerator)r);
            }
        }

        /// <summary>Calls the named method with the value (or with none); false when there is none.</summary>
        internal static bool CallMessage(Component c, string name, object value)
        {
            MethodInfo mi = FindMethod(c.GetType(), name, 1);
            if (mi != null && (value == null || mi.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
            {
                Invoke(mi, c, new object[] { value });
                return true;
            }
            mi = FindMethod(c.GetType(), name, 0);
            if (mi == null) return false;
            Invoke(mi, c, null);
            return true;
        }

        internal static void Wake(Component c)
        {
            if (!c.m_b_awoken)
            {
                c.m_b_awoken = true;
                Call(c, "Awake");
            }
            if (!c.m_b_destroyed && c.m_go.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).m_b_enabled)) Call(c, "OnEnable");
        }

        /// <summary>The object's place in the hierarchy became active or inactive.</summary>
        internal static void Activate(GameObject go, bool b_on)
        {
            foreach (Component c in go.m_l_comps.ToArray())
            {
                if (c.m_b_destroyed || go.activeInHierarchy != b_on) continue;
                if (b_on)
                {
                    Wake(c);
                }
                else
                {
                    if (c.m_b_awoken && (!(c is Behaviour) || ((Behaviour)c).m_b_enabled)) Call(c, "OnDisable");
                    StopCoroutines(c);
                }
            }
            foreach (Transform t in go.transform.m_l_children.ToArray())
            {
                if (t.gameObject.m_b_active_self && !t.m_b_destroyed) Activate(t.gameObject, b_on);
            }
        }

        /// <summary>A fresh component's null public list and array fields are made empty, as
        /// Unity's serializer does.</summary>
        internal static void InitSerializedCollections(Component c)
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type ft = f.FieldType;
                if (f.GetValue(c) != null) continue;
                if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
            }
        }
        #endregion

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine();
            co.m_owner = owner;
            co.m_st_routines.Push(routine);
            Step(co);
            if (!co.m_b_done) s_l_coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(Component owner, string invoke = null)
        {
            foreach (Coroutine co in s_l_coroutines)
            {
                if (ReferenceEquals(co.m_owner, owner) && (invoke == null || co.m_str_invoke == invoke)) co.m_b_done = true;
            }
        }

        static void Step(Coroutine co)
        {
            while (co.m_st_routines.Count > 0)
            {
                IEnumerator it = co.m_st_routines.Peek();
                bool b_more = false;
                try
                {
                    b_more = it.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                    co.m_st_routines.Clear();
                    break;
                }
                if (co.m_b_done) return;
                if (!b_more) { co.m_st_routines.Pop(); continue; }
                if (it.Current is IEnumerator) { co.m_st_routines.Push((IEnumerator)it.Current); continue; }
                co.m_wait = it.Current;
                co.m_n_wait_frame = s_n_frame;
                if (it.Current is WaitForSeconds) co.m_f_wake_time = Time.time + ((WaitForSeconds)it.Current).m_f_seconds;
                return;
            }
            co.m_b_done = true;
        }
        #endregion

        #region Create and destroy
        internal static Object Instantiate(Object original, Vector3? position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go_src = original is Component ? ((Component)original).gameObject : (GameObject)original;
            Dictionary<Object, Object> d_map = new Dictionary<Object, Object>(ReferenceComparer.inst);
            GameObject go_root = Clone(go_src, d_map);
            go_root.name = go_src.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> kv in d_map)
            {
                if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, d_map);
            }
            if (position.HasValue)
            {
                go_root.transform.position = position.Value;
                go_root.transform.rotation = rotation;
            }
            if (go_root.activeInHierarchy) Activate(go_root, true);
            return d_map[original];
        }

        static GameObject Clone(GameObject src, Dictionary<Object, Object> d_map)
        {
            GameObject dst = new GameObject(src.name);
            dst.m_b_active_self = src.m_b_active_self;
            d_map[src] = dst;
            d_map[src.transform] = dst.transform;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            foreach (Component c in src.m_l_comps)
            {
                if (c is Transform || c.m_b_destroyed) continue;
                Component c_new = (Component)Activator.CreateInstance(c.GetType(), true);
                dst.Attach(c_new);
                if (c is Behaviour) ((Behaviour)c_new).m_b_enabled = ((Behaviour)c).m_b_enabled;
                d_map[c] = c_new;
            }
            foreach (Transform t in src.transform.m_l_children)
            {
                if (t.m_b_destroyed) continue;
                Transform t_new = Clone(t.gameObject, d_map).transform;
                t_new.m_parent = dst.transform;
                dst.transform.m_l_children.Add(t_new);
            }
            return dst;
        }

        /// <summary>Copies what Unity serializes: public and [SerializeField] fields (every field of
        /// the stand-ins' own types), references into the copied hierarchy pointed at the copies.</summary>
        static void CopyFields(object src, object dst, Dictionary<Object, Object> d_map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                bool b_stub = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!f.IsPublic && !b_stub && f.GetCustomAttribute<SerializeField>() == null) continue;
                    object v;
                    if (TryCopyValue(f.GetValue(src), f.FieldType, d_map, out v)) f.SetValue(dst, v);
                }
            }
        }

        static bool TryCopyValue(object v, Type ft, Dictionary<Object, Object> d_map, out object r)
        {
            r = v;
            // A null stays null here, whereas Unity's serializer turns a null field of a
            // [Serializable] class type into a new instance. Any struct is copied whole, private
            // fields included, whereas Unity carries over only structs it can serialize.
            if (v == null || ft.IsValueType || ft == typeof(string)) return true;
            if (v is Object)
            {
                Object o;
                if (d_map.TryGetValue((Object)v, out o)) r = o;
                return true;
            }
            if (ft.IsArray || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
                IList src = (IList)v;
                IList dst = ft.IsArray ? (IList)Array.CreateInstance(et, src.Count) : (IList)Activator.CreateInstance(ft);
                for (int i = 0; i < src.Count; i++)
                {
                    object e;
                    TryCopyValue(src[i], et, d_map, out e);
                    if (ft.IsArray) dst[i] = e; else dst.Add(e);
                }
                r = dst;
                return true;
            }
            if (!ft.IsDefined(typeof(SerializableAttribute)) || ft.GetConstructor(Type.EmptyTypes) == null) return false;
            r = Activator.CreateInstance(ft);
            CopyFields(v, r, d_map);
            return true;
        }

        internal static void DestroyLater(Object obj, float t)
        {
            if (!ReferenceEquals(obj, null)) s_l_destroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_b_destroyed) return;
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (c is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + c.name + "'.");
                return;
            }
            if (c != null)
            {
                if (c.m_b_awoken && IsLive(c)) Call(c, "OnDisable");
                if (c.m_b_awoken) Call(c, "OnDestroy");
                c.m_b_destroyed = true;
                c.m_go.m_l_comps.Remove(c);
                StopCoroutines(c);
                return;
            }
            if (go == null || go.m_b_asset)
            {
                Resources.Forget(obj);
                obj.m_b_destroyed = true;
                return;
            }
            if (go.activeInHierarchy) Activate(go, false);
            Transform p = go.transform.m_parent;
            if (!ReferenceEquals(p, null)) p.m_l_children.Remove(go.transform);
            go.transform.m_parent = null;
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Component c in go.m_l_comps.ToArray())
            {
                if (c.m_b_awoken && !(c is Transform)) Call(c, "OnDestroy");
                c.m_b_destroyed = true;
                StopCoroutines(c);
            }
            foreach (Transform t in go.transform.m_l_children.ToArray()) MarkDestroyed(t.gameObject);
            go.m_b_destroyed = true;
            s_l_objects.Remove(go);
        }
        #endregion

        sealed class ReferenceComparer : IEqualityComparer<Object>
        {
            public static readonly ReferenceComparer inst = new ReferenceComparer();
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }
    }
}
