/*
 * Represents one animated object of a clip on a UI canvas, keeping its serialized object data and
 * handing rendering work to an implementation object. initialize stores the data. reload then
 * discards any existing implementation, makes sure the clip has a GAFCanvasSortingManager, and
 * builds a fresh implementation from the factory. State updates and the state and material queries
 * all go through that implementation, and they do nothing or return null until reload has run.
 * Identity comes from the objectID in the serialized data, and cleanUp releases the mesh, the
 * material and the implementation.
 */
using System;
using GAFInternal.Core;
using GAFInternal.Data;
using UnityEngine;

namespace GAFInternal.Objects
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(GAFTransform))]
    [DisallowMultipleComponent]
    [AddComponentMenu("")]
    public class GAFCanvasObjectInternal: GAFBehaviour, IGAFBaseObject, IGAFCanvasObject, IEquatable<IGAFCanvasObject>
    {
        /// <summary>
        /// Raised from Unity's OnWillRenderObject callback, and only when at least one handler is
        /// subscribed.
        /// </summary>
        internal event Action onWillRenderObject;
        
        #region Non-Serialized
        /// <summary>
        /// Not serialized, so after deserialization it stays null until reload runs again, which is
        /// why every user checks it for null.
        /// </summary>
        [NonSerialized]
        [HideInInspector]
        private GAFCanvasObjectImpl m_Impl = null;

        /// <summary>
        /// Filled lazily by the gafTransform getter.
        /// </summary>
        [NonSerialized]
        [HideInInspector]
        private GAFTransform m_GAFTransform = null;
        #endregion

        /// <summary>
        /// The only serialized state, and the source of objectID, name, type, clip and the custom
        /// atlas element ID.
        /// </summary>
        [SerializeField]
        private GAFObjectData m_Data = null;
        
        public GAFCanvasObjectInternal()
        {
        }

        //========================================================================================================================================
        //					INIT/CLEANUP																																
        //========================================================================================================================================
        public void initialize(string _Name, ObjectBehaviourType _BehaviourType, GAFBaseClip _Clip, GAFBaseObjectsManager _Manager, GAFInternal.Data.GAFObjectData _GAFData)
        {
            // Replaces the data without rebuilding the implementation, so reload must follow for
            // m_Impl to use the new values.
            m_Data = new GAFObjectData(_Name, _BehaviourType, _Clip, _Manager, _GAFData);
        }

        public virtual void reload()
        {
            // The old implementation is cleaned up before it is replaced, so its resources are not
            // left behind.
            if (this.m_Impl != null)
            {
                this.m_Impl.cleanUp();
            }

            // Reads the clip from m_Data, so initialize or deserialization must already have set
            // the data.
            GAFCanvasSortingManager sortingMngr = this.serializedProperties.clip.GetComponent<GAFCanvasSortingManager>();
            // One sorting manager per clip, added only if missing, so every object of the clip
            // shares the same one.
            if (sortingMngr == null)
            {
                sortingMngr = this.serializedProperties.clip.gameObject.AddComponent<GAFCanvasSortingManager>();
            }
            this.m_Impl = GAFCanvasObjectImplsFactory.getImpl(this, sortingMngr, this.m_Data);
            this.m_Impl.initialize();
        }

        public void updateToState(GAFObjectStateData _State, bool _Refresh)
        {
            if (this.m_Impl != null)
            {
                m_Impl.updateToState(_State, _Refresh);
            }
        }

        public void cleanUp()
        {
            // Clear empties the mesh asset itself before the filter's reference to it is dropped.
            if (this.cachedFilter.sharedMesh != null)
            {
                this.cachedFilter.sharedMesh.Clear();
            }
            this.cachedFilter.sharedMesh = null;
            this.cachedRenderer.sharedMaterial = null;
            // m_Impl is not set to null here, so later calls still reach the cleaned-up
            // implementation until reload replaces it.
            if (this.m_Impl != null)
            {
                this.m_Impl.cleanUp();
            }
        }

        void OnWillRenderObject()
        {
            if (onWillRenderObject != null)
            {
                onWillRenderObject();
            }
        }

        public IGAFCanvasObjectImpl impl
        {
            get
            {
                return this.m_Impl;
            }
        }

        //========================================================================================================================================
        //					INTERFACE: IGAFBaseObject
        //========================================================================================================================================
        public UInt32 objectID
        {
            get
            {
                return this.serializedProperties.objectID;
            }
        }

        public string name
        {
            get
            {
                return this.serializedProperties.name;
            }
        }

        public GAFObjectType type
        {
            get
            {
                return this.serializedProperties.type;
            }
        }

        //========================================================================================================================================
        //					INTERFACE: IEquatable<IGAFCanvasObject>
        //========================================================================================================================================
        public bool Equals(IGAFCanvasObject _Other)
        {
            // Equality rests only on objectID, so two objects with the same ID compare equal, and
            // a null argument throws.
            return this.objectID == _Other.objectID;
        }

        //========================================================================================================================================
        //					INTERFACE: IGAFTransformableObject
        //========================================================================================================================================
        public GAFTransform gafTransform
        {
            get
            {
                // On first access it uses the existing GAFTransform, and adds one only if none is
                // found.
                if (this.m_GAFTransform == null)
                {
                    this.m_GAFTransform = this.GetComponent<GAFTransform>();

                    if (this.m_GAFTransform == null)
                    {
                        this.m_GAFTransform = this.gameObject.AddComponent<GAFTransform>();
                    }
                }

                return m_GAFTransform;
            }
        }

        public GAFObjectStateData currentState
        {
            get
            {
                // Stays null until reload has built an implementation.
                GAFObjectStateData ret = null;

                if (this.m_Impl != null)
                {
                    ret = this.m_Impl.currentState;
                }

                return ret;
            }
        }

        public GAFObjectStateData previousState
        {
            get
            {
                GAFObjectStateData ret = null;

                if (this.m_Impl != null)
                {
                    ret = this.m_Impl.previousState;
                }

                return ret;
            }
        }

        public Material currentMaterial
        {
            get
            {
                Material ret = null;

                if (this.m_Impl != null)
                {
                    ret = this.m_Impl.currentMaterial;
                }

                return ret;
            }
        }

        public Mesh currentMesh
        {
            get
            {
                // Always returns null; the mesh is never taken from the implementation.
                return null;
            }
        }

        public GAFObjectData serializedProperties
        {
            get
            {
                return this.m_Data;
            }
        }

        public void setCustomRegion(GAFAtlasElementData _CustomRegion)
        {
            // A null region is ignored and keeps the current one.
            if (_CustomRegion != null)
            {
                // The region's id is cast to int and stored in the serialized data, and reload
                // rebuilds the implementation so the new region takes effect.
                this.serializedProperties.atlasCustomElementID = (int)_CustomRegion.id;

                this.reload();
            }
        }
    }
}
