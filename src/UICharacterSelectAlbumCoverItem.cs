/*
 * Builds and drives one character card in the character select carousel. Assigning CharacterModel
 * does all the setup: it fills the localized texts, spawns an unmask button and the character
 * prefab under their roots, collects the character's materials for sepia tinting, spawns a locked
 * panel and applies the model's mask state. RefreshState turns the model's UnlockViewState into
 * screen animator triggers through SetState. An Unlocking state is shown as Locked until the
 * scroll snap has this card selected and recentered; Update replays it then, and
 * OnUnlockingStateDone finishes it as Unlocked. Update, RefreshState and EnableMask all read
 * _characterModel, so they need CharacterModel to be assigned first.
 */
using GameState.UIModels;
using TMPro;
using UnityEngine;

public class UICharacterSelectAlbumCoverItem : UIAlbumCoverItem, ILocalizable
{
    /// <summary>
    /// These names are also trigger names on the character animator, because SetAnimatorState
    /// resets and sets triggers by these exact strings.
    /// </summary>
    public enum AnimatorState
    {
        TweenInLeft,
        TweenInRight,
        TweenOutLeft,
        TweenOutRight
    }

    public TextMeshProUGUI _title;
    public TextMeshProUGUI _description;
    public TextMeshProUGUI _bodyCountTitle;
    public TextMeshProUGUI _bodyCountValue;
    public GameObject _character;
    public Animator _animator;
    public GameObject _characterRoot;
    public GameObject _unmaskButtonRoot;
    public GameObject _unmaskButtonPrefab;
    public UICharacterSelectUnmaskButton _unmaskButton;
    public Animator _screenAnimator;
    public UIScrollRectSnap _scrollRectSnap;
    public string animTrigger_Completing = "Completing";
    public string animTrigger_Unlocking = "Unlocking";
    /// <summary>
    /// UpdateSepiatone copies this into the _Intensity property of every tinted material on every
    /// frame.
    /// </summary>
    public float _sepiatoneIntensity;

    [HideInInspector]
    private CharacterUIModel _characterModel;

    public CharacterUIModel CharacterModel
    {
        get
        {
            return _characterModel;
        }
        // Setting this again would spawn a second button and a second character and append their
        // materials to _meshMaterials a second time.
        set
        {
            using (new ProfileScope())
            {
                _characterModel = value;
                DoLocalization();

                var unmaskButtonGo = Instantiate(_unmaskButtonPrefab);
                unmaskButtonGo.transform.SetParent(_unmaskButtonRoot.transform);
                unmaskButtonGo.transform.localPosition = Vector3.zero;
                unmaskButtonGo.transform.localRotation = Quaternion.identity;
                unmaskButtonGo.transform.localScale = Vector3.one;
                _unmaskButton = unmaskButtonGo.GetComponent<UICharacterSelectUnmaskButton>();

                if (_characterModel.Prefab == null)
                {
                    Debug.LogError("Character prefab is null: " + _characterModel.Name_BabelID);
                }

                _character = Instantiate(_characterModel.Prefab.gameObject);
                _animator = _character.GetComponentInChildren<Animator>();
                _animator.runtimeAnimatorController = _characterModel.AnimatorOverrideController;
                // Unscaled time keeps the character animating while Time.timeScale is zero.
                _animator.updateMode = AnimatorUpdateMode.UnscaledTime;
                _character.transform.SetParent(_characterRoot.transform);
                _character.transform.localPosition = Vector3.zero;
                _character.transform.localRotation = Quaternion.identity;
                _character.transform.localScale = Vector3.one;

                // The change is recursive, so child meshes move to the layer as well as the root.
                UIManager.SetLayerRecursively(_character, LayerMask.NameToLayer("UICharacter"));

                // Passing false skips inactive children, so meshes under inactive objects are not
                // tinted. Renderer.materials returns per-renderer instances, so tinting does not
                // change the shared assets.
                var skinnedMeshRenderers = _character.GetComponentsInChildren<SkinnedMeshRenderer>(false);
                foreach (var skinnedMeshRenderer in skinnedMeshRenderers)
                {
                    _meshMaterials.AddRange(skinnedMeshRenderer.materials);
                }

                var meshRenderers = _character.GetComponentsInChildren<MeshRenderer>(false);
                foreach (var meshRenderer in meshRenderers)
                {
                    _meshMaterials.AddRange(meshRenderer.materials);
                }

                // This has to follow the model assignment because the panel reads the model's
                // default episode and purchase flag.
                SpawnLockedPanel();

                // This comes last because EnableMask uses _animator and _unmaskButton, which are
                // both assigned above.
                EnableMask(_characterModel.IsMaskOn);
            }
        }
    }

    /// <summary>
    /// EnableMask only sets the animator bool while the animator is active, so the mask state is
    /// applied again on enable. The null check skips cards that have no model yet.
    /// </summary>
    private void OnEnable()
    {
        if (_characterModel != null)
        {
            EnableMask(_characterModel.IsMaskOn);
        }
    }

