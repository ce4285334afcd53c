// Stand-in of the Unity engine (not Unity's code): physics, animation, drawing and sound components.
// Nothing is drawn or heard; contacts come only from the host side.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public float mass = 1f;
        public Vector3 velocity;

        /// <summary>
        /// Velocity changes at once by force times the fixed step over mass, and isKinematic is
        /// ignored; Unity instead applies the force during the next physics step and does not move
        /// a kinematic body with it.
        /// </summary>
        public void AddForce(Vector3 force) => velocity += force * Time.fixedDeltaTime / mass;
        /// <summary>
        /// Empty here, so no spin results; Unity applies the torque about the body's local axes.
        /// </summary>
        public void AddRelativeTorque(Vector3 torque) { }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    public class MeshCollider : Collider { }

    public class Collision
    {
        public GameObject gameObject;
        public Collider collider;
    }

    // Animation events are data that the scene gives: when parameter P is set to V, message M is sent after S seconds.
    public class Animator : Behaviour
    {
        public float speed = 1f;
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        readonly List<(string parameter, bool value, string message, float seconds)> events = new List<(string, bool, string, float)>();

        public void AddEvent(string parameter, bool value, string message, float seconds) => events.Add((parameter, value, message, seconds));

        public bool GetBool(string name) => parameters.TryGetValue(name, out bool v) && v;
        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
            Fire(name, value);
        }
        public void SetTrigger(string name) => Fire(name, true);
        /// <summary>
        /// Empty here, so no state changes and no events fire; Unity switches to the named state.
        /// </summary>
        public void Play(string stateName) { }

        void Fire(string parameter, bool value)
        {
            foreach (var e in events.Where(e => e.parameter == parameter && e.value == value && isActiveAndEnabled))
                Engine.StartCoroutine(this, Engine.Later(e.seconds / speed, () => gameObject.SendMessage(e.message)));
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main => Engine.Live().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        // A plain perspective mapping from the camera's position, looking along +z.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float k = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * position.z / (Screen.height * 0.5f);
            return transform.position + new Vector3((position.x - Screen.width * 0.5f) * k, (position.y - Screen.height * 0.5f) * k, position.z);
        }
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Sprite : Object { }
    public class Font : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.TryGetValue(name, out Texture t) ? t : null;
    }

    public class Renderer : Component
    {
        [NonSerialized] Material instance;
        public Material material => instance ?? (instance = new Material());
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Empty here, so nothing is emitted; Unity starts the particle system.
        /// </summary>
        public void Play() { }
    }

    public static class Gizmos
    {
        public static readonly List<(Vector3 center, float radius, Color color)> drawn = new List<(Vector3, float, Color)>();
        public static Color color { get; set; } = Color.white;
        public static void DrawWireSphere(Vector3 center, float radius) => drawn.Add((center, radius, color));
    }

    public class AudioClip : Object
    {
        public float length { get; }
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        [NonSerialized] float startedAt = -1f;

        public bool isPlaying => startedAt >= 0f && clip != null && (loop || Time.unscaledTime - startedAt < clip.length);
        public void Play() => startedAt = Time.unscaledTime;
        public void Stop() => startedAt = -1f;
    }
}
