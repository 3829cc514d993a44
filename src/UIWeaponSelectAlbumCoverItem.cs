using System.Collections.Generic;
using GameState.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One page of the weapon select: a grid of weapons of a single tier.
/// </summary>
public class UIWeaponSelectAlbumCoverItem : UIAlbumCoverItem
{
    public WeaponTier _weaponTier;
    public GameObject _gridItemRoot;
    public GridLayoutGroup _weaponGridLayoutGroup;
    public List<UIWeaponSelectGridItem> _gridItems = new List<UIWeaponSelectGridItem>();
}
