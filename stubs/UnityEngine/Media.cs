// Stand-in for the Unity engine: placeholder art, clips and sounds. Nothing is drawn or heard; a
// clip has a name and a length, and plays for that long in game time.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Sprite : Object
    {
        /// <summary>
        /// Every sprite here has zero-size bounds at the origin, while Unity gives the bounds of
        /// the sprite's own rectangle.
        /// </summary>
        public Bounds bounds { get { return new Bounds(Vector3.zero, Vector3.zero); } }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        public Texture mainTexture { get; set; }
        /// <summary>
        /// Textures are kept by name apart from mainTexture, so setting the main texture's property
        /// name here leaves mainTexture unchanged, while in Unity both refer to the same slot.
        /// </summary>
        public void SetTexture(string name, Texture value) { _textures[name] = value; }
    }

    public class Renderer : Component
    {
        Material _material;
        public bool enabled { get; set; } = true;

        /// <summary>This renderer's own material, made on first use as Unity does.</summary>
        public Material material { get { return _material ?? (_material = new Material { name = name + " (Instance)" }); } set { _material = value; } }
    }

    public class SkinnedMeshRenderer : Renderer { }

    /// <summary>A particle effect; nothing is drawn, so stopping it has nothing to stop.</summary>
    public class ParticleSystem : Component
    {
        public void Stop() { }
    }

    public class AudioClip : Object
    {
        public AudioClip() { }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
        public float length { get; private set; } = 1f;
    }

    public class AudioSource : Behaviour, IFrameTicked
    {
        float _playedFor;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; _playedFor = 0; }

        void IFrameTicked.Tick(float deltaTime)
        {
            if (!isPlaying || loop) return;
            _playedFor += deltaTime;
            if (clip == null || _playedFor >= clip.length) isPlaying = false;
        }
    }

    public class AnimationClip : Object
    {
        public AnimationClip() { }
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }
        public float length { get; private set; } = 1f;
    }

    public class AnimationState
    {
        public AnimationClip clip;
        public string name;
        public float speed = 1f;
        public float time;
        public bool enabled;
        public float length { get { return clip.length; } }
    }

    public class Animation : Behaviour, IFrameTicked, IEnumerable
    {
        /// <summary>The clips, as the placeholder gives them (name:length).</summary>
        public List<AnimationClip> clips = new List<AnimationClip>();
        List<AnimationState> _states;

        List<AnimationState> States
        {
            get
            {
                if (_states == null || _states.Count != clips.Count)
                    _states = clips.Select(c => new AnimationState { clip = c, name = c.name }).ToList();
                return _states;
            }
        }


        public AnimationState this[string name] { get { return States.FirstOrDefault(s => s.name == name); } }

        public AnimationClip GetClip(string name) { return this[name]?.clip; }

        public bool isPlaying { get { return States.Any(s => s.enabled); } }

        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

        public bool Play(string name)
        {
            AnimationState s = this[name];
            if (s == null) return false;
            foreach (AnimationState other in States) other.enabled = false;
            s.enabled = true;
            s.time = 0;
            return true;
        }

        public void CrossFade(string name) { Play(name); }
        /// <summary>
        /// fadeLength is ignored: the named clip starts at once and all the others stop, where
        /// Unity blends between them over that time. Animator.CrossFade below likewise ignores
        /// transitionDuration.
        /// </summary>
        public void CrossFade(string name, float fadeLength) { Play(name); }
        public void Stop() { foreach (AnimationState s in States) s.enabled = false; }
        public void Stop(string name) { AnimationState s = this[name]; if (s != null) s.enabled = false; }

        void IFrameTicked.Tick(float deltaTime)
        {
            foreach (AnimationState s in States.Where(s => s.enabled))
            {
                s.time += deltaTime * s.speed;
                if (s.time >= s.length) s.enabled = false;
            }
        }

        public IEnumerator GetEnumerator() { return States.ToArray().GetEnumerator(); }
    }

    public class Animator : Behaviour
    {
        /// <summary>The states it knows, as the placeholder gives them (name:length).</summary>
        public List<AnimationClip> clips = new List<AnimationClip>();
        /// <summary>The state last played or faded to.</summary>
        public string CurrentState { get; private set; }

        public void Play(string stateName) { CurrentState = stateName; }
        public void CrossFade(string stateName, float transitionDuration) { CurrentState = stateName; }
    }
}
