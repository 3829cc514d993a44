// Stand-in for the FOV2D asset's eyes (a third-party field-of-view component): it casts its fan of
// rays through the Physics stand-in each frame.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Casts a fan of rays ahead of the object each frame; a ray that hits nothing ends at its full
/// distance. hits holds one entry a ray, fan edge first.
/// </summary>
public class FOV2DEyes : MonoBehaviour
{
    public int quality = 2;
    public float fovAngle = 10f;
    public float fovMaxDistance = 10f;
    public List<RaycastHit> hits = new List<RaycastHit>();

    private void Update()
    {
        hits.Clear();
        for (int i = 0; i < quality; i++)
        {
            float angle = (-fovAngle / 2 + fovAngle * i / Mathf.Max(1, quality - 1)) * Mathf.Deg2Rad;
            var direction = transform.rotation.eulerAngles.y * Mathf.Deg2Rad + angle;
            var ray = new Ray(transform.position, new Vector3(Mathf.Sin(direction), 0, Mathf.Cos(direction)));
            RaycastHit hit;
            if (!Physics.Raycast(ray, out hit))
                hit.point = ray.origin + ray.direction * fovMaxDistance;
            hits.Add(hit);
        }
    }
}
