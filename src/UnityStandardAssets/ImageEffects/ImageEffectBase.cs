using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    /// <summary>
    /// Base of the camera image effects: each copies the rendered frame through its material.
    /// </summary>
    public class ImageEffectBase : MonoBehaviour
    {
        public Material material;
    }
}
