/*
 * Holds the facial-feature options for one victim face: material lists for eyebrows, eyes and
 * mouths, plus glasses and stubble that each carry an integer chance beside their mesh and
 * material lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Config
{
    [CreateAssetMenu(fileName = "New Face", menuName = "Game Config/Victim/Face Config", order = 1)]
    public class FaceConfig : ScriptableObject
    {
        public List<Material> EyebrowMaterials;
        public List<Material> EyeMaterials;
        public List<Material> Mouths;

        public int PercentChanceGlasses;
        public List<Mesh> GlassesMeshes; 
        public List<Material> GlassesMaterials;

        public int PercentChanceStubble;
        public List<Material> StubbleMaterials;
    }
}
