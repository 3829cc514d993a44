/*
 * Adds to VictimPartBehaviourBase only a swap of the renderer's shared mesh.
 */
using UnityEngine;

namespace Victims
{
    public class VictimHairBehaviour : VictimPartBehaviourBase
    {
        public void ChangeHair(Mesh hairMesh)
        {
            SkinnedMeshRenderer.sharedMesh = hairMesh;
        }
    }
}
