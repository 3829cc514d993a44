/*
 * Holds three per-axis gravity values as public, Inspector-editable fields.
 */
using UnityEngine;

public class Gravity : MonoBehaviour 
{
    public float GravityX;
    public float GravityY;
    public float GravityZ;

    void Start () 
    {
    }
}
