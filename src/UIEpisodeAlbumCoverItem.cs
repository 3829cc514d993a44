using System;
using GameState.UIModels;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One episode cover on the episode select screen: its title, its locked panel and level select
/// button, and the locked, unlocking, unlocked and completing looks played on its animator.
/// </summary>
public class UIEpisodeAlbumCoverItem : UIAlbumCoverItem, ILocalizable
{
    /// <summary>
    /// Member names double as trigger names on the cover's animator and as bool names on its dot.
    /// </summary>
    public enum State
    {
        Locked,
        Unlocking,
        Unlocked
    }

    public TextMeshProUGUI _title;
    public Button _levelSelectButton;
    public Animator _animator;
    [NonSerialized]
    public UIScrollRectSnap _scrollRectSnap;
    public string animTrigger_Completing = "Completing";

    public event Action _onEnterCompleteEvent;
    public event Action _onEnterUnlockedEvent;

    private EpisodeUIModel _episodeModel;
    private UILockedEpisodePanel _lockedEpisodePanel;
    private State _state;
    private bool _pendingUnlock;
    private bool _pendingComplete;
    private bool _completing;

    /// <summary>
    /// Assign once per item: each assignment spawns the locked panel.
    /// </summary>
    public EpisodeUIModel EpisodeModel
    {
        get
        {
            return _episodeModel;
        }
        set
        {
            _episodeModel = value;
            SpawnLockedPanel();
            DoLocalization();
        }
    }

    public override bool Locked
    {
        get { return _episodeModel.Locked; }
    }

    private void SpawnLockedPanel()
    {
        GameObject panel = Instantiate(UIManager._instance._episodeSelectScreen._lockedEpisodePrefab);
        panel.transform.SetParent(transform);
        panel.transform.localPosition = Vector3.zero;
        panel.transform.localRotation = Quaternion.identity;
        panel.transform.localScale = Vector3.one;

        _lockedEpisodePanel = panel.GetComponent<UILockedEpisodePanel>();
        _lockedEpisodePanel._bodyCountRequired = _episodeModel.KillsToUnlock;
        _lockedEpisodePanel._lockedMessageLocId = UIManager._instance._episodeSelectScreen._lockedMessageLocId;
    }

    /// <summary>
    /// A cover that was hidden when the language changed takes the current one when it is shown.
    /// </summary>
    private void OnEnable()
    {
        if (_episodeModel != null)
        {
            DoLocalization();
        }
    }

    public void DoLocalization()
    {
        _title.text = LocalizationManager.Instance.Translate(_episodeModel.Name_BabelID);
        _lockedEpisodePanel.DoLocalization();
    }

    /// <summary>
    /// An unlock or completion still to be shown plays only on the selected cover, once the
    /// scroll has recentred on it.
    /// </summary>
    public void RefreshState()
    {
        if (_episodeModel.UnlockViewState == UnlockViewState.Locked)
        {
            SetState(State.Locked, true);
        }
        else if (_episodeModel.UnlockViewState == UnlockViewState.PendingUnlock)
        {
            SetState(State.Unlocking, true);
        }
        else
        {
            SetState(State.Unlocked, true);
        }

        if (_episodeModel.CompleteViewState == CompleteViewState.PendingCompleted && _scrollRectSnap.SelectedItem == this)
        {
            if (_scrollRectSnap.HasRecentered)
            {
                StartCompleting();
            }
            else
            {
                _pendingComplete = true;
            }
        }
    }

    private void SetState(State state, bool canPend)
    {
        // Reaching Unlocked marks the unlock sequence as seen, so it does not play again.
        if (state == State.Unlocked && _episodeModel.UnlockViewState != UnlockViewState.Unlocked)
        {
            _episodeModel.UnlockSequenceViewed();
        }

        UILockedAlbumCoverGridDot uiLockedAlbumCoverGridDot = _uiAlbumCoverGridDot as UILockedAlbumCoverGridDot;
        uiLockedAlbumCoverGridDot.SetState(state);

        if (canPend && state == State.Unlocking)
        {
            if (_scrollRectSnap.SelectedItem != this)
            {
                state = State.Locked;
            }
            else if (!_scrollRectSnap.HasRecentered)
            {
                state = State.Locked;
                _pendingUnlock = true;
            }
        }

        if (!_animator.isActiveAndEnabled)
        {
            return;
        }

        _animator.SetTrigger(state.ToString());
        _state = state;
    }

    private void StartCompleting()
    {
        if (!_animator.isActiveAndEnabled)
        {
            return;
        }

        _animator.SetTrigger(animTrigger_Completing);
        _completing = true;
    }

    private void Update()
    {
        if (_pendingUnlock && _scrollRectSnap.HasRecentered)
        {
            _pendingUnlock = false;
            SetState(State.Unlocking, false);
        }

        if (_pendingComplete && _scrollRectSnap.HasRecentered)
        {
            _pendingComplete = false;
            StartCompleting();
        }
    }

    /// <summary>
    /// Called by the animation when the unlocking clip ends.
    /// </summary>
    public void OnUnlockingStateDone()
    {
        SetState(State.Unlocked, false);

        if (_onEnterUnlockedEvent != null)
        {
            _onEnterUnlockedEvent();
        }
    }

    /// <summary>
    /// Called by the animation when the completing clip ends.
    /// </summary>
    public void OnCompletingStateDone()
    {
        _completing = false;
        _episodeModel.CompleteSequenceViewed();

        if (_onEnterCompleteEvent != null)
        {
            _onEnterCompleteEvent();
        }
    }

    /// <summary>
    /// Leaving a cover resolves a queued or half-played sequence. Selecting one refreshes it; the
    /// deselect that AddItem sends comes before the model is set, and touches nothing of it.
    /// </summary>
    protected override void OnSelect(bool select, int index, int previousIndex, bool immediate)
    {
        if (!select)
        {
            HandleUnresolvedPendingStates();
            return;
        }

        RefreshState();
    }

    /// <summary>
    /// Marks a queued or half-played unlock or completion as seen, e.g. before leaving the screen.
    /// </summary>
    public void HandleUnresolvedPendingStates()
    {
        if (_pendingUnlock || _state == State.Unlocking)
        {
            _pendingUnlock = false;
            SetState(State.Unlocked, false);
        }

        if (_pendingComplete || _completing)
        {
            _pendingComplete = false;
            _completing = false;
            _episodeModel.CompleteSequenceViewed();
        }
    }
}
