/*
 * Deactivates its own GameObject as soon as Awake runs.
 */
using UnityEngine;

public class DisableAtStart : MonoBehaviour 
{

    private void Awake()
    {
        gameObject.SetActive(false);
    }

}
