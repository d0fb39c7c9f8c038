// Stand-in for Unity's Animator (engine not rebuilt): triggers play scene-registered placeholder clips whose events are sent as messages; a clip without trigger is the entry state, played on activation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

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
        public float normalizedTime { get; internal set; }
        public int shortNameHash { get { return (state ?? "").GetHashCode(); } }
        public bool IsName(string name) { return name == state || name == "Base Layer." + state; }
    }

    public class Animator : Behaviour
    {
        internal List<AnimClip> clips = new List<AnimClip>();
        internal AnimClip current;
        internal float t;
        internal int nextEvent;
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        public AnimatorUpdateMode updateMode { get; set; }
        public float speed { get; set; } = 1f;

        public void SetTrigger(string name)
        {
            var c = clips.Find(x => x.trigger == name);
            if (c != null) Play(c);
        }
        public void ResetTrigger(string name) { }
        public void Play(string stateName) { Play(stateName, 0); }
        public void Play(string stateName, int layer)
        {
            var c = clips.Find(x => x.state == stateName);
            if (c != null) Play(c);
        }
        void Play(AnimClip c) { current = c; t = 0; nextEvent = 0; }
        internal void Rebind() { var c = clips.Find(x => x.trigger == null); if (c != null) Play(c); }

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && (bool)v; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out var v) ? (int)v : 0; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out var v) ? (float)v : 0f; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (current == null) return new AnimatorStateInfo { state = "", length = 1f };
            return new AnimatorStateInfo { state = current.state, length = current.length, normalizedTime = current.length > 0 ? t / current.length : 1f };
        }

        internal void Advance()
        {
            if (current == null || !enabled || !go.activeInHierarchy) return;
            var c = current;
            t += (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
            while (current == c && c.events != null && nextEvent < c.events.Length && c.events[nextEvent].time <= t && !destroyed)
                go.SendMessage(c.events[nextEvent++].method);
        }
    }
}
