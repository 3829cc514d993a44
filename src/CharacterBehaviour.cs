/*
 * Drives a character's visuals: the held weapon model, the animator parameters for that weapon,
 * and the masked and unmasked meshes. ChangeWeapon clears WeaponParent, spawns the new weapon
 * unless it is the unarmed one, tells UIManager about the change, and then calls
 * RefreshWeaponParams.
 */
using UnityEngine;
using System.Collections.Generic;
using Config;
using GameState;
using GameState.Weapons;

public class CharacterBehaviour : MonoBehaviour
{
	public Animator CharacterAnimator;
	public List<GameObject> MaskedMeshList = new List<GameObject>();
	public List<GameObject> UnmaskedMeshList = new List<GameObject>();

	public Transform Scale;
	public Transform WeaponParent;

	private void Awake()
	{
		
	}

	public void ChangeWeapon(f13WeaponAssets weaponAssets)
	{
		//Remove any weapons currently on us
		foreach (Transform child in WeaponParent)
		{
			// Destroy is deferred to the end of the frame, so the old weapon objects stay under
			// WeaponParent for the rest of this call.
			Destroy(child.gameObject);
		}

		bool isUnarmed = weaponAssets.WeaponID == GameStateBehaviour.Instance.UIGameModel.UnarmedWeapon.ID;

		//Add the new weapon if we're not unarmed
		if (!isUnarmed)
		{
			
			GameObject weaponInstance = Instantiate(weaponAssets.Prefab.gameObject);
			weaponInstance.transform.SetParent(WeaponParent, false);
	
			// Only the root object gets the Player layer; its children keep the layers set in the
			// prefab.
			weaponInstance.layer = LayerMask.NameToLayer("Player");
		}

		UIManager._instance.OnWeaponChanged(GameStateBehaviour.Instance.UIGameModel.FindWeapon(weaponAssets.WeaponID));
		
		//Set the animator parameters for the weapon
		RefreshWeaponParams(weaponAssets);
	}

	public void RefreshWeaponParams(f13WeaponAssets weaponAssets)
	{
		if (!CharacterAnimator.enabled) return;

		// Set all weapon booleans to false
		foreach (WeaponType weaponType in System.Enum.GetValues(typeof(WeaponType)))
		{
			// Every WeaponIs flag is cleared first, so only the current weapon type's flag ends up
			// true.
			CharacterAnimator.SetBool("WeaponIs" + weaponType.ToString(), false);
		}
		// Set this weapon's boolean to true
		CharacterAnimator.SetBool("WeaponIs" + weaponAssets.WeaponType.ToString(), true);

		CharacterAnimator.SetInteger("WeaponID", weaponAssets.NameHashID);
	}

	/// <summary>
	/// Passing true shows the masked meshes and hides the unmasked ones; passing false does the
	/// reverse.
	/// </summary>
	public void SetMaskVisibility(bool visible)
	{
		foreach (GameObject mesh in MaskedMeshList)
		{
			mesh.SetActive(visible);
		}
		foreach (GameObject mesh in UnmaskedMeshList)
		{
			mesh.SetActive(!visible);
		}
	}
}
