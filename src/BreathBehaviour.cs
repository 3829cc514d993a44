/*
 * Makes the object pulse along its local z axis around its starting depth. Each instance changes
 * its rate and depth by up to 20% at start, so copies pulse out of step.
 */
using UnityEngine;

public class BreathBehaviour : MonoBehaviour
{
    public float BreathAmount = 1.5f;
    public float BreathInterval = 0.5f;

    private float _scale;

    private void Start()
    {
        _scale = transform.localScale.z;
        BreathInterval = BreathInterval * Random.Range(0.8f, 1.2f);
        BreathAmount = BreathAmount * Random.Range(0.8f, 1.2f);
    }

    private void Update()
    {
        // BreathAmount is a percentage of one unit. With 1.5 and a start z of 1, z swings between
        // 0.985 and 1.015. BreathInterval is the sine's rate in radians per second.
        float scale = (_scale + Mathf.Sin(Time.time * BreathInterval) * (BreathAmount/100));
        transform.localScale = new Vector3(transform.localScale.x,transform.localScale.y,scale);
    }
}
