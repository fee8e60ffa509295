// Stand-in for Unity's sprites, renderers and audio. Nothing is drawn or heard: a renderer is
// visible while its position is inside the main camera's view, and an AudioSource is playing for
// the length of the clip it played.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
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
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void SetFloat(string name, float value) => values[name] = value;
        public void SetColor(string name, Color value) => values[name] = value;
        public float GetFloat(string name) => values.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public Color GetColor(string name) => values.TryGetValue(name, out var v) && v is Color c ? c : new Color();
        public void Clear() => values.Clear();
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        public int sortingOrder;
        [NonSerialized] bool wasVisible;
        [NonSerialized] readonly MaterialPropertyBlock block = new MaterialPropertyBlock();

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isVisible => m_Enabled && gameObjectRef.activeInHierarchy && Camera.main != null && Camera.main.Sees(transform.position);

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.values.Clear();
            foreach (var p in block.values) dest.values[p.Key] = p.Value;
        }
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            block.values.Clear();
            foreach (var p in properties.values) block.values[p.Key] = p.Value;
        }

        // Sends OnBecameInvisible to a renderer's object when it leaves the camera's view.
        internal static void UpdateVisibility()
        {
            foreach (var go in EngineLoop.AllGameObjects())
                foreach (var r in go.components.OfType<Renderer>().ToArray())
                {
                    if (r.destroyed) continue;
                    bool visible = r.isVisible;
                    if (r.wasVisible && !visible) EngineLoop.Send(go, "OnBecameInvisible");
                    r.wasVisible = visible;
                }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Canvas : Behaviour { }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    // Plays in real time: isPlaying while the last clip played lasts, or while a looping clip is on.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        [NonSerialized] float playingUntil = -1f;
        [NonSerialized] bool looping;

        public bool isPlaying => looping || Time.realtimeSinceStartup < playingUntil;

        public void Play()
        {
            if (clip == null) return;
            looping = loop;
            playingUntil = Time.realtimeSinceStartup + clip.length;
        }
        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot == null) return;
            playingUntil = Math.Max(playingUntil, Time.realtimeSinceStartup + oneShot.length);
        }
        public void Stop()
        {
            looping = false;
            playingUntil = -1f;
        }
    }
}

namespace UnityEngine
{
    public enum ParticleSystemStopAction { None, Disable, Destroy }

    // Stand-in for Unity's ParticleSystem: nothing is emitted; a system that plays on awake with
    // stopAction Destroy removes its object once its duration has passed.
    public class ParticleSystem : MonoBehaviour
    {
        public float duration = 1f;
        public bool playOnAwake = true;
        public ParticleSystemStopAction stopAction;

        void OnEnable()
        {
            if (playOnAwake) Play();
        }

        public void Play()
        {
            if (stopAction == ParticleSystemStopAction.Destroy) Destroy(gameObject, duration);
        }
    }
}
