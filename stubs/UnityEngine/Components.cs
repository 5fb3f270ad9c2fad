// Stand-in for the Unity engine (not Unity's code): physics bodies without gravity or collision
// solving, colliders, camera, sound, rendering assets, PlayerPrefs and the log. What a person
// would notice (a sound, a vibration) is logged as one line.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }

    /// <summary>Forces and torques added in a step change velocity and angular velocity by amount ÷
    /// mass × step; velocity moves the transform, angular velocity turns it; constraints zero what
    /// they freeze.</summary>
    public class Rigidbody : Component
    {
        public float mass = 1;
        public Vector3 velocity, angularVelocity;
        public RigidbodyConstraints constraints;
        public CollisionDetectionMode collisionDetectionMode;
        Vector3 force, torque;

        public bool freezeRotation
        {
            get => (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation;
            set
            {
                if (value)
                {
                    constraints |= RigidbodyConstraints.FreezeRotation;
                    angularVelocity = Vector3.zero;
                }
                else constraints &= ~RigidbodyConstraints.FreezeRotation;
            }
        }

        public void AddForce(Vector3 amount) => force += amount;
        public void AddTorque(Vector3 amount) => torque += amount;

        internal void Step(float dt)
        {
            velocity += force / mass * dt;
            angularVelocity += torque / mass * dt;
            force = torque = Vector3.zero;
            velocity = Freeze(velocity, RigidbodyConstraints.FreezePositionX);
            angularVelocity = Freeze(angularVelocity, RigidbodyConstraints.FreezeRotationX);
            transform.position += velocity * dt;
            float speed = angularVelocity.magnitude;
            if (speed > 0)
                transform.rotation = Quaternion.AngleAxis(speed * dt * 180 / (float)Math.PI, angularVelocity) * transform.rotation;
        }

        Vector3 Freeze(Vector3 v, RigidbodyConstraints xFlag)
        {
            int x = (int)xFlag;
            if (((int)constraints & x) != 0) v.x = 0;
            if (((int)constraints & x * 2) != 0) v.y = 0;
            if (((int)constraints & x * 4) != 0) v.z = 0;
            return v;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class SphereCollider : Collider { }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class Collision
    {
        public Collision(Collider other) { collider = other; }
        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
    }

    /// <summary>
    /// Only each collider's transform position is tested against the radius, not the collider's
    /// shape as in Unity, so a large box that reaches into the sphere from a centre outside it is
    /// missed.
    /// </summary>
    public static class Physics
    {
        /// <summary>Enabled colliders of active objects on the masked layers whose position lies within
        /// the radius.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Host.All().Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.components.OfType<Collider>())
                .Where(c => c.enabled && Vector3.Distance(c.transform.position, position) <= radius).ToArray();
    }

    public static class LayerMask
    {
        static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        /// <summary>The built-in layers keep Unity's numbers; the project's own layers get numbers from
        /// 8 in the order they are first named.</summary>
        public static int NameToLayer(string layerName)
        {
            // Unity returns -1 for a layer name that isn't defined; here any unknown name becomes
            // a new layer.
            int i = layers.IndexOf(layerName);
            if (i >= 0) return i;
            layers.Add(layerName);
            return layers.Count - 1;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float farClipPlane = 1000;
    }

    /// <summary>Animations aren't played here.</summary>
    public class Animator : Behaviour
    {
        public void SetTrigger(string name) { }
        public void SetBool(string name, bool value) { }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Debug.Log("sound: " + clip?.name);
        public void Stop() => Debug.Log("sound stops: " + name);
    }

    public static class Handheld
    {
        public static void Vibrate() => Debug.Log("vibrate");
    }

    /// <summary>
    /// Here color and SetColor("_Color", …) are stored separately, while in Unity color is that
    /// same property.
    /// </summary>
    public class Material : Object
    {
        public Color color = Color.white;
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : Color.white;
    }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystemRenderer : Renderer { }

    public static class RenderSettings
    {
        public static Material skybox = new Material();
    }

    /// <summary>
    /// Values are kept in memory for the process only, while Unity writes PlayerPrefs to disk.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteAll() => ints.Clear();
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Raise(string message, LogType type) => logMessageReceived?.Invoke(message, "", type);
    }

    public static class Debug
    {
        /// <summary>
        /// Unlike Unity, nothing is written to a console: only handlers of
        /// Application.logMessageReceived see the message.
        /// </summary>
        public static void Log(object message) => Application.Raise(message?.ToString(), LogType.Log);
        public static void LogException(Exception exception) =>
            Application.Raise(exception.GetType().Name + ": " + exception.Message, LogType.Exception);
    }
}
