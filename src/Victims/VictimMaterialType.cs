/*
 * Victim material slots with explicit values from 0 to 16, so each member keeps a fixed integer
 * position.
 */
namespace Victims {
	public enum VictimMaterialType {
		Guts = 0,
		Skin = 1,
		HairPrimary = 2,
		HairSecondary = 3,
		ShirtInside = 4,
		ShirtOutside = 5,
		ShirtDecal = 6,
		UpperArm = 7,
		LowerArm = 8,
		UpperLegs = 9,
		LowerLegs = 10,
		Shoes = 11,
		Eyes = 12,
		Eyebrows = 13,
		Mouth = 14,
		Stubble = 15,
		Glasses = 16
	}
}
