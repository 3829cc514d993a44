/*
 * Holds three ingredient weapons and one prize, and the constructor rejects any null.
 * IngredientWeapons keeps Weapon1 to Weapon3 in order, but WeaponLootTrade sorts it by ID before
 * comparing, so ingredient order doesn't affect matching.
 */
using System;
using GameState.Models;

namespace GameState.Loot.Trades {
public class WeaponTradeRecipe
{
    public WeaponTradeRecipe(WeaponModel weapon1, WeaponModel weapon2, WeaponModel weapon3, WeaponModel prize)
    {
        if (weapon1 == null) { throw new ArgumentNullException("Weapon 1 in trade recipe is null"); }
        if (weapon2 == null) { throw new ArgumentNullException("Weapon 2 in trade recipe is null"); }
        if (weapon3 == null) { throw new ArgumentNullException("Weapon 3 in trade recipe is null"); }
        if (prize == null) { throw new ArgumentNullException("Prize weapon in trade recipe is null"); }

        Weapon1 = weapon1;
        Weapon2 = weapon2;
        Weapon3 = weapon3;
        Prize = prize;

        IngredientWeapons = new [] {Weapon1, Weapon2, Weapon3};
    }

    public WeaponModel Weapon1 { get; private set; }
    public WeaponModel Weapon2 { get; private set; }
    public WeaponModel Weapon3 { get; private set; }
    public WeaponModel Prize { get; private set; }

    public WeaponModel[] IngredientWeapons { get; private set; }
}
}
