/*
 * Builds a fixed test game: 12 characters, one series of 10 episodes with 10 levels each, and 108
 * weapons split into tiers at indexes 59 and 95. Weapon 0 is the starting weapon and saves use
 * plain-text compression. After the GameModel is built, the first character gets a body count of
 * 41 and every weapon gets a random stock.
 */
using System;
using Config;
using GameState.Models;
using GameState.Persistence.Compressors;
using UnityEngine;
using GameState.Interfaces;
using Purchasing;

namespace GameState.Mocks
{
	public class Test1MockGameBehaviour : GameStateMockBase
	{
		private IPurchaser _purchaser;

		public Test1MockGameBehaviour()
		{
			_purchaser = new MockPurchaser();
		}

		public override GameModel CreateMockGameState()
		{
			var characterConfigs = CreateCharacterConfigs(12);

			var seriesConfigs = CreateSeriesConfig(1, 10, 10, characterConfigs);

			var weaponConfigs = CreateWeaponConfigs(108, 59, 95);

			var gameConfig = ScriptableObject.CreateInstance<GameConfig>();
			gameConfig.GameConfigVersion = 8;
			gameConfig.SaveFileCompressionType = CompressionType.PlainText;
			gameConfig.Series = seriesConfigs;
			gameConfig.Characters = characterConfigs;
			gameConfig.WeaponList = ScriptableObject.CreateInstance<WeaponListsConfig>();
			gameConfig.StartingWeapon = weaponConfigs[0];

			var game = new GameModel(gameConfig, new MockPurchaser());

			game.AllCharacters[0].AddToBodyCount(41);

			foreach (var w in game.AllWeapons)
			{
				// The integer Range excludes 12, so each weapon gains 0 to 11, one
				// IncrementQuantity call at a time.
				var count = UnityEngine.Random.Range(0, 12);
				for (var i = 0; i < count; i++)
				{
					w.IncrementQuantity();
				}
			}

			return game;
		}
	}
}
