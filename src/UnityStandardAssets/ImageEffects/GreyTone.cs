/*
 * A camera image effect that copies each rendered frame to the destination through the shader
 * material held by the base class.
 */
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    [ExecuteInEditMode]
    [AddComponentMenu("Image Effects/Color Adjustments/Grey Tone")]
    public class GreyTone : ImageEffectBase
    {
        // Called by camera to apply image effect
        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            Graphics.Blit(source, destination, material);
        }
    }
}
