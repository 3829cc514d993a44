// Stand-in for ImageEffectBase of Unity's Standard Assets: the material that an image effect draws with.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    /// <summary>
    /// Base of the camera image effects: it holds the material that they draw with.
    /// </summary>
    public class ImageEffectBase : MonoBehaviour
    {
        public Material material;
    }
}
