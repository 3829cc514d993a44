// Stand-in for Unity's RectTransform: every object here carries one, as UI objects do in Unity.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchoredPosition { get; set; }
        public Vector3 anchoredPosition3D { get; set; }
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 offsetMax { get; set; }
        /// <summary>
        /// Here x and y stay zero, while Unity starts rect at minus pivot times size, which is -50,
        /// -50 at the default.
        /// </summary>
        public Rect rect { get { return new Rect(0, 0, sizeDelta.x, sizeDelta.y); } }

        internal override void CopyTo(Transform t)
        {
            base.CopyTo(t);
            var r = (RectTransform)t;
            r.sizeDelta = sizeDelta;
            r.anchoredPosition = anchoredPosition;
            r.anchoredPosition3D = anchoredPosition3D;
        }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Vector2 size { get { return new Vector2(width, height); } }
    }
}
