/*
 * Asset holding debug options: inspector Default_ fields seed runtime Setting objects built in
 * Initialize. Three settings store an enum name as a string, and properties parse it back, so
 * Initialize must run before those properties or AllSettings are read. Each OnChange writes the
 * new value back into its Setting; the reset-achievements and ad-client callbacks also call into
 * other managers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameState.GameSettings {
    /// <summary>
    /// Adds a menu entry to create this asset in the editor.
    /// </summary>
    [CreateAssetMenu(fileName = "New Debug Settings",
                     menuName = "Game Config/Debug Settings Config",
                     order = 2)]
    public class DebugSettingsBundle : ScriptableObject {
        /// <summary>
        /// Names are stored as strings in ForcePurchaseState and parsed back by PurchaseState.
        /// </summary>
        public enum ForcedPurchaseState {
            Normal      = 0,
            NoPurchases = 1,
            Purchases   = 2
        }
        /// <summary>
        /// Stored as a string in ForceTutorialManagerState and parsed by TutorialManagerState.
        /// </summary>
        public enum ForcedTutorialManagerState {
            Normal        = 0,
            ForcedShow    = 1,
            ForcedHide    = 2
        }

        /// <summary>
        /// Inspector defaults copied into the Setting objects by Initialize.
        /// </summary>
        [Header("Debugging Options")]
        public bool     Default_ProfilingOn,
                        Default_ShowFPSOn,
                        Default_ShowCloudSettingsInEditor,
                        Default_PurchasingDisabledOn;

        public ForcedPurchaseState Default_ForcePurchaseState;

        public bool     Default_DisableTutorials;
        public ForcedTutorialManagerState Default_ForceTutorialManagerState;

        /// <summary>
        /// Stored as a string in ForceUnityIsAdClient and parsed by UnityIsAdClientState.
        /// </summary>
        public enum ForceUnityIsAdClientState {
            RemoteSetting   = 0,
            Unity           = 1,
            IronSource      = 2,
        }
        public ForceUnityIsAdClientState Default_ForceUnityIsAdClient;

        /// <summary>
        /// Built by Initialize; null until it runs.
        /// </summary>
        public Setting<bool>            ProfilingOn;
        public Setting<bool>            ShowFPSOn, 
                                        ShowCloudSettingInEditorOn, 
                                        PurchasingDisabledOn;
        /// <summary>
        /// Private, so callers read it through the PurchaseState property.
        /// </summary>
        private Setting<string>          ForcePurchaseState;
        public Setting<bool>            DisableTutorialsOn;
        public Setting<string>          ForceTutorialManagerState;
        public Setting<bool>            TriggerResetAchievements;
        public Setting<string>          ForceUnityIsAdClient;

        public ForcedPurchaseState PurchaseState {
            get {
                // Enum.Parse throws on a string that is not a member name; the stored strings come
                // from the members' ToString, so they round-trip. Example: "NoPurchases" parses to
                // NoPurchases (1).
                return (ForcedPurchaseState)System.Enum.Parse(typeof(ForcedPurchaseState), ForcePurchaseState.Value);
            }
        }
        public ForcedTutorialManagerState TutorialManagerState {
            get {
                return (ForcedTutorialManagerState)System.Enum.Parse(typeof(ForcedTutorialManagerState), ForceTutorialManagerState.Value);
            }
        }
        public ForceUnityIsAdClientState UnityIsAdClientState {
            get {
                return ( ForceUnityIsAdClientState )
                    System.Enum.Parse(  typeof( ForceUnityIsAdClientState ),
                                        ForceUnityIsAdClient.Value );
            }
        }

        /// <summary>
        /// Builds a fresh list on each access holding eight settings; ProfilingOn is not included.
        /// </summary>
        public List<SettingBase> AllSettings
        {
            get
            {
                // The base type lets bool and string settings share one list.
                return new List<SettingBase>
                {
                    ShowFPSOn,
                    ForcePurchaseState,
                    ForceUnityIsAdClient,
                    PurchasingDisabledOn,
                    DisableTutorialsOn,
                    ForceTutorialManagerState,
                    TriggerResetAchievements,
                    ShowCloudSettingInEditorOn
                };
            }
        }

        /// <summary>
        /// Replaces every Setting object, so values changed earlier are reset to the inspector
        /// defaults.
        /// </summary>
        public void Initialize() {
            ProfilingOn
                = new Setting<bool>{    Title_BabelID   = "Show Profiling",
                                        Type            = SettingType.Toggle,
                                        Range           = new List<bool>{false, true},
                                        Value           = Default_ProfilingOn,
                                        OnChange        = OnChanged_ProfilingOn   };
            ShowFPSOn
                = new Setting<bool>{    Title_BabelID   = "Show FPS",
                                        Type            = SettingType.Toggle,
                                        Range           = new List<bool>{false, true},
                                        Value           = Default_ShowFPSOn,
                                        OnChange        = OnChanged_ShowFPSOn   };
            ShowCloudSettingInEditorOn
                = new Setting<bool>{    Title_BabelID   = "Show Cloud Setting In Editor",
                                        Type            = SettingType.Toggle,
                                        Range           = new List<bool>{false, true},
                                        Value           = Default_ShowCloudSettingsInEditor,
                                        OnChange        = OnChanged_ShowCloudSettingsInEditorOn   };
            // Choice list for the purchase-state combo box.
            List<string> ForcePurchaseChoices
                = new List<string>{ForcedPurchaseState.Normal.ToString(),
                                   ForcedPurchaseState.NoPurchases.ToString() };
            // Purchases is offered only in debug builds; Value is still taken from the default
            // even when that default is not in Range.
            if (Debug.isDebugBuild) {
                ForcePurchaseChoices.Add(ForcedPurchaseState.Purchases.ToString());
            }

            // Enum-valued settings are combo boxes holding member names as strings.
            ForcePurchaseState
                = new Setting<string>{  Title_BabelID   = "Force Purchase State",
                                        Type            = SettingType.ComboBox,
                                        Range           =
                                                        ForcePurchaseChoices,
                                        Value           =
                                                        Default_ForcePurchaseState.ToString(),
                                        OnChange        =
                                                        OnChanged_ForcePurchaseState   };
            PurchasingDisabledOn
                = new Setting<bool>{    Title_BabelID   = "Disable Purchasing",
                                        Type            = SettingType.Toggle,
                                        Range           = new List<bool>{false, true},
                                        Value           = Default_PurchasingDisabledOn,
                                        OnChange        = OnChanged_PurchasingDisabledOn  };
            DisableTutorialsOn
                = new Setting<bool>{    Title_BabelID   = "Disable Tutorials",
                                        Type            = SettingType.Toggle,
                                        Range           = new List<bool>{false, true},
                                        Value           = Default_DisableTutorials,
                                        OnChange        = OnChanged_DisableTutorialsOn   };
            // All three tutorial manager states are always offered.
            ForceTutorialManagerState
                = new Setting<string>{  Title_BabelID   = "Force Tutorial Manager State",
                                        Type            = SettingType.ComboBox,
                                        Range           = new List<string>{ForcedTutorialManagerState.Normal.ToString(),
                                                                            ForcedTutorialManagerState.ForcedShow.ToString(),
                                                                            ForcedTutorialManagerState.ForcedHide.ToString() },
                                        Value           =
                                                        Default_ForceTutorialManagerState.ToString(),
                                        OnChange        =
                                                        OnChanged_ForcedTutorialManagerState   };
            // Always starts false; its callback does not store the toggle value.
            TriggerResetAchievements
                = new Setting<bool>{    Title_BabelID   = "Reset Achievements",
                                        Type            = SettingType.Toggle,
                                        Range           = new List<bool>{false, true},
                                        Value           = false,
                                        OnChange        = OnChanged_TriggerResetAchievements   };

            // All three ad-client states are always offered.
            ForceUnityIsAdClient
                = new Setting<string>{  Title_BabelID   = "Force Unity Is Ad Client State",
                                        Type            = SettingType.ComboBox,
                                        Range           = new List<string>{ ForceUnityIsAdClientState.RemoteSetting.ToString(),
                                                                            ForceUnityIsAdClientState.Unity.ToString(),
                                                                            ForceUnityIsAdClientState.IronSource.ToString() },
                                        Value           =
                                                        Default_ForceUnityIsAdClient.ToString(),
                                        OnChange        =
                                                        OnChanged_ForceUnityIsAdClientState   };
        }

        /// <summary>
        /// Stores the new value.
        /// </summary>
        void OnChanged_ProfilingOn( bool active ) {
            ProfilingOn.Value = active;
            if ( !ScopeProfiler.Instance ) {
                return;
            }
        }
        /// <summary>
        /// These callbacks only store the chosen value in their Setting.
        /// </summary>
        void OnChanged_ShowFPSOn( bool active ) {
            ShowFPSOn.Value = active;
        }
        void OnChanged_ShowCloudSettingsInEditorOn( bool active ) {
            ShowCloudSettingInEditorOn.Value = active;
        }
        void OnChanged_PurchasingDisabledOn( bool active ) {
            PurchasingDisabledOn.Value = active;
        }
        /// <summary>
        /// The string is stored unchecked; PurchaseState throws later if it is not a member name.
        /// </summary>
        void OnChanged_ForcePurchaseState( string forcePurchaseState ) {
            ForcePurchaseState.Value = forcePurchaseState;
        }
        void OnChanged_DisableTutorialsOn( bool active ) {
            DisableTutorialsOn.Value = active;
        }
        void OnChanged_ForcedTutorialManagerState( string state ) {
            ForceTutorialManagerState.Value = state;
        }
        /// <summary>
        /// Ignores the toggle value: every change resets achievements and Value stays false.
        /// </summary>
        void OnChanged_TriggerResetAchievements( bool active ) {
            GameStateBehaviour.DevelopmentUseOnlyMuthafuckas.ResetAchievments();
        }
        /// <summary>
        /// Logs the choice before storing it.
        /// </summary>
        void OnChanged_ForceUnityIsAdClientState( string state ) {
            Debug.Log($"ForceUnityIsAdClientState: {state}");
            ForceUnityIsAdClient.Value = state;
            // Called after storing, so anything ReInitialize reads through UnityIsAdClientState
            // sees the new choice.
            AdManager.Instance.ReInitialize();
        }
    }
}
