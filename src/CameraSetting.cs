/*
 * Holds one camera configuration (position, size, zoom and per-kill zoom poses) that Unity can
 * serialize. The copy constructor builds a separate instance.
 */
using UnityEngine;

[System.Serializable]
public class CameraSetting
{
    public float KillZoom;
    public Vector3[] KillZoomPosition;
    public Vector3[] KillZoomRotation;
    public Vector3 Pos;
    public int Size;
    public float Zoom;

    /// <summary>
    /// The arrays are copied element by element, so editing the copy's poses leaves the source's
    /// arrays untouched. Both source arrays must be non-null.
    /// </summary>
    internal CameraSetting( CameraSetting cs )
    {
        Size            = cs.Size;
        KillZoom        = cs.KillZoom;

        KillZoomPosition    = new Vector3[cs.KillZoomPosition.Length];
        for( int i = 0; i < KillZoomPosition.Length; i++ ) KillZoomPosition[i] = cs.KillZoomPosition[i];

        KillZoomRotation    = new Vector3[cs.KillZoomRotation.Length];
        for( int i = 0; i < KillZoomRotation.Length; i++ ) KillZoomRotation[i] = cs.KillZoomRotation[i];

        Pos             = cs.Pos;
        Zoom            = cs.Zoom;
    }
}
