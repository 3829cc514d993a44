using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bloodlust bar and its rank. Screens set _level and _value to show the current state; AddValue
/// then fills the bar from there on unscaled time. A fill that reaches the top with a loot drop
/// pending raises the rank.
/// </summary>
public class UIBloodLustMeter : MonoBehaviour
{
    public Image _fill;
    public TextMeshProUGUI _rankText;
    public Animator _animator;
    public string _animTrigger_RankUp = "RankUp";
    /// <summary>
    /// How much of the bar fills per second.
    /// </summary>
    public float _fillPerSecond = 0.5f;

    public int _level;
    public float _value;

    private float _targetValue;
    private bool _isLootDropPending;
    private bool _filling;

    public void AddValue(float bloodToAdd, bool isLootDropPending)
    {
        _targetValue = Mathf.Min(_value + bloodToAdd, 1f);
        _isLootDropPending = isLootDropPending;
        _filling = true;
    }

    public bool IsComplete()
    {
        return !_filling;
    }

    /// <summary>
    /// A fill cut short by hiding the meter is dropped; the next screen sets the values again.
    /// </summary>
    private void OnDisable()
    {
        _filling = false;
    }

    private void Update()
    {
        if (_filling)
        {
            _value = Mathf.MoveTowards(_value, _targetValue, _fillPerSecond * Time.unscaledDeltaTime);
            if (_value >= _targetValue)
            {
                _filling = false;
                if (_value >= 1f && _isLootDropPending)
                {
                    _level++;
                    _animator.SetTrigger(_animTrigger_RankUp);
                }
            }
        }

        _fill.fillAmount = _value;
        _rankText.text = _level.ToString();
    }
}
