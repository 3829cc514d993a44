// Stand-in for Unity UI's graphics and canvas helpers (Graphic, MaskableGraphic, Image, RawImage, Mask, GraphicRaycaster, CanvasScaler, CanvasUpdate): they keep their state; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public enum CanvasUpdate
    {
        Prelayout = 0,
        Layout = 1,
        PostLayout = 2,
        PreRender = 3,
        LatePreRender = 4,
        MaxUpdateValue = 5
    }

    public abstract class Graphic : UIBehaviour
    {
        Color _color = Color.white;

        public virtual Color color { get { return _color; } set { _color = value; } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        float _fillAmount = 1f;

        public Sprite sprite { get; set; }
        public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }
    }

    public class RawImage : MaskableGraphic { }

    public class Mask : UIBehaviour { }

    /// <summary>Nothing is drawn, so it hits nothing; the code only turns it on and off.</summary>
    public class GraphicRaycaster : UIBehaviour { }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
        public float matchWidthOrHeight { get; set; }
    }
}
