/*
 * Describes one victim outfit by body region: flags for shirtless, sleeve length, shorts, bikini
 * and bare feet, plus MaterialConfig lists for the shirt, arms, legs and shoes and decal materials
 * for the shirt.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Config
{
    [CreateAssetMenu(fileName = "New Outfit", menuName = "Game Config/Victim/Outfit Config", order = 1)]
    public class OutfitConfig : ScriptableObject
    {
        public bool IsShirtless;

        public List<MaterialConfig> ShirtOutside;
        public List<MaterialConfig> ShirtInside;
        public List<Material> ShirtDecals;
        [Space(10)]
        public bool IsSleeveless;
        public bool IsShortSleeve;
        public bool GutsIsSkin;
        public List<MaterialConfig> UpperArm;
        public List<MaterialConfig> LowerArm;
        [Space(10)]
        public bool IsShorts;
        public bool IsBikini;
        public List<MaterialConfig> UpperLegs;
        public List<MaterialConfig> LowerLegs;
        [Space(10)]
        public bool IsBarefoot;
        public List<MaterialConfig> Shoes;
    }
}
