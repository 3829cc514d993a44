using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Slides a transform in from one place to the centre, or out from where it is to another place:
/// the object this sits on between its own places, or any transform between given ones. The
/// callback receives the transform that moved.
/// </summary>
public class UITweenTransformInOutSettings : MonoBehaviour
{
    public Transform _tweenInFromTransform;
    public Transform _tweenCenterTransform;
    public Transform _tweenOutToTransform;

    public float _tweenInTime = 0.3f;
    public float _tweenOutTime = 0.3f;
    public Ease _tweenInEase = Ease.OutQuad;
    public Ease _tweenOutEase = Ease.InQuad;

    public void TweenIn(Action<Transform> onTweenInComplete)
    {
        TweenIn(transform, _tweenCenterTransform, _tweenInFromTransform, onTweenInComplete);
    }

    public void TweenOut(Action<Transform> onTweenOutComplete)
    {
        TweenOut(transform, _tweenOutToTransform, onTweenOutComplete);
    }

    public void TweenIn(Transform tweenTarget, Transform centerTransform, Transform fromTransform, Action<Transform> onTweenInComplete)
    {
        Tween(tweenTarget, fromTransform.position, centerTransform.position, _tweenInTime, _tweenInEase, onTweenInComplete);
    }

    public void TweenOut(Transform tweenTarget, Transform toTransform, Action<Transform> onTweenOutComplete)
    {
        Tween(tweenTarget, tweenTarget.position, toTransform.position, _tweenOutTime, _tweenOutEase, onTweenOutComplete);
    }

    /// <summary>
    /// Runs on unscaled time, so menus slide while the game is paused.
    /// </summary>
    private void Tween(Transform tweenTarget, Vector3 from, Vector3 to, float time, Ease ease, Action<Transform> onComplete)
    {
        tweenTarget.position = from;
        DOTween.To(() => 0f, t => tweenTarget.position = Vector3.Lerp(from, to, t), 1f, time).SetEase(ease).SetUpdate(true).OnComplete(delegate
        {
            if (onComplete != null)
            {
                onComplete(tweenTarget);
            }
        });
    }
}
