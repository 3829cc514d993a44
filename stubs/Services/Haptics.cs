// Stand-in for the iOS haptic feedback plug-in (iOSHapticFeedback): each trigger is kept and printed.
using System.Collections.Generic;
using StandIns.Services;
using UnityEngine;

public class iOSHapticFeedback : MonoBehaviour
{
    public enum iOSFeedbackType
    {
        SelectionChange,
        ImpactLight,
        ImpactMedium,
        ImpactHeavy,
        Success,
        Warning,
        Failure,
        None
    }

    static iOSHapticFeedback _instance;
    readonly List<iOSFeedbackType> _triggered = new List<iOSFeedbackType>();

    public static iOSHapticFeedback Instance
    {
        get
        {
            if (_instance == null) _instance = KeptObjects.FindOrCreate<iOSHapticFeedback>();
            return _instance;
        }
    }

    /// <summary>Every feedback triggered, in order.</summary>
    public IReadOnlyList<iOSFeedbackType> Triggered { get { return _triggered; } }

    public void Trigger(iOSFeedbackType type)
    {
        _triggered.Add(type);
        Debug.Log("Haptic feedback: " + type);
    }
}
