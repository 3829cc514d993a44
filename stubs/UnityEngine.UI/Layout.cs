// Stand-in for Unity UI's layout components (LayoutGroup and its kinds, ContentSizeFitter, LayoutElement, LayoutRebuilder): they keep their settings; nothing is laid out.
namespace UnityEngine.UI
{
    /// <summary>Not abstract here, so that a scene field of this type gets an object (the scene's own would be a concrete kind).</summary>
    public class LayoutGroup : EventSystems.UIBehaviour { }

    public class HorizontalLayoutGroup : LayoutGroup { }

    public class VerticalLayoutGroup : LayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
        public int constraintCount { get; set; } = 2;
    }

    public class ContentSizeFitter : EventSystems.UIBehaviour { }

    public class LayoutElement : EventSystems.UIBehaviour { }

    public static class LayoutRebuilder
    {
        /// <summary>Nothing is laid out, so there is nothing to rebuild.</summary>
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }
}
