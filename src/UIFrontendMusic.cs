using UnityEngine;

/// <summary>
/// The frontend's music: it plays while this popup is shown and stops with its object.
/// </summary>
public class UIFrontendMusic : UIPopup
{
    public AudioSource _audioSource;

    protected override void OnEnable()
    {
        base.OnEnable();
        _audioSource.Play();
    }
}
