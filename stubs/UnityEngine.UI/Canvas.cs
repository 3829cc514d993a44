// Stand-in for Unity's Canvas and CanvasGroup: they keep what the code sets; nothing is drawn, and a canvas covers the whole screen.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public string sortingLayerName { get; set; } = "Default";
        public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
    }

    /// <summary>Its interactable flag is honoured by the Selectables beneath it.</summary>
    public sealed class CanvasGroup : Behaviour
    {
        public bool interactable { get; set; } = true;
    }
}
