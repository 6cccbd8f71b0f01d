// Stand-in for the game engine's clip player (UnityEngine.Animation): the clips that the scene
// gives, played, cross-faded and stopped by name. Nothing is drawn; each start and stop is printed.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode
    {
        Once,
        Loop,
        PingPong,
        ClampForever
    }

    public class AnimationState
    {
        public AnimationState(string name, float length, WrapMode wrapMode)
        {
            this.name = name;
            this.length = length;
            this.wrapMode = wrapMode;
        }

        public string name { get; private set; }
        public float length { get; private set; }
        public float time { get; set; }
        public float speed { get; set; } = 1.0F;
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }

        internal bool isPlaying;

        internal AnimationState Copy()
        {
            return (AnimationState)MemberwiseClone();
        }
    }

    /// <summary>
    /// Playing a clip stops the others of its layer; a cross-fade does the same at once. Stopping
    /// rewinds a clip, and a Once clip stops at either end.
    /// </summary>
    public class Animation : Behaviour, IEnumerable
    {
        private List<AnimationState> states = new List<AnimationState>();

        public AnimationState this[string name]
        {
            get { return states.FirstOrDefault(state => state.name == name); }
        }

        /// <summary>
        /// For the scene: a clip of that length.
        /// </summary>
        public void AddClip(string name, float length, WrapMode wrapMode = WrapMode.Once)
        {
            states.Add(new AnimationState(name, length, wrapMode));
        }

        public void Play(string animation)
        {
            Begin(animation, "play");
        }

        public void CrossFade(string animation, float fadeLength)
        {
            Begin(animation, "crossfade");
        }

        public void Stop(string name)
        {
            this[name].isPlaying = false;
            this[name].time = 0.0F;
            Engine.Print("animation", gameObject.name + " stop " + name);
        }

        public bool IsPlaying(string name)
        {
            return this[name].isPlaying;
        }

        public IEnumerator GetEnumerator()
        {
            return states.GetEnumerator();
        }

        internal void Advance(float deltaTime)
        {
            foreach (AnimationState state in states.Where(s => s.isPlaying && enabled))
            {
                state.time += state.speed * deltaTime;

                if (state.wrapMode == WrapMode.Once && (state.time > state.length || state.time < 0.0F))
                {
                    state.isPlaying = false;
                    state.time = 0.0F;
                }
            }
        }

        internal override Component Copy()
        {
            Animation copy = (Animation)base.Copy();
            copy.states = states.Select(state => state.Copy()).ToList();
            return copy;
        }

        private void Begin(string name, string how)
        {
            AnimationState state = this[name];

            foreach (AnimationState other in states.Where(s => s != state && s.layer == state.layer && s.isPlaying))
            {
                other.isPlaying = false;
                other.time = 0.0F;
            }

            state.isPlaying = true;
            Engine.Print("animation", gameObject.name + " " + how + " " + name);
        }
    }
}
