// Stand-in for Unity's Animator (engine not rebuilt): triggers play scene-registered placeholder clips whose events are sent as messages; a clip without trigger is the entry state, played on activation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal, UnscaledTime }

    [Serializable]
    internal class AnimClip
    {
        public string trigger, state;
        public float length;
        public (float time, string method)[] events;
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float length { get; internal set; }
        public bool IsName(string name) { return name == state || name == "Base Layer." + state; }
    }

    public class Animator : Behaviour
    {
        internal List<AnimClip> clips = new List<AnimClip>();
        internal AnimClip current;
        internal float t;
        internal int nextEvent;
        public AnimatorUpdateMode updateMode { get; set; }
        public float speed { get; set; } = 1f;

        /// <summary>
        /// Unity's SetTrigger sets a parameter for the state machine and warns on an unknown name;
        /// here the matching clip restarts at once and an unknown name does nothing.
        /// </summary>
        public void SetTrigger(string name)
        {
            var c = clips.Find(x => x.trigger == name);
            if (c != null) Play(c);
        }
        void Play(AnimClip c) { current = c; t = 0; nextEvent = 0; }
        internal void Rebind() { var c = clips.Find(x => x.trigger == null); if (c != null) Play(c); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (current == null) return new AnimatorStateInfo { state = "", length = 1f };
            return new AnimatorStateInfo { state = current.state, length = current.length };
        }

        internal void Advance()
        {
            if (current == null || !enabled || !go.activeInHierarchy) return;
            var c = current;
            t += (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
            while (current == c && c.events != null && nextEvent < c.events.Length && c.events[nextEvent].time <= t && !destroyed)
                go.SendMessage(c.events[nextEvent++].method, null);
        }
    }
}
