/*
 * Grows the object's local scale every frame, adding Scale per second on each axis, independently
 * and with no upper limit.
 */
using UnityEngine;

public class AutoScaleOverTime : MonoBehaviour
{
    public Vector3 Scale;

    void Awake()
    {
    }

    void Update()
    {
        transform.localScale = new Vector3(transform.localScale.x + Scale.x * Time.deltaTime, transform.localScale.y + Scale.y * Time.deltaTime, transform.localScale.z + Scale.z * Time.deltaTime);
    }
}
