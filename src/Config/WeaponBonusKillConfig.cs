/*
 * Keeps one list of bonus-kill animation prefabs per weapon type. GetList maps a type to its list,
 * and Add wraps a prefab in BonusKillInfo and appends it to that list unless the same prefab is
 * already there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Config
{
	[CreateAssetMenu(fileName = "Weapon Bonus Kill Config", menuName = "Game Config/Weapon Bonus Kill Config", order = 200)]
	public class WeaponBonusKillConfig : ScriptableObject
	{
		public List<BonusKillInfo> Unarmed = new List<BonusKillInfo> ();
		public List<BonusKillInfo> Blade = new List<BonusKillInfo> ();
		public List<BonusKillInfo> Blunt = new List<BonusKillInfo> ();
		public List<BonusKillInfo> Fist = new List<BonusKillInfo> ();
		public List<BonusKillInfo> SmallWeapon = new List<BonusKillInfo> ();
		public List<BonusKillInfo> Spear = new List<BonusKillInfo> ();

		/// <summary>
		/// Unique and any type without a case give null; each list starts empty, so a new asset
		/// returns empty lists rather than null for the six handled types.
		/// </summary>
		public List<BonusKillInfo> GetList(WeaponType type)
		{
			switch (type)
			{
				case WeaponType.Unarmed:
					return Unarmed;
				case WeaponType.Blade:
					return Blade;
				case WeaponType.Blunt:
					return Blunt;
				case WeaponType.FistWeapon:
					return Fist;
				case WeaponType.SmallWeapon:
					return SmallWeapon;
				case WeaponType.Spear:
					return Spear;
				case WeaponType.Unique:
					break;
				default:
					return null;
			}

			return null;
		}

		public void Add(WeaponType type, GameObject prefab)
		{
			List<BonusKillInfo> list = GetList(type);

			// Duplicates are matched by prefab reference; a repeat only logs an error and leaves
			// the list unchanged.
			foreach (BonusKillInfo killInfo in list)
			{
				if (killInfo.Prefab == prefab)
				{
					Debug.LogError("Animation already in list");
					return;
				}
			}

			BonusKillInfo info = new BonusKillInfo();
			info.Prefab = prefab;
			list.Add(info);
		}
	}

	/// <summary>
	/// Serializable so the lists show in the inspector as entries holding one prefab each.
	/// </summary>
	[Serializable] 
	public class BonusKillInfo
	{
		public GameObject Prefab;
	}
}
