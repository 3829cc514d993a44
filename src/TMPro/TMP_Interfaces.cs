/*
 * Declares two text interfaces. The first is a text element that exposes its shared material,
 * rebuilds for a canvas update and reports an instance ID. The second, internal to the assembly,
 * is a tween value driven by a float percentage with time-scale, duration and target checks.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public interface ITextElement
    {
        Material sharedMaterial { get; }

        void Rebuild(CanvasUpdate update);

        int GetInstanceID();
    }

    interface ITweenValue
    {
        void TweenValue(float floatPercentage);
        bool ignoreTimeScale { get; }
        float duration { get; }
        bool ValidTarget();
    }
}
