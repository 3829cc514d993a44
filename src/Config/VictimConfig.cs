/*
 * Defines a victim type: its gender, a text key for final-victim display, and lists of alternative
 * bodies, skins, outfits, faces and hairstyles, plus a single guts material.
 */
using UnityEngine;
using System.Collections.Generic;
using Victims;

namespace Config
{
    [CreateAssetMenu(fileName = "New Victim", menuName = "Game Config/Victim/Victim Config", order = 4)]
    public class VictimConfig : ConfigBase {
        public Gender Gender;
        public string FinalVictimText_BabelID;

        [Space(10)]
        public List<VictimSetupBehaviour> Bodies;

        [Space(10)]
        public List<Material> SkinMaterials;

        [Space(10)]
        public Material GutsMaterial;

        [Space(10)]
        public List<OutfitConfig> Outfits;

        [Space(10)]
        public List<FaceConfig> Faces;

        [Space(10)]
        public List<HairstyleConfig> Hairstyles;  
    }
}
