// Stand-in for the Unity engine: Animator, audio, particles, renderers, meshes and resources. They
// hold the values the game gives them; nothing is drawn or played. An Animator remembers its flags
// and triggers and runs the animation events that the scene ties to them.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private struct AnimationEvent { public string Parameter; public Action Action; public float Delay; }

        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private readonly List<string> _triggers = new List<string>();
        private List<AnimationEvent> _events = new List<AnimationEvent>();

        /// <summary>Every trigger set so far, in order.</summary>
        public IList<string> Triggers { get { return _triggers; } }

        public bool GetBool(string name) { return _bools.TryGetValue(name, out var value) && value; }

        /// <summary>Whether the controller has this flag (the scene declares its flags by setting them).</summary>
        public bool HasBool(string name) { return _bools.ContainsKey(name); }

        public void SetBool(string name, bool value)
        {
            bool changed = GetBool(name) != value;
            _bools[name] = value;
            if (value && changed) Fire(name);
        }

        public void SetTrigger(string name)
        {
            _triggers.Add(name);
            Fire(name);
        }

        /// <summary>An animation event: the clip that the flag or trigger starts (or, for "", the
        /// clip played when the object is enabled) calls the action after the delay.</summary>
        public void AddEvent(string parameter, Action action, float delay = 0f)
        {
            _events.Add(new AnimationEvent { Parameter = parameter, Action = action, Delay = delay });
        }

        void Fire(string parameter)
        {
            foreach (var e in _events.ToArray())
                if (e.Parameter == parameter) Engine.After(e.Delay, e.Action);
        }

        internal override void OnEnabled() { Fire(""); }

        internal override void CopyFrom(Component source, Func<object, object> remap)
        {
            var from = (Animator)source;
            foreach (var pair in from._bools) _bools[pair.Key] = pair.Value;
            _events = new List<AnimationEvent>();
            foreach (var e in from._events)
                _events.Add(new AnimationEvent { Parameter = e.Parameter, Action = (Action)remap(e.Action), Delay = e.Delay });
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        private Material _material;
        public Material material { get { return _material ?? (_material = new Material()); } }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Mesh : Object
    {
        public Vector2[] uv = new Vector2[0];
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        /// <summary>A text file of the Resources folder beside the program, by name without extension.</summary>
        public static T Load<T>(string path) where T : Object
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (typeof(T) != typeof(TextAsset) || !File.Exists(file)) return null;
            return (T)(Object)new TextAsset(File.ReadAllText(file));
        }
    }
}
