// Stand-in for the GAF Unity plug-in's movie clip (GAF.Core): plays a placeholder timeline set by the scene.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GAFInternal.Core;
using GAFInternal.Objects;
using UnityEngine;

namespace GAF
{
}

namespace GAF.Animation.Modifiers
{
}

namespace GAF.Objects
{
    public class GAFObject : GAFBehaviour
    {
    }
}

namespace GAF.Core
{
    public class GAFSequence
    {
        public string name;
        public uint start, end;
        public bool loop;
    }

    public class GAFAsset
    {
        public void dropLoadedTexturesReferences()
        {
        }
    }

    // Frame numbers (currentFrameNumber, internalFrameNumber, goto*, triggers) are absolute timeline frames, 1..framesCount.
    public class GAFMovieClip : GAFBaseClip, IGAFMovieClip
    {
        class Playhead
        {
            public int sequence;
            public uint frame;
            public bool playing = true;
            public float time;
            public readonly List<(Action<GAFBaseClip> callback, uint frame)> triggers = new List<(Action<GAFBaseClip>, uint)>();
            public Action<IGAFMovieClip> onStop;
            public GAFBaseObjectsManager objects;
        }

        static readonly ConditionalWeakTable<GAFMovieClip, Playhead> playheads = new ConditionalWeakTable<GAFMovieClip, Playhead>();

        public uint framesCount = 30;
        public List<GAFSequence> sequences = new List<GAFSequence>();
        public List<GAFInternal.Data.GAFObjectData> canvasObjects = new List<GAFInternal.Data.GAFObjectData>();
        public readonly GAFAsset asset = new GAFAsset();

        public void setTimeline(uint framesCount, params (string name, uint start, uint end, bool loop)[] sequences)
        {
            this.framesCount = framesCount;
            this.sequences = new List<GAFSequence>();
            foreach (var s in sequences)
                this.sequences.Add(new GAFSequence { name = s.name, start = s.start, end = s.end, loop = s.loop });
            p.sequence = 0;
            p.frame = Seqs[0].start;
        }

        public void addCanvasObject(uint id, string name, ObjectBehaviourType behaviourType, params GAFInternal.Data.GAFObjectStateData[] states)
        {
            canvasObjects.Add(new GAFInternal.Data.GAFObjectData { id = id, name = name, behaviourType = behaviourType, states = states });
        }

        List<GAFSequence> Seqs
        {
            get
            {
                if (sequences == null || sequences.Count == 0)
                    sequences = new List<GAFSequence> { new GAFSequence { name = "Default", start = 1, end = framesCount, loop = true } };
                return sequences;
            }
        }

        Playhead p
        {
            get
            {
                return playheads.GetValue(this, c => new Playhead { frame = c.Seqs[0].start });
            }
        }

        public event Action<IGAFMovieClip> on_stop_play
        {
            add { p.onStop += value; }
            remove { p.onStop -= value; }
        }

        public GAFSequence currentSequence
        {
            get { return Seqs[Math.Min(p.sequence, Seqs.Count - 1)]; }
        }

        public uint currentFrameNumber
        {
            get { return p.frame; }
        }

        public uint internalFrameNumber
        {
            get { return p.frame; }
        }

        public uint getFramesCount()
        {
            return framesCount;
        }

        public uint getCurrentSequenceIndex()
        {
            return (uint)p.sequence;
        }

        public string sequenceIndexToName(uint index)
        {
            return index < Seqs.Count ? Seqs[(int)index].name : null;
        }

        public void play()
        {
            p.playing = true;
        }

        public void stop()
        {
            p.playing = false;
        }

        public void gotoAndStop(uint frameNumber)
        {
            goTo(frameNumber);
            p.playing = false;
        }

        public void gotoAndPlay(uint frameNumber)
        {
            goTo(frameNumber);
            p.playing = true;
        }

        void goTo(uint frameNumber)
        {
            GAFSequence s = currentSequence;
            p.frame = Math.Clamp(frameNumber, s.start, s.end);
            p.time = 0f;
            pushState(false);
        }

        public void setSequence(string sequenceName, bool playImmediately)
        {
            int i = Seqs.FindIndex(s => s.name == sequenceName);
            if (i < 0)
                return;
            p.sequence = i;
            p.playing = playImmediately;
            goTo(Seqs[i].start);
        }

        public void addTrigger(Action<GAFBaseClip> callback, uint frameNumber)
        {
            p.triggers.Add((callback, frameNumber));
        }

        public void removeAllTriggers()
        {
            p.triggers.Clear();
        }

        public void reload()
        {
            if (p.objects != null)
                p.objects.cleanUp();
            p.objects = null;
            buildObjects();
            goTo(currentSequence.start);
        }

        void Start()
        {
            if (p.objects == null)
                buildObjects();
        }

        void buildObjects()
        {
            if (canvasObjects != null && canvasObjects.Count > 0 && GetComponentInParent<Canvas>() != null)
            {
                p.objects = new GAFBaseObjectsManager(this, canvasObjects);
                pushState(true);
            }
        }

        void pushState(bool refresh)
        {
            if (p.objects != null)
                p.objects.updateToFrame(p.frame, refresh);
        }

        void Update()
        {
            if (!p.playing)
                return;
            p.time += Time.deltaTime;
            float frameTime = 1f / Math.Max(1u, settings.targetFPS);
            while (p.playing && p.time >= frameTime - 1e-5f && enabled && gameObject.activeInHierarchy)
            {
                p.time -= frameTime;
                step();
            }
        }

        void step()
        {
            GAFSequence s = currentSequence;
            if (p.frame < s.end)
                p.frame++;
            else if (s.loop)
                p.frame = s.start;
            else
            {
                p.playing = false;
                if (p.onStop != null)
                    p.onStop(this);
                return;
            }
            pushState(false);
            uint frame = p.frame;
            foreach (var t in p.triggers.ToArray())
                if (t.frame == frame)
                    t.callback(this);
        }

        void OnDestroy()
        {
            if (p.objects != null)
                p.objects.cleanUp();
        }
    }
}
