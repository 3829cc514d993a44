/*
 * Rolls a random VictimDesign from one VictimConfig. DesignVictim picks a skin, outfit, face,
 * hairstyle and body, then derives each clothing slot either from the shared skin material, when
 * the outfit's flags leave it bare, or from a new material instance built from the chosen option.
 * Glasses and stubble are then added by percentage rolls. PickOption supplies every random choice,
 * returning the type's default on an empty list.
 */
using System.Linq;
using Config;
using UnityEngine;

namespace Victims
{
    public class VictimDesigner
    {
        protected VictimConfig _config;

        public VictimDesigner(VictimConfig config)
        {
            if (config == null)
            {
                // A null config stops construction here, so _config is never null afterwards.
                throw new System.NullReferenceException("Victim Config is null");
            }

            _config = config;
        }

        public VictimDesign DesignVictim()
        {
            // Outfit, face and hairstyle are dereferenced below without null checks, so their
            // lists need at least one entry; an empty list makes PickOption return null.
            var chosenSkinMaterial = PickOption(_config.SkinMaterials);
            var outfit = PickOption(_config.Outfits);
            var face = PickOption(_config.Faces);
            var hairstyle = PickOption(_config.Hairstyles);

            var design = new VictimDesign
            {
                Config = _config,
                VictimBody = PickOption(_config.Bodies),
                Gender = _config.Gender,
                FinalVictimText = _config.FinalVictimText_BabelID,
                SkinMaterial = chosenSkinMaterial,
                GutsMaterial = outfit.GutsIsSkin
                    ? chosenSkinMaterial
                    : CreateMaterialInstance(PickOption(outfit.ShirtOutside)),
                ShirtInsideMaterial = outfit.IsShirtless
                    ? chosenSkinMaterial
                    : CreateMaterialInstance(PickOption(outfit.ShirtInside)),
                ShirtOutsideMaterial = outfit.IsShirtless
                    ? chosenSkinMaterial
                    : CreateMaterialInstance(PickOption(outfit.ShirtOutside)),
                ShirtDecalMaterial = PickOption(outfit.ShirtDecals),
                UpperArmMaterial = outfit.IsShirtless || outfit.IsSleeveless
                    ? chosenSkinMaterial
                    : CreateMaterialInstance(PickOption(outfit.UpperArm)),
                LowerArmMaterial = outfit.IsShortSleeve || outfit.IsSleeveless || outfit.IsShirtless
                    ? chosenSkinMaterial
                    : CreateMaterialInstance(PickOption(outfit.LowerArm)),
                UpperLegsMaterial = outfit.IsBikini
                    ? chosenSkinMaterial
                    : CreateMaterialInstance(PickOption(outfit.UpperLegs)),
                LowerLegsMaterial = outfit.IsShorts
                    ? chosenSkinMaterial
                    : CreateMaterialInstance(PickOption(outfit.LowerLegs)),
                ShoesMaterial = outfit.IsBarefoot
                    ? chosenSkinMaterial
                    : CreateMaterialInstance(PickOption(outfit.Shoes)),
                HairMesh = PickOption(hairstyle.Meshes),
                HairPrimaryMaterial = PickOption(hairstyle.PrimaryMaterials),
                HairSecondaryMaterial = PickOption(hairstyle.SecondaryMaterials),
                EyesMaterial = PickOption(face.EyeMaterials),
                EyebrowsMaterial = PickOption(face.EyebrowMaterials),
                MouthMaterial = PickOption(face.Mouths),
            };

            // The integer roll is 0 to 99 and the test uses <, so a chance of 0 never passes and
            // 100 always does.
            if (Random.Range(0, 100) < face.PercentChanceGlasses)
            {
                design.GlassesMesh = PickOption(face.GlassesMeshes);
                // Mesh and material are picked separately, so any glasses mesh can pair with any
                // glasses material.
                design.GlassesMaterial = PickOption(face.GlassesMaterials);
            }

            if (Random.Range(0, 100) < face.PercentChanceStubble)
            {
                design.StubbleMaterial = PickOption(face.StubbleMaterials);
            }

            return design;
        }

        private Material CreateMaterialInstance(MaterialConfig materialConfig)
        {
            // A missing config, material or texture throws an exception naming the victim config,
            // rather than building a half-set material.
            if (materialConfig == null || materialConfig.Material == null || materialConfig.Texture == null)
            {
                throw new System.Exception(string.Format(
                    "Victim Config with InternalID '{0}' contains a null material config", _config.InternalID));
            }

            // The copy takes the texture and tint, so the shared source material asset is left
            // unchanged.
            var mat = Object.Instantiate(materialConfig.Material);
            mat.mainTexture = materialConfig.Texture;
            mat.SetColor("_Color", materialConfig.Color);
            return mat;
        }

        protected T PickOption<T>(System.Collections.Generic.IEnumerable<T> options)
        {
            // Count() and ElementAt enumerate the sequence each time; arrays and lists answer
            // directly.
            if (options == null || options.Count() == 0)
            {
                return default(T);
            }

            if (options.Count() == 1)
            {
                return options.First();
            }

            // The integer Range excludes its upper bound, so three options give an index of 0, 1
            // or 2.
            var index = Random.Range(0, options.Count());
            return options.ElementAt(index);
        }
    }
}
