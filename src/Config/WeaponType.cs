/*
 * Weapon categories, from unarmed through bladed, blunt and fist weapons to unique ones.
 */
namespace Config
{
    public enum WeaponType
    {
        Unarmed, Blade, Blunt, FistWeapon, SmallWeapon, Spear, Unique
    }
}
