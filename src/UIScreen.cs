/// <summary>
/// A full screen: UIManager keeps one active at a time, hides the previous one when another is
/// shown, and sets the shared frontend bars and buttons from these flags.
/// </summary>
public class UIScreen : UIPopup
{
    public bool showFrontendBackArrow;
    public bool showFrontendBackground;
    public bool showFrontendPayToUnlockButton;
    public bool showFrontendPlayButton;
    public bool showSettingsGear;
    public bool showBodyCount;

    public override void Show()
    {
        UIManager._instance.Show(this);
    }
}
