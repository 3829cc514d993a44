using System.Collections.Generic;
using GameState.UIModels;
using TMPro;
using UnityEngine;

/// <summary>
/// Opens a crate of weapons one at a time: each tap or Confirm reveals the next weapon, and the tap
/// after the last one dismisses the reveal and sends the achievements that they queued. Then it is
/// complete; it plays its dismiss state and hides itself, unless its caller hides it first.
/// </summary>
public class UIRewardRevealPopup : UIPopup
{
    public Animator _animator;
    public TextMeshProUGUI _weaponName;
    public string _animTrigger_Drop = "Drop";
    public string _animTrigger_Reveal = "Reveal";
    public string _animTrigger_Dismiss = "Dismiss";
    public string _animState_Dismiss = "Dismiss";

    private List<WeaponUIModel> _loot = new List<WeaponUIModel>();
    private int _revealedCount;

    public bool LastItemDismissed { get; private set; }

    public void ShowRewardDrop(List<WeaponUIModel> loot)
    {
        _loot = loot;
        _revealedCount = 0;
        LastItemDismissed = false;
        _weaponName.text = string.Empty;

        Show();
        _animator.SetTrigger(_animTrigger_Drop);
    }

    public bool HasItemBeenShown()
    {
        return _revealedCount > 0;
    }

    public int GetRemainingLootItemsToReveal()
    {
        return _loot.Count - _revealedCount;
    }

    public bool IsComplete()
    {
        return LastItemDismissed;
    }

    private void Update()
    {
        if (LastItemDismissed)
        {
            if (!_animator.IsInTransition(0) && !_animator.GetCurrentAnimatorStateInfo(0).IsName(_animState_Dismiss))
            {
                Hide();
            }
            return;
        }

        if (!UIManager._instance.GetNextTouchDown() && !InputManager._instance.GetActionDown(InputManager.Action.Confirm))
        {
            return;
        }

        if (_revealedCount < _loot.Count)
        {
            _weaponName.text = LocalizationManager.Instance.Translate(_loot[_revealedCount].Name_BabelID);
            _revealedCount++;
            _animator.SetTrigger(_animTrigger_Reveal);
        }
        else
        {
            LastItemDismissed = true;
            _animator.SetTrigger(_animTrigger_Dismiss);
            // The achievements that the revealed weapons earned are sent once the player has seen them.
            GameState.GameStateBehaviour.Instance.SocialLiaison.ReportQueuedAchievements();
        }
    }
}
