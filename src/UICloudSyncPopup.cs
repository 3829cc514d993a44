/*
 * Asks the player how to reconcile local and cloud save data when the persistence manager raises a
 * decision, conflict or timeout event. Each decision handler clears the card container, spawns one
 * card per option from a prefab, sets the title and footer, and shows the popup. Picking a card
 * opens the shared confirm popup; only its OK callback hides this popup and tells the persistence
 * manager which data to keep. Cancelling instead turns cloud sync off in the saved settings and,
 * while the game is starting, falls back to local data.
 */
using System;
using System.Collections.Generic;
using GameState;
using GameState.Persistence;
using GameState.Persistence.Models;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UICloudSyncPopup : MonoBehaviour
{
    public UICloudSyncConfirmPopup _cloudSyncConfirmPopup;

    public GameObject _cloudSyncCardPrefab;
    public GameObject _root;

    public TextMeshProUGUI _title;
    public TextMeshProUGUI _footer;

    public Sprite _cloudSprite;
    public Sprite _localSprite;

    public Button _cancelButton;

    public string _locId_CloudSaveData = "ui_cloudsavedata";
    public string _locId_LocalSaveData = "ui_localsavedata";
    public string _locId_NewSaveData = "ui_newsavedata";
    public string _locId_DownloadToDevice = "ui_downloadtodevice";
    public string _locId_UploadToCloud = "ui_uploadtocloud";

    public string _locaId_OverwriteCloud = "ui_cloudsyncoverwritecloud";
    public string _locaId_OverwriteLocal = "ui_cloudsyncoverwritelocal";

    public string _locId_Ok = "ui_cloudsyncok";
    public string _locId_Nothanks = "ui_cloudsyncnothanks";
    public string _locId_CloudSyncLocalOrCloud = "ui_cloudsynclocalorcloud";
    public string _locId_CloudSyncMultipleCloudSaves = "ui_cloudsyncmultiplecloudsaves";
    public string _locId_ResolveConflictConfirmation = "ui_cloudsyncresolveconflictconfirmation";
    public string _locId_CloudSyncHelper = "ui_cloudsynchelper";

    /// <summary>
    /// This hooks the four persistence events to the handlers below and the cancel button to
    /// OnCancelButtonClicked. These are plain C# event subscriptions, so the handlers still run
    /// while this object is inactive, and each handler calls Show to activate it.
    /// </summary>
    public void Initialize()
    {
        StartGameBehaviour.Instance.PersistenceManager.UseCloudDecision += PersistenceManager_UseCloudDecision;
        StartGameBehaviour.Instance.PersistenceManager.UseLocalOrCloudDecision += PersistenceManager_UseLocalOrCloudDecision;
        StartGameBehaviour.Instance.PersistenceManager.CloudConflict += PersistenceManager_CloudConflict;
        StartGameBehaviour.Instance.PersistenceManager.CloudLoadTimeout += PersistenceManager_CloudLoadTimeout;

        _cancelButton.onClick.AddListener(OnCancelButtonClicked);
    }

    /// <summary>
    /// The popup must answer a cloud decision at start, before any screen exists, so it listens from
    /// its first frame and then hides until asked.
    /// </summary>
    void Start() {
        Initialize();
        Hide();
    }

    void Show() {
        gameObject.SetActive(true);
    }

    void Hide() {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Cancel means opting out of cloud sync altogether. ChooseLocalData is sent only while
    /// StartGameBehaviour reports IsStarting; at any other time only the setting changes.
    /// </summary>
    void OnCancelButtonClicked() {
        Hide();
        TurnOffCloudSyncInSettings();

        if (StartGameBehaviour.Instance.IsStarting)
            StartGameBehaviour.Instance.PersistenceManager.ChooseLocalData();
    }

    /// <summary>
    /// The setting is saved immediately. If the settings popup is open, it is refreshed so its
    /// cloud-sync toggle does not keep showing a stale value. UIManager._instance is tested first
    /// because this can run when no UI manager instance is set.
    /// </summary>
    void TurnOffCloudSyncInSettings() {
        GameStateBehaviour.Instance.Settings.CloudSyncOn.Value = false;
        GameStateBehaviour.Instance.Settings.Save();

        if (UIManager._instance && UIManager._instance._settingsPopup.IsEnabled())
            UIManager._instance._settingsPopup.RefreshCloudsyncSetting();
    }

    /// <summary>
    /// A cloud load timeout also disables sync, and it does so without showing this popup.
    /// </summary>
    void PersistenceManager_CloudLoadTimeout(object sender, EventArgs e) {
        TurnOffCloudSyncInSettings();
    }

    /// <summary>
    /// This offers the cloud save against starting fresh, with the cancel button and footer
    /// visible. _conflicts is nulled so a conflict list from an earlier event is not left behind.
    /// </summary>
    void PersistenceManager_UseCloudDecision(object sender, LoadedDataEventArgs e)
    {
        _cancelButton.gameObject.SetActive(true);
        _footer.gameObject.SetActive(true);

        ClearExistingCards();
        _conflicts = null;

        var cloudCard = SpawnCloudSyncCard();

        _title.text = LocalizationManager.Instance.Translate(_locId_CloudSyncLocalOrCloud);
        _footer.text = LocalizationManager.Instance.Translate(_locId_CloudSyncHelper);

        cloudCard.Initialize(_locId_CloudSaveData, _locId_DownloadToDevice, e.SavedGame.Metadata, _cloudSprite, OnChooseCloud);
        var localCard = SpawnCloudSyncCard();
        // The "new" card has no stored save behind it, so it gets synthetic metadata used only for
        // display: ID "local", empty info and the current time.
        var saveGameMetadata = new SaveGameMetadata()
                                   {
                                       ID = "local",
                                       Info = string.Empty,
                                       LastModifiedDate = DateTime.Now,
                                   };
        localCard.Initialize(_locId_NewSaveData, _locId_UploadToCloud, saveGameMetadata, _localSprite, OnChooseNew);

        Show();
    }

    /// <summary>
    /// The layout is the same as the cloud-or-new choice, except the second card shows the existing
    /// local save's metadata and leads to ChooseLocalData.
    /// </summary>
    void PersistenceManager_UseLocalOrCloudDecision(object sender, LocalVsCloudEventArgs e)
    {
        _cancelButton.gameObject.SetActive(true);
        _footer.gameObject.SetActive(true);
        
        ClearExistingCards();
        _conflicts = null;

        var cloudCard = SpawnCloudSyncCard();

        _title.text = LocalizationManager.Instance.Translate(_locId_CloudSyncLocalOrCloud);
        _footer.text = LocalizationManager.Instance.Translate(_locId_CloudSyncHelper);

        cloudCard.Initialize(_locId_CloudSaveData, _locId_DownloadToDevice, e.CloudSavedGame.Metadata, _cloudSprite, OnChooseCloud);
        var localCard = SpawnCloudSyncCard();
        localCard.Initialize(_locId_LocalSaveData, _locId_UploadToCloud, e.LocalSavedGame.Metadata, _localSprite, OnChooseLocal);

        Show();
    }

    /// <summary>
    /// This handles several competing cloud saves by showing one card per save; for example, three
    /// saves give three cards, each passing its own metadata to OnResolveConflict. Cancel and the
    /// footer appear only when the settings popup is open, so otherwise the player must pick a
    /// save.
    /// </summary>
    void PersistenceManager_CloudConflict(object sender, ConflictEventArgs e)
    {
        var showCancelButton = UIManager._instance && UIManager._instance._settingsPopup.IsEnabled();
        _cancelButton.gameObject.SetActive(showCancelButton);
        _footer.gameObject.SetActive(showCancelButton);

        ClearExistingCards();
        // The list is kept so the confirmation step can work out which other saves to discard.
        _conflicts = e.Saves;

        _title.text = LocalizationManager.Instance.Translate(_locId_CloudSyncMultipleCloudSaves);
        _footer.text = LocalizationManager.Instance.Translate(_locId_CloudSyncHelper);

        foreach (var save in e.Saves)
        {
            var cloudCard = SpawnCloudSyncCard();
            cloudCard.Initialize(_locId_CloudSaveData, _locId_DownloadToDevice, save, _cloudSprite, OnResolveConflict);
        }

        Show();
    }

    UICloudSyncCard SpawnCloudSyncCard()
    {
        // clone master button (to inherit stuff)
        var cardObject = Instantiate(_cloudSyncCardPrefab, Vector3.zero, Quaternion.identity, _root.transform);
        if (cardObject == null)
            return null;

        // find data component (to be initialized externally)
        return cardObject.GetComponent<UICloudSyncCard>();
    }

    /// <summary>
    /// Each child is detached before Destroy because Destroy is deferred to the end of the frame.
    /// Without SetParent(null), childCount would never drop and this loop would not end.
    /// </summary>
    void ClearExistingCards()
    {
        while (_root.transform.childCount > 0)
        {
            var child = _root.transform.GetChild(0);
            child.transform.SetParent(null);
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// This only shows the overwrite-cloud warning; the choice takes effect in the OK callback.
    /// </summary>
    void OnChooseNew(SaveGameMetadata saveGameMetadata)
    {
        // alert that this will overwrite the cloud with this data.
        _cloudSyncConfirmPopup.ShowGeneric(
            _locaId_OverwriteCloud,
            _locId_Ok,
            _locId_Nothanks,
            OnChooseNew_Confirm_Ok,
            OnChooseNew_Confirm_Cancel);
    }

    void OnChooseNew_Confirm_Ok()
    {
        Hide();
        StartGameBehaviour.Instance.PersistenceManager.ChooseNoData();
    }

    /// <summary>
    /// Declining leaves this popup open with its cards, so the player can choose again.
    /// </summary>
    void OnChooseNew_Confirm_Cancel()
    {
    }

    /// <summary>
    /// Downloading replaces the local data, so the overwrite-local warning is shown instead.
    /// </summary>
    void OnChooseCloud(SaveGameMetadata saveGameMetadata)
    {
        // alert that this will overwrite the local data with the cloud data.
        _cloudSyncConfirmPopup.ShowGeneric(
            _locaId_OverwriteLocal,
            _locId_Ok,
            _locId_Nothanks,
            OnChooseCloud_Confirm_Ok,
            OnChooseCloud_Confirm_Cancel);
    }

    void OnChooseCloud_Confirm_Ok()
    {
        Hide();
        StartGameBehaviour.Instance.PersistenceManager.ChooseCloudData();
    }

    void OnChooseCloud_Confirm_Cancel()
    {
    }

    /// <summary>
    /// Keeping the local save overwrites the cloud, so this shows the same warning as starting a
    /// new save.
    /// </summary>
    void OnChooseLocal(SaveGameMetadata saveGameMetadata)
    {
        // alert that this will overwrite the cloud with this data.
        _cloudSyncConfirmPopup.ShowGeneric(
            _locaId_OverwriteCloud,
            _locId_Ok,
            _locId_Nothanks,
            OnChooseLocal_Confirm_Ok,
            OnChooseLocal_Confirm_Cancel);
    }

    void OnChooseLocal_Confirm_Ok()
    {
        Hide();
        StartGameBehaviour.Instance.PersistenceManager.ChooseLocalData();
    }

    void OnChooseLocal_Confirm_Cancel()
    {
    }

    /// <summary>
    /// _conflicts holds the saves from the last conflict event. _resolveConflictChoice holds the
    /// card picked, so the argument-less OK callback can still reach it.
    /// </summary>
    List<SaveGameMetadata> _conflicts;
    SaveGameMetadata _resolveConflictChoice;
    void OnResolveConflict(SaveGameMetadata saveGameMetadata)
    {
        // alert that this will overwrite the cloud with this data.
        _resolveConflictChoice = saveGameMetadata;
        _cloudSyncConfirmPopup.ShowGeneric(
            _locId_ResolveConflictConfirmation,
            _locId_Ok,
            _locId_Nothanks,
            OnResolveConflict_Confirm_Ok,
            OnResolveConflict_Confirm_Cancel);
    }

    /// <summary>
    /// The conflict list is copied so that removing the chosen save leaves _conflicts intact.
    /// Remove drops the first entry equal to the choice, and the remaining saves are passed on as
    /// the ones to delete. For example, with saves A, B and C and B chosen, the manager keeps B and
    /// is told to delete A and C.
    /// </summary>
    void OnResolveConflict_Confirm_Ok()
    {
        Hide();
        var willDelete = new List<SaveGameMetadata>(_conflicts);
        willDelete.Remove(_resolveConflictChoice);
        StartGameBehaviour.Instance.PersistenceManager.ResolveCloudConflict(_resolveConflictChoice, willDelete);
    }

    void OnResolveConflict_Confirm_Cancel()
    {        
    }
}
