/*
 * Drives one canvas-rendered object of a GAF clip from per-frame state data: it moves its
 * transform, rebuilds its quad vertices on the CanvasRenderer, and asks the sorting manager to
 * re-sort when depth or visibility changes. The constructor caches the renderer, initialize
 * registers the object with the sorting manager by object ID, updateToState is then called per
 * state, and cleanUp unregisters it. A static factory picks the implementation class from the
 * object's type and behaviour.
 */
using System;
using GAFInternal.Core;
using UnityEngine;
using GAFInternal.Data;

namespace GAFInternal.Objects
{
	//------------------------------------------

	internal class GAFCanvasObjectImpl : IGAFCanvasObjectImpl, IComparable<GAFCanvasObjectImpl>
	{
		//------------------------------------------

		#region Properties

		public GAFTransform gafTransform { get; private set; }
		protected GAFCanvasObjectInternal thisObject { get; private set; }
		protected GAFCanvasSortingManager sortingManager { get; private set; }

		/// <summary>
		/// Position buffer reused on each geometry update so a new Vector3 is not built per frame.
		/// </summary>
		protected GAFPair<Color, Vector4> m_LocalColorData;
		protected Vector3 m_LocalPosition = Vector3.zero;

		#endregion

		//------------------------------------------

		#region Initialization and cleanup

		public GAFCanvasObjectImpl(GAFCanvasObjectInternal _ThisObject, 
			GAFCanvasSortingManager _SortingManager, 
			GAFObjectData _Data)
			:base(_Data)
		{
			thisObject = _ThisObject;
			sortingManager = _SortingManager;
			gafTransform = _ThisObject.gafTransform;

			m_CanvasRenderer = _ThisObject.GetComponent<CanvasRenderer>();

			m_LocalColorData = new GAFPair<Color, Vector4>();

			// Runs from the constructor, so an override sees fields set by this class but not
			// fields set later in a subclass constructor.
			resetRenderer();
		}

		override public void initialize ()
		{
			base.initialize();

			thisObject.cachedTransform.localRotation = m_IdentityQuaternion;
			thisObject.cachedTransform.localScale = m_OneVector;

			// Registration lets the sorting manager find this object by ID; cleanUp must undo it
			// with the same ID.
			sortingManager.registerSubObject(serializedProperties.objectID, this);

			// The &= keeps the object hidden if the serialized data marks it invisible, whatever
			// the transform said before.
			thisObject.gafTransform.localVisible &= serializedProperties.visible;
		}

		override public void updateToState(GAFObjectStateData _State, bool _Refresh)
		{
			// The old state is kept so the update helpers below act only on what changed between
			// the two states.
			previousState = currentState;
			currentState = _State;

			if (currentState.alpha > 0f)
			{
				updateColor();
				updateSorting();
				updateGeometry();
				updateVisiblity();
			}
			else
			{
				// A fully transparent state is replaced by the default state and hidden at once,
				// skipping color, sorting and geometry work.
				currentState = GAFObjectStateData.defaultState;
				gafTransform.localVisible = false;
				gafTransform.realVisibility = false;
			}
		}

		override public void cleanUp ()
		{
			sortingManager.unregisterSubObject(serializedProperties.objectID);
		}

		#endregion

		//------------------------------------------

		#region Common functions

		public virtual void updateZPosition(float _New)
		{
			// Writes the position only when z actually differs, avoiding needless transform
			// updates.
			if(_New != gafTransform.transform.localPosition.z)
			{
				Vector3 temp = gafTransform.transform.localPosition;
				temp.z = _New;
				gafTransform.transform.localPosition = temp;
			}
		}

		public override Material currentMaterial
		{
			get
			{
				return canvasRenderer.GetMaterial();
			}

			set
			{
				canvasRenderer.SetMaterial(value, value.mainTexture);
			}
		}

		#endregion

		//------------------------------------------

		#region Impl for object state

		//----------------------

		public int CompareTo(GAFCanvasObjectImpl _Other)
		{
			// Orders objects by zOrder so the sorting manager can sort registered objects by
			// depth.
			return currentState.zOrder.CompareTo(_Other.currentState.zOrder);
		}

		//-----------------------

		private void updateVisiblity()
		{
			// Acts only when alpha crosses zero: previous 0 to current 0.5 shows the object, while
			// 0.5 to 0.7 changes nothing here.
			if (currentState.alpha != previousState.alpha &&
			   (currentState.alpha <= 0f || previousState.alpha <= 0f))
			{
				sortingManager.pushSortRequest();

				gafTransform.realVisibility = currentState.alpha > 0f;
				gafTransform.localVisible = currentState.alpha > 0f && serializedProperties.visible;
			}
		}

