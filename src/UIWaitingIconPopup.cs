using UnityEngine;

/// <summary>
/// The spinner shown while a purchase or a cloud load is under way.
/// </summary>
public class UIWaitingIconPopup : UIPopup
{
    public Animator _animator;
}
