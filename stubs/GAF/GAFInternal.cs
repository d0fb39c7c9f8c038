// Stand-in for the GAF Unity plug-in's internals (GAFInternal.Core/.Data/.Objects) used by the clip and src's canvas objects.
using System.Collections.Generic;
using GAFInternal.Core;
using GAFInternal.Objects;
using UnityEngine;

namespace GAFInternal.Core
{
    public interface IGAFMovieClip
    {
        uint getCurrentSequenceIndex();
        string sequenceIndexToName(uint index);
        void setSequence(string sequenceName, bool playImmediately);
    }

    [System.Serializable]
    public class GAFClipSettings
    {
        public uint targetFPS = 30;
        public float scale = 1f;
        public float pixelsPerUnit = 100f;
        public Vector2 pivotOffset;
        public bool cacheStates;
    }

    public class GAFBehaviour : MonoBehaviour
    {
        public Transform cachedTransform
        {
            get { return transform; }
        }

        public MeshFilter cachedFilter
        {
            get { return GetComponent<MeshFilter>(); }
        }

        public Renderer cachedRenderer
        {
            get { return GetComponent<Renderer>(); }
        }
    }

    public class GAFBaseClip : GAFBehaviour
    {
        public GAFClipSettings settings = new GAFClipSettings();
    }

    public class GAFTransform : MonoBehaviour
    {
        bool local = true, real = true;

        public bool localVisible
        {
            get { return local; }
            set { local = value; apply(); }
        }

        public bool realVisibility
        {
            get { return real; }
            set { real = value; apply(); }
        }

        void apply()
        {
            CanvasRenderer r = GetComponent<CanvasRenderer>();
            if (r != null)
                r.cull = !(local && real);
        }
    }

    public class GAFPair<A, B>
    {
    }

    // The canvas objects of one clip: built as children of the clip, fed the state of each frame.
    public class GAFBaseObjectsManager
    {
        readonly List<(GAFCanvasObjectInternal obj, Data.GAFObjectData data)> objects = new List<(GAFCanvasObjectInternal, Data.GAFObjectData)>();

        public GAFBaseObjectsManager(GAFBaseClip clip, List<Data.GAFObjectData> datas)
        {
            foreach (Data.GAFObjectData data in datas)
            {
                GameObject go = new GameObject(data.name);
                go.transform.SetParent(clip.transform, false);
                go.AddComponent<CanvasRenderer>();
                go.AddComponent<MeshFilter>();
                go.AddComponent<MeshRenderer>();
                GAFCanvasObjectInternal obj = go.AddComponent<GAFCanvasObjectInternal>();
                obj.initialize(data.name, data.behaviourType, clip, this, data);
                obj.reload();
                objects.Add((obj, data));
            }
        }

        public void updateToFrame(uint frame, bool refresh)
        {
            foreach (var o in objects)
                if (o.obj != null)
                    o.obj.updateToState(o.data.stateAt(frame), refresh);
        }

        public void cleanUp()
        {
            foreach (var o in objects)
            {
                if (o.obj != null)
                {
                    o.obj.cleanUp();
                    Object.Destroy(o.obj.gameObject);
                }
            }
            objects.Clear();
        }
    }
}

namespace GAFInternal.Data
{
    public enum GAFObjectType
    {
        Texture
    }

    public class GAFAtlasElementData
    {
        public uint id;
    }

    // One object of a clip's timeline: its state at frame f is states[f - 1] (the last state holds after the end).
    public class GAFObjectData
    {
        public uint id;
        public string name;
        public GAFObjectType type = GAFObjectType.Texture;
        public ObjectBehaviourType behaviourType;
        public bool visible = true;
        public GAFObjectStateData[] states;

        public GAFObjectStateData stateAt(uint frame)
        {
            if (states == null || states.Length == 0)
                return GAFObjectStateData.defaultState;
            return states[System.Math.Min((int)System.Math.Max(frame, 1u) - 1, states.Length - 1)];
        }
    }

