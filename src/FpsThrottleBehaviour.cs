/*
 * Turns vSync off on wake, so the frame rate is not tied to display refresh.
 */
using UnityEngine;

public class FpsThrottleBehaviour: MonoBehaviour
{
    private const int Full = 60;
    private const int Resting = 30;


    public static void SetFullFps()
    {
    }   

    public static void SetRestingFps()
    {
    }

    void Awake()
    {
        QualitySettings.vSyncCount = 0;
    }
}
