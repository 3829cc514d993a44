/*
 * Makes a SkinnedMeshRenderer mirror one part of a victim: Copy picks the victim's left arm, right
 * arm or legs according to the Type field and copies that part's shared mesh and materials onto
 * the destination renderer.
 */
using UnityEngine;
using Victims;

public class CopyMaterial : MonoBehaviour
{
    public SkinnedMeshRenderer _destinationMeshRenderer;
    public Type _type;
    
    public void Copy (VictimSetupBehaviour victim)
    {
        // With no destination set, Copy does nothing.
        if (_destinationMeshRenderer == null)
        {
            return;
        }
        
        var skinnedMeshRenderer = GetSkinnedMeshRenderer (victim);
        _destinationMeshRenderer.sharedMesh = skinnedMeshRenderer.sharedMesh;

        foreach (Material material in skinnedMeshRenderer.materials)
        {
            _destinationMeshRenderer.materials = skinnedMeshRenderer.materials;
        }
    }

    /// <summary>
    /// Maps the Type field to the victim's matching part renderer; a value outside the three cases
    /// gives null.
    /// </summary>
    private SkinnedMeshRenderer GetSkinnedMeshRenderer (VictimSetupBehaviour victim)
    {
        if (_type == Type.LeftArm)
        {
            return victim.LeftArm.SkinnedMeshRenderer;
        }

        if (_type == Type.RightArm)
        {
            return victim.RightArm.SkinnedMeshRenderer;
        }

        if (_type == Type.Legs)
        {
            return victim.Legs.SkinnedMeshRenderer;
        }

        return null;
    }

    public enum Type
    {
        LeftArm,
        RightArm,
        Legs
    }
}
