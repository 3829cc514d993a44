/*
 * Pairs a material with a texture and a color as one option that outfit lists can offer.
 */
using UnityEngine;

namespace Config
{
    [CreateAssetMenu(fileName = "New Material", menuName = "Game Config/Victim/Material Config", order = 1)]
    public class MaterialConfig : ScriptableObject
    {
        public Material Material;
        public Texture2D Texture;
        public Color Color;
    }
}
