// The game's crate loot namespace: UIWeaponSelectPopup imports it, and none of its types are in this
// project.
namespace CrateLoot
{
}
