/*
 * Pulses the object's scale and position in a repeating cycle lasting twice _pulseTime, easing up
 * with one curve and back down with the other. Start stores the original transform. Each frame,
 * the scale multiplies the original scale and the offset is added to the original position.
 */
using System;
using DG.Tweening;
using UnityEngine;

[Serializable]
public class UITransformPulse : MonoBehaviour
{
    public delegate void OnTweenComplete( Transform tweenTarget );

    public float _pulseTime;
    public Ease _curveIn;
    public Ease _curveOut;
    public float _scaleMin;
    public float _scaleMax;
    public Vector3 _offsetMin;
    public Vector3 _offsetMax;

    private Vector3 _origionalLocalPosition;
    private Vector3 _origionalLocalScale;

    private void Start()
    {
        _origionalLocalPosition = transform.localPosition;
        _origionalLocalScale = transform.localScale;        
    }
    
    void Update()
    {
       // Real time since startup drives the cycle, so the pulse continues when the time scale is
       // zero.
       float cycleTime = Time.realtimeSinceStartup % ( _pulseTime * 2f );
       float normVal = cycleTime / _pulseTime;
       bool secondHalf = normVal >= 1f;
       // The second half mirrors the first. For example, with _pulseTime 1, a cycle time of 1.5
       // gives normVal 0.5 on the out curve.
       if ( secondHalf )
        normVal = 2f - normVal;

       var ease = secondHalf ? _curveOut : _curveIn;
       float t = DOVirtual.EasedValue( 0f, 1f, normVal, ease );

       float scale = Mathf.Lerp( _scaleMin, _scaleMax, t );
       Vector3 offset = Vector3.Lerp( _offsetMin, _offsetMax, t );
       transform.localScale = _origionalLocalScale * scale;
       transform.localPosition = _origionalLocalPosition + offset;
    }
}
