using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bonus kill slider: its handle bounces from end to end until the tap stops it, and a stop
/// inside the target zone is a hit. It runs on unscaled time, like the rest of the bonus screen.
/// </summary>
public class UIBonusSlider : MonoBehaviour
{
    public Slider _slider;
    /// <summary>
    /// Seconds for one pass from end to end at a difficulty modifier of 1.
    /// </summary>
    public float _secondsPerPass = 1f;
    public float _targetZoneMin = 0.4f;
    public float _targetZoneMax = 0.6f;

    private float _value;
    private float _time;
    private float _passesPerSecond;
    private bool _bouncing;

    public void Initialize()
    {
        KillTween();
    }

    /// <summary>
    /// The handle starts at the low end. A higher modifier makes it faster: 1.21 crosses the bar in
    /// 1 / 1.21 of _secondsPerPass.
    /// </summary>
    public void StartBounce(float difficultyModifier)
    {
        gameObject.SetActive(true);
        _time = 0;
        _value = 0;
        _passesPerSecond = difficultyModifier / _secondsPerPass;
        _bouncing = true;
        _slider.value = _value;
    }

    public void KillTween()
    {
        _bouncing = false;
    }

    public bool IsSuccesful()
    {
        return _value >= _targetZoneMin && _value <= _targetZoneMax;
    }

    private void Update()
    {
        if (!_bouncing)
        {
            return;
        }

        // PingPong gives 0 to 1 and back, one unit per pass.
        _time += Time.unscaledDeltaTime * _passesPerSecond;
        _value = Mathf.PingPong(_time, 1f);
        _slider.value = _value;
    }
}
