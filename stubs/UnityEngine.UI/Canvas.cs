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
        float _alpha = 1f;

        public float alpha { get { return _alpha; } set { _alpha = Mathf.Clamp01(value); } }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}
