/*
 * Adds a weapon pack product's pack size and crate sprite to the product UI wrapper. Both are read
 * from the pack model on every get.
 */
using UnityEngine;
using GameState.Models.Products;

namespace GameState.UIModels
{
    public class WeaponPackUIModel : ProductUIModel
    {
        WeaponPackProductModel _weaponPackModel;
        public WeaponPackUIModel(WeaponPackProductModel weaponPackModel)
            : base(weaponPackModel)
        {
            _weaponPackModel = weaponPackModel;
        }

        public int PackSize { get { return _weaponPackModel.PackSize; } }
        public Sprite CrateSprite { get { return _weaponPackModel.CrateSprite; } }
    }
}
