/*
 * Applies a VictimDesign to a victim's six part behaviours. Setup stores the design, prepares each
 * part, queues materials by type through SetGuts, SetSkin, SetOutfit, SetHairstyle and SetFace,
 * then has every part apply what was queued. The queueing steps are virtual, so a subclass can
 * change one step while Setup keeps the order.
 */
using Config;
using UnityEngine;

namespace Victims
{
    public class VictimSetupBehaviour : MonoBehaviour
    {
        public VictimDesign Design { get; protected set; }
        public VictimConfig DesignedFromConfig;
        public Transform Scale;

        public VictimBodyBehaviour Body;
        public VictimHeadBehaviour Head;
        public VictimHairBehaviour Hair;
        public VictimArmBehaviour LeftArm;
        public VictimArmBehaviour RightArm;
        public VictimLegsBehaviour Legs;

        public VictimPartBehaviourBase[] AllParts { get; protected set; }

        public virtual void Setup(VictimDesign design)
        {
            Design = design;
            DesignedFromConfig = Design.Config;

            // All six part fields must be assigned on the prefab, since every loop below calls
            // into each entry.
            AllParts = new VictimPartBehaviourBase[] { Body, Head, Hair, LeftArm, RightArm, Legs };

            // Parts are prepared before any material is queued; the queueing steps below depend on
            // that.
            foreach (var part in AllParts)
            {
                part.Setup();
            }

            SetGuts();
            SetSkin();
            SetOutfit();
            SetHairstyle();
            SetFace();

            // Materials are applied only after every type has been queued, so each part gets its
            // full set at once.
            foreach (var part in AllParts)
            {
                part.ApplyMaterials();
            }
        }

        /// <summary>
        /// Guts and skin go to every part; clothing, hair and face materials go only to the parts
        /// that show them.
        /// </summary>
        public virtual void SetGuts()
        {
            foreach (var part in AllParts)
            {
                part.AddMaterial(VictimMaterialType.Guts, Design.GutsMaterial);
            }
        }

        public virtual void SetSkin()
        {
            var skinMaterial = Design.SkinMaterial;
            foreach (var part in AllParts)
            {
                part.AddMaterial(VictimMaterialType.Skin, skinMaterial);
            }
        }

        public virtual void SetOutfit()
        {
            // Clothing materials are passed even when null; on bare regions they are the skin
            // material itself.
            Body.AddMaterial(VictimMaterialType.ShirtOutside, Design.ShirtOutsideMaterial);
            Body.AddMaterial(VictimMaterialType.ShirtInside, Design.ShirtInsideMaterial);
            // Only the decal is skipped when missing, since the outfit may have no decal options.
            if (Design.ShirtDecalMaterial != null)
            {
                Body.AddMaterial(VictimMaterialType.ShirtDecal, Design.ShirtDecalMaterial);
            }

            // Both arms get the same material objects, so they always match.
            LeftArm.AddMaterial(VictimMaterialType.UpperArm, Design.UpperArmMaterial);
            LeftArm.AddMaterial(VictimMaterialType.LowerArm, Design.LowerArmMaterial);
            RightArm.AddMaterial(VictimMaterialType.UpperArm, Design.UpperArmMaterial);
            RightArm.AddMaterial(VictimMaterialType.LowerArm, Design.LowerArmMaterial);
            Legs.AddMaterial(VictimMaterialType.UpperLegs, Design.UpperLegsMaterial);
            Legs.AddMaterial(VictimMaterialType.LowerLegs, Design.LowerLegsMaterial);
            Legs.AddMaterial(VictimMaterialType.Shoes, Design.ShoesMaterial);
        }

        public virtual void SetHairstyle()
        {
            // The mesh is swapped before the hair materials are queued; both hair materials can be
            // null if the hairstyle lists them empty.
            Hair.ChangeHair(Design.HairMesh);
            Hair.AddMaterial(VictimMaterialType.HairPrimary, Design.HairPrimaryMaterial);
            Hair.AddMaterial(VictimMaterialType.HairSecondary, Design.HairSecondaryMaterial);
        }

        public virtual void SetFace()
        {
            Head.AddMaterial(VictimMaterialType.Eyes, Design.EyesMaterial);
            Head.AddMaterial(VictimMaterialType.Eyebrows, Design.EyebrowsMaterial);
            Head.AddMaterial(VictimMaterialType.Mouth, Design.MouthMaterial);

            // Glasses are added only when both mesh and material were rolled; stubble needs only
            // its material.
            if (Design.GlassesMesh != null && Design.GlassesMaterial != null)
            {
                Head.AddGlasses(Design.GlassesMesh, Design.GlassesMaterial);
            }

            if (Design.StubbleMaterial != null)
            {
                Head.AddStubble(Design.StubbleMaterial);
            }
        }
    }
}
