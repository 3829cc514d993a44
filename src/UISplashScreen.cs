/*
 * Splash screen that tweens its panel in on start, counts unscaled time, and after the set number
 * of seconds tweens out and shows the title screen.
 */
using UnityEngine;

public class UISplashScreen : UIScreen
{
    public float _secondsToShow;
    private float _secondsShown;

    public UITweenTransformInOutSettings tweenPanelSettings;

    public void Start()
    {
        tweenPanelSettings.TweenIn(null);
    }

    public void Update()
    {
        // Unscaled time keeps counting even when the time scale is zero.
        _secondsShown += Time.unscaledDeltaTime;

        if (_secondsShown < _secondsToShow)
        {
            return;
        }
        tweenPanelSettings.TweenOut(OnTweenOutComplete);
    }

    public void OnTweenOutComplete(Transform tweenTarget)
    {
        OnComplete();
    }

    public void OnComplete()
    {
        UIManager._instance._titleScreen.Show();
    }
}
