using UnityEngine;

namespace Victims
{
    /// <summary>
    /// The head, with its glasses as a renderer of their own that shows only when a design has them.
    /// </summary>
    public class VictimHeadBehaviour : VictimPartBehaviourBase
    {
        public SkinnedMeshRenderer Glasses;

        public override void Setup()
        {
            base.Setup();
            Glasses.gameObject.SetActive(false);
        }

        public void AddGlasses(Mesh glassesMesh, Material glassesMaterial)
        {
            Glasses.sharedMesh = glassesMesh;
            Glasses.materials = new[] { glassesMaterial };
            Glasses.gameObject.SetActive(true);
        }

        public void AddStubble(Material stubbleMaterial)
        {
            AddMaterial(VictimMaterialType.Stubble, stubbleMaterial);
        }
    }
}
