// Stand-in for Unity's Animator and legacy Animation: named states with lengths, timed in game time (Time.time).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public float length { get; private set; }
        internal AnimationClip(string name, float length) { this.name = name; this.length = length; }
    }

    public struct AnimatorClipInfo
    {
        readonly AnimationClip c;
        internal AnimatorClipInfo(AnimationClip clip) { c = clip; }
        public AnimationClip clip { get { return c; } }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        readonly float len, norm;
        internal AnimatorStateInfo(string state, float length, float normalizedTime) { this.state = state; len = length; norm = normalizedTime; }
        public float length { get { return len; } }
        public float normalizedTime { get { return norm; } }
        public bool IsName(string name) { return state != null && (name == state || name == "Base Layer." + state); }
    }

    // A MonoBehaviour here (a Behaviour in Unity) so it hears OnEnable: enabling starts the first state.
    public sealed class Animator : MonoBehaviour
    {
        internal List<AnimationClip> states = new List<AnimationClip>();
        AnimationClip current;
        float since, offset;

        float Elapsed { get { return offset + Time.time - since; } }

        void OnEnable()
        {
            current = null;
            if (states.Count > 0) Go(states[0], 0f);
        }
        void Go(AnimationClip state, float at)
        {
            current = state;
            since = Time.time;
            offset = at;
        }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        // Without a normalized time a state already playing goes on; otherwise it starts there.
        public void Play(string stateName, int layer, float normalizedTime)
        {
            var state = states.Find(s => s.name == stateName || "Base Layer." + s.name == stateName);
            if (state == null)
            {
                Debug.LogWarning("Animator.GotoState: State could not be found: " + stateName);
                return;
            }
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (state == current) return;
                normalizedTime = 0f;
            }
            Go(state, normalizedTime * state.length);
        }

        public void SetTime(double time) { if (current != null) Go(current, (float)time); }

        /// <summary>
        /// The layer index is ignored, since every state sits on one layer here.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (current == null) return new AnimatorStateInfo(null, 0f, 0f);
            return new AnimatorStateInfo(current.name, current.length, current.length > 0 ? Elapsed / current.length : 1f);
        }
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return current == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo(current) };
        }
    }

    // Legacy Animation: clips are not modelled; Play reports whether it could start.
    public sealed class Animation : Behaviour
    {
        /// <summary>
        /// Clips are ignored, so this answers only whether the component is active and enabled;
        /// Unity returns false when there is no default clip.
        /// </summary>
        public bool Play() { return isActiveAndEnabled; }
    }
}
