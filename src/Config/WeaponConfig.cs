/*
 * Describes one weapon: its type and tier, animation and weapon prefabs, its UI placement, the
 * achievement tied to unlocking it and its bonus-kill animations.
 */
using System.Collections.Generic;
using GameState.Models;
using UnityEngine;

namespace Config
{
	[CreateAssetMenu(fileName = "New Weapon", menuName = "Game Config/Weapon Config", order = 2)]
    public class WeaponConfig : ConfigBase {
        public WeaponType Type;
        public WeaponTier Tier;
        public List<GameObject> AnimationPrefabs;
	    public GameObject WeaponPrefab;
	    public Vector3 UIPresentationPosition;
	    public Vector3 UIPresentationScale;
	    public Vector3 UIPresentationRotation;
	    public Achievement UnlockAchievement;
		public List<BonusKillInfo> BonusKillAnimations;

	    /// <summary>
	    /// Keeps the top 16 bits of the Animator hash of InternalID by shifting right; a hash of
	    /// 0x12345678 gives 0x1234, which is 4660, and negative hashes stay negative.
	    /// </summary>
	    public int NameHashID
	    {
		    get
		    {
			    return Animator.StringToHash(this.InternalID) >> 16;
		    }
	    }
    }
}
