// Stand-in for Unity's engine (UnityEngine): the built-in components and services the game calls -
// Camera, Animation, Renderer, colliders, Rigidbody, ParticleSystem, Collision, NavMesh, Social,
// Application, Screen, Random, Debug and the attributes. No rendering and no physics simulation:
// trigger and collision messages arrive only when the host or a test sends them.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

    public enum SystemLanguage { Chinese, ChineseTraditional, English, Japanese, Korean, Unknown }

    public static class Application
    {
        /// <summary>The Assets folder copied beside the binaries.</summary>
        public static string dataPath { get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\') + "/Assets"; } }

        /// <summary>Settable, so that a host or a test can stand for another device.</summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
    }

    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public static class Random
    {
        static System.Random s_rnd = new System.Random(0);
        static int s_n_seed;

        public static int seed
        {
            get { return s_n_seed; }
            set { s_n_seed = value; s_rnd = new System.Random(value); }
        }

        /// <summary>min included, max excluded; max itself where max is not above min.</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : s_rnd.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (float)s_rnd.NextDouble() * (max - min);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public float aspect { get { return Screen.width / (float)Screen.height; } }

        /// <summary>Perspective projection: x and y in 0..1 inside the view, z the depth in front.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float f_tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float f_depth = v.z == 0f ? 1e-6f : v.z;
            return new Vector3(v.x / (f_depth * f_tan * aspect) * 0.5f + 0.5f, v.y / (f_depth * f_tan) * 0.5f + 0.5f, v.z);
        }
    }

    /// <summary>No clips are sampled: it keeps what plays.</summary>
    public class Animation : Behaviour
    {
        string m_str_playing;

        public bool isPlaying { get { return m_str_playing != null; } }

        public bool IsPlaying(string name)
        {
            return m_str_playing == name;
        }

        public bool Play(string animation)
        {
            m_str_playing = animation;
            return true;
        }

        public void CrossFade(string animation, float fadeLength = 0.3f)
        {
            m_str_playing = animation;
        }

        public void Stop()
        {
            m_str_playing = null;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        [NonSerialized] Material m_material;

        /// <summary>This renderer's own material, made on first use.</summary>
        public Material material
        {
            get { return m_material ?? (m_material = new Material()); }
        }
    }

    public class Collider : Component
    {
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center = Vector3.zero;

        /// <summary>The world box around the eight transformed corners.</summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 v_min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), v_max = -v_min;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 v = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    v = transform.TransformPoint(v);
                    v_min = Vector3.Min(v_min, v);
                    v_max = Vector3.Max(v_max, v);
                }
                return new Bounds((v_min + v_max) * 0.5f, v_max - v_min);
            }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center = Vector3.zero;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
                return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
            }
        }
    }

    /// <summary>Forces are not simulated; each one changes the velocity as one physics step of
    /// 0.02 s would.</summary>
    public class Rigidbody : Component
    {
        public float mass = 1f;
        public Vector3 velocity = Vector3.zero;
        public Vector3 angularVelocity = Vector3.zero;

        public void AddForce(Vector3 force)
        {
            velocity += force * (0.02f / mass);
        }

        public void AddTorque(Vector3 torque)
        {
            angularVelocity += torque * 0.02f;
        }
    }

    /// <summary>Starts when it is enabled and is alive for its duration.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        float m_f_start_time;

        void OnEnable()
        {
            m_f_start_time = Time.time;
        }

        public bool IsAlive()
        {
            return Time.time < m_f_start_time + duration;
        }
    }

    public class Collision
    {
        public Collision(GameObject go)
        {
            gameObject = go;
        }

        public GameObject gameObject { get; private set; }
    }

    public struct NavMeshHit
    {
        public Vector3 position;
        public bool hit;
    }

    /// <summary>The ground plane y = 0 stands in for the baked mesh.</summary>
    public static class NavMesh
    {
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int allowedMask)
        {
            hit = new NavMeshHit();
            hit.hit = Math.Abs(sourcePosition.y) <= maxDistance;
            if (hit.hit) hit.position = new Vector3(sourcePosition.x, 0f, sourcePosition.z);
            return hit.hit;
        }
    }

    /// <summary>The sign-in service stand-in: no user is ever signed in.</summary>
    public static class Social
    {
        public static ILocalUser localUser { get { return new LocalUser(); } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("Social.ReportProgress " + achievementID + " " + progress);
            callback(localUser.authenticated);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
    }

    public class LocalUser : ILocalUser
    {
        public bool authenticated { get { return false; } }
    }
}