    public class GAFObjectStateData
    {
        public float alpha = 1f, a = 1f, b, c, d = 1f;
        public Vector2 localPosition;
        public Vector3[] vertices = new Vector3[4];
        public int zOrder;

        public static GAFObjectStateData defaultState { get; } = new GAFObjectStateData { alpha = 0f };
    }
}

namespace GAFInternal.Objects
{
    public enum ObjectBehaviourType
    {
        Simple,
        Masked,
        Colored
    }

    public interface IGAFBaseObject
    {
    }

    public interface IGAFCanvasObject
    {
        uint objectID { get; }
    }

    public class GAFObjectData
    {
        public GAFObjectData(string name, ObjectBehaviourType behaviourType, GAFBaseClip clip, GAFBaseObjectsManager manager, Data.GAFObjectData data)
        {
            this.name = name;
            this.behaviourType = behaviourType;
            this.clip = clip;
            objectID = data.id;
            type = data.type;
            visible = data.visible;
        }

        public string name { get; }
        public ObjectBehaviourType behaviourType { get; }
        public GAFBaseClip clip { get; }
        public uint objectID { get; }
        public Data.GAFObjectType type { get; }
        public bool visible { get; }
        public Vector2 offset { get; }
        public int atlasCustomElementID { get; set; } = -1;
    }

    public class IGAFCanvasObjectImpl
    {
        protected CanvasRenderer m_CanvasRenderer;
        protected Matrix4x4 m_Matrix = Matrix4x4.identity;
        protected Quaternion m_IdentityQuaternion = Quaternion.identity;
        protected Vector3 m_OneVector = Vector3.one;

        public IGAFCanvasObjectImpl(GAFObjectData data)
        {
            serializedProperties = data;
            currentState = previousState = Data.GAFObjectStateData.defaultState;
            initialVertices = new UIVertex[4];
            initialVertices[1].position = new Vector3(1f, 0f, 0f);
            initialVertices[2].position = new Vector3(1f, -1f, 0f);
            initialVertices[3].position = new Vector3(0f, -1f, 0f);
            tempCanvasVertices = new UIVertex[4];
        }

        public GAFObjectData serializedProperties { get; }
        public CanvasRenderer canvasRenderer
        {
            get { return m_CanvasRenderer; }
        }
        public Data.GAFObjectStateData currentState { get; set; }
        public Data.GAFObjectStateData previousState { get; set; }
        public UIVertex[] initialVertices { get; }
        public UIVertex[] tempCanvasVertices { get; }
        public virtual Material currentMaterial { get; set; }

        public virtual void initialize()
        {
        }

        public virtual void updateToState(Data.GAFObjectStateData state, bool refresh)
        {
            previousState = currentState;
            currentState = state;
        }

        public virtual void cleanUp()
        {
        }
    }

    internal class GAFCanvasMaskedObjectImpl : GAFCanvasObjectImpl
    {
        public GAFCanvasMaskedObjectImpl(GAFCanvasObjectInternal o, GAFCanvasSortingManager m, GAFObjectData d)
            : base(o, m, d)
        {
        }
    }

    // Keeps a clip's canvas objects and, after a sort request, orders them by zOrder (depth via updateZPosition).
    public class GAFCanvasSortingManager : MonoBehaviour
    {
        readonly Dictionary<uint, GAFCanvasObjectImpl> objects = new Dictionary<uint, GAFCanvasObjectImpl>();
        bool sortRequested;

        internal void registerSubObject(uint id, GAFCanvasObjectImpl obj)
        {
            objects[id] = obj;
            sortRequested = true;
        }

        public void unregisterSubObject(uint id)
        {
            objects.Remove(id);
        }

        public void pushSortRequest()
        {
            sortRequested = true;
        }

        void LateUpdate()
        {
            if (!sortRequested)
                return;
            sortRequested = false;
            List<GAFCanvasObjectImpl> sorted = new List<GAFCanvasObjectImpl>(objects.Values);
            sorted.Sort();
            for (int i = 0; i < sorted.Count; i++)
                sorted[i].updateZPosition(-i);
        }
    }
}
