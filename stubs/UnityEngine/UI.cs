// Stand-in for Unity's uGUI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems) and canvas types (engine not rebuilt): state only.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> calls = new List<Delegate>();
        public void RemoveAllListeners() { calls.Clear(); }
        internal void Fire(params object[] args)
        {
            try { foreach (var d in calls.ToArray()) d.DynamicInvoke(args); }
            catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }
        public void Invoke() { Fire(); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }
}

namespace UnityEngine.SocialPlatforms
{
}

namespace UnityEngine
{
    public enum FontStyle { Normal, Bold }

    [Serializable]
    public struct UIVertex
    {
        public Vector3 position;
    }

    public class CanvasRenderer : Component
    {
        Material mat;
        internal UIVertex[] vertices = new UIVertex[0];
        public Material GetMaterial() { return mat; }
        /// <summary>
        /// The texture argument is ignored here, unlike Unity.
        /// </summary>
        public void SetMaterial(Material material, Texture texture) { mat = material; }
        /// <summary>
        /// The size argument is ignored and the whole array is copied, whereas Unity uses only the
        /// first size vertices.
        /// </summary>
        public void SetVertices(UIVertex[] vertices, int size) { this.vertices = (UIVertex[])vertices.Clone(); }
        public bool cull { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public class Canvas : Behaviour
    {
    }

    public class TextGenerator
    {
        internal UI.Text owner;
        /// <summary>
        /// No fitting is done: fontSize is only capped at resizeTextMaxSize, whereas Unity works
        /// out the size from the text and its rect.
        /// </summary>
        public int fontSizeUsedForBestFit { get { return owner == null ? 0 : owner.resizeTextForBestFit ? Mathf.Min(owner.fontSize, owner.resizeTextMaxSize) : owner.fontSize; } }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : EventSystems.UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual Material material { get; set; }
    }

    public class Text : Graphic
    {
        [NonSerialized] TextGenerator gen;
        public virtual string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMaxSize { get; set; } = 40;
        public TextGenerator cachedTextGenerator { get { return gen != null && gen.owner == (object)this ? gen : (gen = new TextGenerator { owner = this }); } }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class Selectable : EventSystems.UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class GridLayoutGroup : EventSystems.UIBehaviour
    {
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
        public int constraintCount { get; set; } = 2;
    }
}
