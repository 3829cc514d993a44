/*
 * Once, in Start, gives the destination renderer the source's materials and shared mesh; if either
 * reference is missing nothing happens, and later changes to the source are not followed.
 */
using UnityEngine;

public class CopyMaterialsAndMesh : MonoBehaviour
{
    public SkinnedMeshRenderer _sourceMeshRenderer;
    public SkinnedMeshRenderer _destinationMeshRenderer;

    private void Start()
    {
        if (_sourceMeshRenderer == null || _destinationMeshRenderer == null)
        {
            return;
        }

        _destinationMeshRenderer.materials = _sourceMeshRenderer.materials;
        _destinationMeshRenderer.sharedMesh = _sourceMeshRenderer.sharedMesh;
    }
}