		private void updateColor()
		{
		}

		private void updateSorting()
		{
			if (currentState.zOrder != previousState.zOrder)
			{
				sortingManager.pushSortRequest();
			}
		}

		private void updateGeometry()
		{
			if (currentState != previousState)
			{
				updateGeometryTransform(false, serializedProperties.clip);
			}
		}

		private void updateGeometryTransform(bool _UpdateMatrix, GAFBaseClip _Clip)
		{
			Vector2 pivot = _Clip.settings.pivotOffset;
			// Example: pixelsPerUnit 100 and scale 2 give ppu 50, so a state x of 100 pixels
			// becomes 2 units before offset and pivot are added.
			float ppu = _Clip.settings.pixelsPerUnit/_Clip.settings.scale;

			float tx = currentState.localPosition.x/ppu + serializedProperties.offset.x + pivot.x;
			// The state's y is negated when mapped to local position.
			float ty = -currentState.localPosition.y/ppu + serializedProperties.offset.y + pivot.y;

			// The matrix carries only the a, b, c, d linear part; translation goes to the
			// transform position instead.
			m_Matrix[0, 0] = currentState.a;
			m_Matrix[0, 1] = currentState.c;

			m_Matrix[1, 0] = currentState.b;
			m_Matrix[1, 1] = currentState.d;

			if (_UpdateMatrix)
			{
			}
			else
			{
				m_LocalPosition.x = tx;
				m_LocalPosition.y = ty;
				// Keeps the z set through updateZPosition so depth is not lost when x and y are
				// rewritten.
				m_LocalPosition.z = thisObject.cachedTransform.localPosition.z;
				thisObject.cachedTransform.localPosition = m_LocalPosition;
			}

			thisObject.cachedTransform.localRotation = m_IdentityQuaternion;
			thisObject.cachedTransform.localScale = m_OneVector;

			// With cached states the vertices are taken precomputed from the state; otherwise the
			// initial quad corners are transformed by the matrix.
			if (_Clip.settings.cacheStates)
			{
				for (int k = 0; k < tempCanvasVertices.Length; k++)
				{
					tempCanvasVertices[k].position = currentState.vertices[k];
				}
			}
			else
			{
				for (int k = 0; k < initialVertices.Length; k++)
				{
					tempCanvasVertices[k].position = m_Matrix.MultiplyPoint3x4(initialVertices[k].position);
				}
			}

			// Four vertices make up the object's single quad.
			canvasRenderer.SetVertices(tempCanvasVertices, 4);
		}

		private void updateDecomposedTransform(GAFBaseClip _Clip)
		{
		}

		#endregion

		//------------------------------------------

		#region Private functions

		protected virtual void resetRenderer()
		{
		}

		#endregion

		//------------------------------------------
	}

	//------------------------------------------

	static class GAFCanvasObjectImplsFactory
	{
		public static GAFCanvasObjectImpl getImpl(GAFCanvasObjectInternal _Object,
			GAFCanvasSortingManager _Manager,
			GAFObjectData _Data)
		{
			// Stays null for any object type other than Texture.
			GAFCanvasObjectImpl result = null;
			switch(_Data.type)
			{
				case GAFObjectType.Texture:
					result = getImplForTextureType(_Object, _Manager, _Data);
					break;
			}

			return result;
		}

		//-----------------------------------

		public static GAFCanvasObjectImpl getImplForTextureType(GAFCanvasObjectInternal _Object,
			GAFCanvasSortingManager _Manager,
			GAFObjectData _Data)
		{
			// Stays null for a behaviour type not matched below.
			GAFCanvasObjectImpl result = null;

			// Colored objects use the plain implementation on both branches.
			if(Application.HasProLicense() || Application.unityVersion.StartsWith("5"))
			{
				switch(_Data.behaviourType)
				{
					case ObjectBehaviourType.Simple:
					case ObjectBehaviourType.Colored:
						result = new GAFCanvasObjectImpl(_Object, _Manager, _Data);
						break;

					case ObjectBehaviourType.Masked:
						result = new GAFCanvasMaskedObjectImpl(_Object, _Manager, _Data);
						break;
				}
			}
			else
			{
				switch(_Data.behaviourType)
				{
					case ObjectBehaviourType.Simple:
					case ObjectBehaviourType.Colored:
						result = new GAFCanvasObjectImpl(_Object, _Manager, _Data);
						break;

					case ObjectBehaviourType.Masked:
						result = new GAFCanvasMaskedObjectImpl(_Object, _Manager, _Data);
						break;
					default:
						break;
				}
			}

			return result;
		}
	}
}
