using DG.Tweening;
using GameState.UIModels;
using GameState.Weapons;
using UnityEngine;
using Victims;

/// <summary>
/// One bonus kill scene: the victim built from its design and the killer's weapon, played by the
/// animator as an idle loop and then a hit or a miss. The scene is graded through its own copy of
/// _colorSettingsMaterial, whose look-up texture can be blended to the normal one.
/// </summary>
public class BonusKillCinematic : MonoBehaviour
{
    public Animator _animator;
    public Transform _victimRoot;
    public Transform _weaponRoot;
    public Material _colorSettingsMaterial;
    public string _colorSettingsBlendParameter = "_LutBlend";
    public string _animState_Idle = "Idle";
    public string _animTrigger_Idle = "Idle";
    public string _animTrigger_Hit = "Hit";
    public string _animTrigger_Miss = "Miss";

    /// <summary>
    /// A null design leaves the scene without a victim, and a weapon without a prefab leaves the
    /// killer unarmed.
    /// </summary>
    public void Initialize(VictimDesign victimDesign, WeaponUIModel weapon)
    {
        _colorSettingsMaterial = Instantiate(_colorSettingsMaterial);

        if (victimDesign != null)
        {
            Attach(new VictimBuilder().BuildFromDesign(victimDesign).transform, _victimRoot);
        }

        f13WeaponAssets weaponAssets = weapon.WeaponAssets as f13WeaponAssets;
        if (weaponAssets != null && weaponAssets.Prefab != null)
        {
            Attach(Instantiate(weaponAssets.Prefab).transform, _weaponRoot);
        }
    }

    private static void Attach(Transform child, Transform parent)
    {
        child.SetParent(parent);
        child.localPosition = Vector3.zero;
        child.localRotation = Quaternion.identity;
        child.localScale = Vector3.one;
    }

    /// <summary>
    /// The material's main texture becomes the target look-up texture, and the blend parameter
    /// runs from 0 to 1 over blendTime seconds of unscaled time; 0 switches at once.
    /// </summary>
    public void BlendColorModeToNormal(Texture colorSettingsNormal, float blendTime)
    {
        Material material = _colorSettingsMaterial;
        material.mainTexture = colorSettingsNormal;
        material.SetFloat(_colorSettingsBlendParameter, 0f);
        DOTween.To(() => material.GetFloat(_colorSettingsBlendParameter), v => material.SetFloat(_colorSettingsBlendParameter, v), 1f, blendTime).SetUpdate(true);
    }

    public void PlayIdle()
    {
        _animator.SetTrigger(_animTrigger_Idle);
    }

    public void PlayHit()
    {
        _animator.SetTrigger(_animTrigger_Hit);
    }

    public void PlayMiss()
    {
        _animator.SetTrigger(_animTrigger_Miss);
    }

    /// <summary>
    /// A hit or miss plays until its state has run once through, or until the animator is back in
    /// idle.
    /// </summary>
    public bool IsPlaying()
    {
        AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
        return _animator.IsInTransition(0) || (!stateInfo.IsName(_animState_Idle) && stateInfo.normalizedTime < 1f);
    }

    /// <summary>
    /// The victim and the weapon go with this object; the material copy made by Initialize does
    /// not, so it is destroyed here.
    /// </summary>
    public void Cleanup()
    {
        Destroy(_colorSettingsMaterial);
    }
}
