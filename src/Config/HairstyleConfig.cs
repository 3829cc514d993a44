/*
 * Holds the hair meshes for a hairstyle together with lists of primary and secondary materials to
 * dress them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Config
{
    [CreateAssetMenu(fileName = "New Hairstyle", menuName = "Game Config/Victim/Hairstyle Config", order = 1)]
    public class HairstyleConfig : ScriptableObject
    {
        public List<Mesh> Meshes;
        public List<Material> PrimaryMaterials; 
        public List<Material> SecondaryMaterials;
    }
}
