using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Victims
{
    /// <summary>
    /// One body part of a victim: it collects a material for each slot it is given, then puts them
    /// on its renderer in slot order.
    /// </summary>
    public abstract class VictimPartBehaviourBase : MonoBehaviour
    {
        public SkinnedMeshRenderer SkinnedMeshRenderer;

        protected Dictionary<VictimMaterialType, Material> _materials;

        /// <summary>
        /// Forgets the materials of any earlier design.
        /// </summary>
        public virtual void Setup()
        {
            _materials = new Dictionary<VictimMaterialType, Material>();
        }

        public void AddMaterial(VictimMaterialType type, Material material)
        {
            _materials[type] = material;
        }

        public void ApplyMaterials()
        {
            SkinnedMeshRenderer.materials = _materials.OrderBy(m => m.Key).Select(m => m.Value).ToArray();
        }
    }
}
