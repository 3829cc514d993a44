/*
 * Declares development operations without implementing them: three read-only switches, and actions
 * over weapons, currency, body counts, progress, the mock date, streaks, achievements and the save
 * game. Implementers decide what each does; SetDay takes year, month and day as separate integers,
 * and HackGameState receives a GameHackBehaviour.
 */
using GameState.UIModels;
using UnityEngine;

namespace GameState
{
    /// <summary>
    /// Development controls over the game state (cheats, a mock date, save files), reached through
    /// GameStateBehaviour.DevelopmentUseOnlyMuthafuckas.
    /// </summary>
    public interface IDevelopment
    {
        bool IsDevelopmentMode { get; }
        bool IsUsingMockDate { get; }
        bool DisableTutorialMessages { get; }

        void RefreshWeaponFromConfig(WeaponUIModel weapon, Vector3 position, Vector3 rotation, Vector3 scale);
        void DeleteSaveGame();
        void FillCurrency();
        void AddToCharacterBodyCount(CharacterUIModel character, int bodyCount);
        void GenerateLevelLocalizationFile();
        void UnlockEverything();
        void CompleteEverything();
        void CompleteEpisodeToLvl12(int index);
        void SetDay(int year, int month, int day);
        void AddDay();
        void FillStreak();
        void ReloadGameState();
        void TryCloudLoad();
        void HackGameState(GameHackBehaviour hacker);
        void ResetAchievments();
    }
}