    private GameObject _lockedCharacterPanelInstance;
    private UILockedEpisodePanel _lockedCharacterPanel;
    /// <summary>
    /// The early return means the panel is created only once per card. It reuses the episode select
    /// screen's locked panel prefab and is configured from this card's model.
    /// </summary>
    private void SpawnLockedPanel()
    {
        if (_lockedCharacterPanelInstance != null)
        {
            return;
        }

        _lockedCharacterPanelInstance = Instantiate(UIManager._instance._episodeSelectScreen._lockedEpisodePrefab);
        _lockedCharacterPanelInstance.name = UIManager._instance._episodeSelectScreen._lockedEpisodePrefab.name;

        _lockedCharacterPanelInstance.transform.SetParent(transform);
        _lockedCharacterPanelInstance.transform.localPosition = Vector3.zero;
        _lockedCharacterPanelInstance.transform.localRotation = Quaternion.identity;
        _lockedCharacterPanelInstance.transform.localScale = Vector3.one;
        _lockedCharacterPanel = _lockedCharacterPanelInstance.GetComponent<UILockedEpisodePanel>();

        // With no default episode, _bodyCountRequired keeps whatever value the prefab had.
        var defaultEpisode = GameState.GameStateBehaviour.Instance.UIGameModel.GetDefaultEpisodeForCharacter(_characterModel);
        if (defaultEpisode != null)
        {
            _lockedCharacterPanel._bodyCountRequired = defaultEpisode.KillsToUnlock;
        }

        // Characters that need a purchase show the purchase message; all other locked characters
        // show the general locked message.
        _lockedCharacterPanel._lockedMessageLocId = _characterModel.RequiresPurchase ? UIManager._instance._characterSelectScreen._requiresPurchasLocId : UIManager._instance._characterSelectScreen._lockedMessageLocId;

        _lockedCharacterPanel.DoLocalization();
    }

    /// <summary>
    /// canPend is true, so a PendingUnlock model can be deferred by SetState. Any other
    /// UnlockViewState value leaves the card unchanged.
    /// </summary>
    public void RefreshState()
    {
        if (_characterModel.UnlockViewState == UnlockViewState.Locked)
        {
            SetState(UIEpisodeAlbumCoverItem.State.Locked, true);
        }
        else if (_characterModel.UnlockViewState == UnlockViewState.PendingUnlock)
        {
            SetState(UIEpisodeAlbumCoverItem.State.Unlocking, true);
        }
        else if (_characterModel.UnlockViewState == UnlockViewState.Unlocked)
        {
            SetState(UIEpisodeAlbumCoverItem.State.Unlocked, true);
        }
    }

    public override bool Locked
    {
        get
        {
            return _characterModel.Locked;
        }
    }

    /// <summary>
    /// The model is written before the visuals. The visible button offers the opposite action: when
    /// masked, only the unmask button shows, and when unmasked, only the mask button shows.
    /// </summary>
    public void EnableMask(bool enabled)
    {
        _characterModel.SetMask(enabled);

        if (_animator.isActiveAndEnabled)
        {
            _animator.SetBool("MaskEnabled", enabled);
        }

        _unmaskButton._maskButton.gameObject.SetActive(!enabled);
        _unmaskButton._unmaskButton.gameObject.SetActive(enabled);
    }

    /// <summary>
    /// All four triggers are reset first so one that was set but not yet consumed cannot fire after
    /// this one. For example, fast scrolling could otherwise leave TweenOutLeft queued behind a new
    /// TweenInRight.
    /// </summary>
    public void SetAnimatorState(AnimatorState state)
    {
        if (!_animator.isActiveAndEnabled)
        {
            return;
        }

        string[] stateNames = System.Enum.GetNames(typeof(AnimatorState));
        foreach (string stateName in stateNames)
        {
            _animator.ResetTrigger(stateName);
        }

        _animator.SetTrigger(state.ToString());
    }

    public void DoLocalization()
    {
        _title.text = LocalizationManager.Instance.Translate(_characterModel.Name_BabelID);
        _description.text = LocalizationManager.Instance.Translate(_characterModel.Description_BabelID);
    }

    /// <summary>
    /// Example for Unlocking with canPend: if another card is selected, the card just shows Locked.
    /// If this card is selected but the snap has not recentered, it shows Locked and sets
    /// _pendingUnlock, and Update calls again with canPend false once HasRecentered is true.
    /// </summary>
    private void SetState(UIEpisodeAlbumCoverItem.State state, bool canPend)
    {
        // UnlockSequenceViewed is called only on the first move to Unlocked. A repeated
        // RefreshState on an already unlocked model skips it.
        if (state == UIEpisodeAlbumCoverItem.State.Unlocked && _characterModel.UnlockViewState != UnlockViewState.Unlocked)
        {
            _characterModel.UnlockSequenceViewed();
        }

        UILockedAlbumCoverGridDot uiLockedAlbumCoverGridDot = _uiAlbumCoverGridDot as UILockedAlbumCoverGridDot;
        // The grid dot gets the requested state before any deferral, so it can show Unlocking
        // while the card itself still shows Locked.
        uiLockedAlbumCoverGridDot.SetState(state);

        if (canPend && state == UIEpisodeAlbumCoverItem.State.Unlocking)
        {
            if (_scrollRectSnap.SelectedItem != this)
            {
                state = UIEpisodeAlbumCoverItem.State.Locked;
            }
            else if (!_scrollRectSnap.HasRecentered)
            {
                state = UIEpisodeAlbumCoverItem.State.Locked;
                _pendingUnlock = true;
            }
        }

        // When the screen animator is inactive, _state is not updated, so
        // HandleUnresolvedPendingStates only sees an Unlocking state that was actually triggered.
        if (!_screenAnimator.isActiveAndEnabled)
        {
            return;
        }

        _screenAnimator.SetTrigger(state.ToString());
        _state = state;
    }

