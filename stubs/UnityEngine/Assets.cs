// Stand-in for the Unity engine's assets and plain-state components (TextAsset, Sprite, Texture,
// AudioClip, Material, Renderer, SpriteRenderer, AudioSource, Animator, ParticleSystem, Camera,
// 2D physics bodies and colliders). Not Unity itself: nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset(string text) { content = text; }
        public string text { get { return content; } }
    }

    public class Texture : Object
    {
        public int width, height;
    }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Rect textureRect { get { return rect; } }
        /// <summary>
        /// Unity gives bounds in world units (pixels divided by pixels per unit), centred on the
        /// pivot. Here the size is the rect in pixels and the centre stays zero.
        /// </summary>
        public Bounds bounds { get { return new Bounds { size = new Vector3(rect.width, rect.height, 0) }; } }

        /// <summary>
        /// The pivot is ignored here, while Unity uses it to place the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }

        /// <summary>A sprite the size that the PNG header gives.</summary>
        internal static Sprite FromPng(string name, byte[] png)
        {
            int w = 0, h = 0;
            if (png.Length >= 24) { w = BigEndian(png, 16); h = BigEndian(png, 20); }
            return new Sprite { name = name, texture = new Texture2D(w, h) { name = name }, rect = new Rect(0, 0, w, h) };
        }
        static int BigEndian(byte[] b, int i) { return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]; }
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Vector3 extents { get { return size * 0.5f; } }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class Material : Object
    {
        public int renderQueue = 3000;
        public Color color = Color.white;
        public Texture mainTexture;
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetTexture(string prop, Texture t) { textures[prop] = t; }
        public Texture GetTexture(string prop) { return textures.TryGetValue(prop, out var t) ? t : null; }
        public void SetFloat(string prop, float v) { floats[prop] = v; }
        public float GetFloat(string prop) { return floats.TryGetValue(prop, out var v) ? v : 0f; }
    }

    public class Renderer : Component
    {
        Material mat;
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        /// <summary>
        /// Unity's material getter gives this renderer its own copy of the shared material. Here
        /// material and sharedMaterial are one object.
        /// </summary>
        public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
        public Material sharedMaterial { get { return material; } set { material = value; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;
        public float volume = 1f, pitch = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>The clips played one shot, in order.</summary>
        public readonly List<AudioClip> oneShots = new List<AudioClip>();
        /// <summary>
        /// Play stays playing until Stop or Pause, unlike Unity, where a clip that does not loop
        /// stops at its end.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void PlayOneShot(AudioClip c) { if (c != null) oneShots.Add(c); }
        public void PlayOneShot(AudioClip c, float volumeScale) { PlayOneShot(c); }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        /// <summary>The triggers set, in order.</summary>
        public readonly List<string> triggers = new List<string>();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetTrigger(string name) { triggers.Add(name); }
        public void SetBool(string name, bool v) { parameters[name] = v; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && (bool)v; }
        public void SetInteger(string name, int v) { parameters[name] = v; }
        public void SetFloat(string name, float v) { parameters[name] = v; }
        public void Play(string state) { triggers.Add(state); }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool loop;
        public float duration = 1f, playbackSpeed = 1f, startSpeed, startSize = 1f, startLifetime = 1f;
        public Color startColor = Color.white;
        public bool playOnAwake = true;
        public bool isStopped { get { return !isPlaying; } }
        public bool IsAlive() { return isPlaying; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void Clear() { }
    }

    public class Camera : Behaviour
    {
        public float depth, orthographicSize = 5f;
        public Color backgroundColor = Color.black;
        /// <summary>
        /// Any camera is returned here, while Unity's Camera.main returns only an enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
    }

    public enum ForceMode2D { Force, Impulse }

    /// <summary>Moves its object by its velocity, slowed by its drag, each frame. Collisions are not
    /// solved: whoever plays the physics raises them.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float drag, angularDrag, mass = 1f, gravityScale;
        public bool isKinematic;

        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity += mode == ForceMode2D.Impulse ? force / Mathf.Max(mass, 0.0001f) : force * (Time.fixedDeltaTime / Mathf.Max(mass, 0.0001f));
        }

        internal void Simulate(float dt)
        {
            if (isKinematic || dt <= 0) return;
            transform.position = transform.position + (Vector3)(velocity * dt);
            velocity = velocity * Mathf.Clamp01(1f - drag * dt);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        /// <summary>
        /// Only this object is searched, while Unity also looks up the parents for the body.
        /// </summary>
        public Rigidbody2D attachedRigidbody { get { return GetComponent<Rigidbody2D>(); } }
    }
    public class BoxCollider2D : Collider2D { public Vector2 size = Vector2.one; }
    public class CircleCollider2D : Collider2D { public float radius = 0.5f; }

    public class BoxCollider : Behaviour
    {
        public Vector3 center, size = Vector3.one;
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public Collider2D collider;
        public Rigidbody2D rigidbody;
        public Transform transform { get { return gameObject == null ? null : gameObject.transform; } }
    }
}

namespace UnityEngine
{
    /// <summary>Immediate-mode GUI types that the scripts only hold.</summary>
    public class GUIContent { public string text; }
    public class GUIStyle { }
    public class Font : Object { }
}
