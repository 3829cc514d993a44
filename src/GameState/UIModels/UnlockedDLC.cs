/*
 * Turns arrays of unlocked episode, character and weapon models into their UI wrappers by looking
 * up each ID in the game's shared UI model.
 */
using System.Linq;
using GameState.Models;

namespace GameState.UIModels
{
    public class UnlockedDLC
    {
        public EpisodeUIModel[] Episodes { get; private set; }

        public CharacterUIModel[] Characters { get; private set; }

        public WeaponUIModel[] Weapons { get; private set; }

        public UnlockedDLC(
            EpisodeModel[] episodes, 
            CharacterModel[] characters,
            WeaponModel[] weapons)
        {
            // Each output array keeps the input order and length. A null input array makes Select
            // throw ArgumentNullException.
            Episodes = episodes.Select(e => GameStateBehaviour.Instance.UIGameModel.FindEpisode(e.ID)).ToArray();
            Characters = characters.Select(c => GameStateBehaviour.Instance.UIGameModel.FindCharacter(c.ID)).ToArray();
            Weapons = weapons.Select(w => GameStateBehaviour.Instance.UIGameModel.FindWeapon(w.ID)).ToArray();
        }
    }
}