    /// <summary>
    /// Set when an unlock is deferred until the snap recenters. Update clears it, and so does
    /// HandleUnresolvedPendingStates.
    /// </summary>
    private bool _pendingUnlock;
    /// <summary>
    /// Holds the last state that was triggered on the screen animator.
    /// </summary>
    private UIEpisodeAlbumCoverItem.State _state;

    private void Update()
    {
        UpdateSepiatone();

        _unmaskButtonRoot.SetActive(_characterModel.CanUnmask);

        // canPend is false here so the replayed Unlocking cannot be deferred a second time.
        if (_pendingUnlock && _scrollRectSnap.HasRecentered)
        {
            _pendingUnlock = false;
            SetState(UIEpisodeAlbumCoverItem.State.Unlocking, false);
        }
    }

    /// <summary>
    /// The colours come from the episode select screen's sepiatone image, so both screens use the
    /// same tint settings.
    /// </summary>
    private void UpdateSepiatone(Material material)
    {
        material.SetFloat("_Intensity", _sepiatoneIntensity);
        material.SetColor("_IntensityColor", UIManager._instance._episodeSelectScreen._sepiatone_image._intensityColor);
        material.SetColor("_SepiaConvert", UIManager._instance._episodeSelectScreen._sepiatone_image._sepiaConvert);
    }

    private void UpdateSepiatone()
    {
        UpdateSepiatone(_title.fontMaterial);
        UpdateSepiatone(_description.fontMaterial);

        foreach (var material in _meshMaterials)
        {
            material.SetFloat("_Intensity", _sepiatoneIntensity);
            material.SetColor("_IntensityColor", UIManager._instance._episodeSelectScreen._sepiatone_image._intensityColor);
            material.SetColor("_SepiaConvert", UIManager._instance._episodeSelectScreen._sepiatone_image._sepiaConvert);
        }

        // TMP_SubMeshUI children carry their own materials, separate from fontMaterial. Passing
        // true includes inactive ones. Only _title's sub-meshes are searched.
        var tmpMeshUIs = _title.GetComponentsInChildren<TMP_SubMeshUI>(true);
        foreach (var tmpMeshUI in tmpMeshUIs)
        {
            if (tmpMeshUI == null)
            {
                continue;
            }

            UpdateSepiatone(tmpMeshUI.material);
        }
    }

    /// <summary>
    /// Filled once in the CharacterModel setter and tinted on every frame by UpdateSepiatone.
    /// </summary>
    private System.Collections.Generic.List<Material> _meshMaterials = new System.Collections.Generic.List<Material>();

    public bool CanUnmask()
    {
        return _characterModel.CanUnmask;
    }

    /// <summary>
    /// Passes Unlocked to SetState, which marks the unlock sequence as viewed on the model and
    /// triggers the Unlocked animation.
    /// </summary>
    public void OnUnlockingStateDone()
    {
        SetState(UIEpisodeAlbumCoverItem.State.Unlocked, false);
    }

    public void OnCompletingStateDone()
    {

    }

    /// <summary>
    /// On deselect, a deferred or playing unlock is first jumped to Unlocked. RefreshState then
    /// runs for both select and deselect.
    /// </summary>
    protected override void OnSelect(bool select, int index, int previousIndex, bool immediate)
    {
        if (!select)
        {
            HandleUnresolvedPendingStates();
        }

        RefreshState();
    }

    /// <summary>
    /// Both a deferred unlock and an unlock whose animation is still running finish at once as
    /// Unlocked. The screen calls this before leaving and before playing so the unlock is not left
    /// half done.
    /// </summary>
    public void HandleUnresolvedPendingStates()
    {
        if (_pendingUnlock || _state == UIEpisodeAlbumCoverItem.State.Unlocking)
        {
            _pendingUnlock = false;
            SetState(UIEpisodeAlbumCoverItem.State.Unlocked, false);
        }
    }

    /// <summary>
    /// Both sound clips belong to the episode select screen.
    /// </summary>
    public void AnimEvent_PlayUnlockingSound()
    {
        AudioManagerBehaviour.Instance.PlayUiSound(UIManager._instance._episodeSelectScreen._unlockingSound);
    }

    public void AnimEvent_PlayCompletingSound()
    {
        AudioManagerBehaviour.Instance.PlayUiSound(UIManager._instance._episodeSelectScreen._completingSound);
    }
}
