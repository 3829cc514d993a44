/*
 * Plain data holding one victim's rolled choices: the source config, gender, final text, body
 * prefab, and the meshes and materials for each body region, hair and face. VictimDesigner fills
 * it and VictimSetupBehaviour reads it.
 */
using Config;
using UnityEngine;

namespace Victims
{
    public class VictimDesign
    {
        public VictimConfig Config;

        public Gender Gender;
        public string FinalVictimText;

        public VictimSetupBehaviour VictimBody;

        public Material SkinMaterial;
        public Material GutsMaterial;
        public bool IsRainbowHoodie
        {
            get
            {
                // Needs LowerArmMaterial and its main texture to be set; the name test ignores
                // case. When the outfit leaves the lower arm bare, this checks the skin material's
                // texture.
                return LowerArmMaterial.mainTexture.name.ToLower().Contains("rainbow");
            }
        }

        public Material ShirtInsideMaterial;
        public Material ShirtOutsideMaterial;
        public Material ShirtDecalMaterial;
        public Material UpperArmMaterial;
        public Material LowerArmMaterial;
        public Material UpperLegsMaterial;
        public Material LowerLegsMaterial;
        public Material ShoesMaterial;

        public Mesh HairMesh;
        public Material HairPrimaryMaterial;
        public Material HairSecondaryMaterial;

        public Mesh GlassesMesh;
        public Material GlassesMaterial;
        public Material StubbleMaterial;

        public Material EyesMaterial;
        public Material EyebrowsMaterial;
        public Material MouthMaterial;
    }
}
