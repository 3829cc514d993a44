/*
 * Draws a thin flat beam for a cop on each LateUpdate by rewriting the MeshFilter's mesh so it
 * runs from this object's origin along local z to the first hit in the FOV2DEyes list. When there
 * are no hits, the mesh keeps the last beam it drew. Both components are fetched once in Start, so
 * they must be on this GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

//script to generate simple laser sights for cops 
public class CopLaserSightBehaviour : MonoBehaviour
{
    private FOV2DEyes _eyes;
    private List<RaycastHit> _hits;
    private int _i;

    private Mesh _mesh;
    private int[] _newTriangles;
    private Vector2[] _newUv;
    private Vector3[] _newVertices;
    private int _vertex;

    
	void Start () {

        _mesh = GetComponent<MeshFilter>().mesh;
        _eyes = gameObject.GetComponent<FOV2DEyes>();
	}

	void LateUpdate () {
	    UpdateMesh();
	}

    void UpdateMesh()
    {
        // Without a hit there is no length to draw, so the last beam stays.
        if (_eyes.hits == null || _eyes.hits.Count == 0)
        {
            return;
        }
        // Takes the first two hits, or the only one; only the first is used for the beam length.
        _hits = _eyes.hits.GetRange(0, Mathf.Min(2, _eyes.hits.Count));

        if (_mesh.vertices.Length != 1)
        {
            _mesh.Clear();
            // Six triangle indices fan out from vertex 0: the loop writes (0,1,2) at index 0 and
            // (0,2,3) at index 3, acting only on multiples of three.
            _newVertices = new Vector3[6];
            _newTriangles = new int[6];
            _i = 0;
            _vertex = 1;
            while (_i < _newTriangles.Length)
            {
                if (_i%3 == 0)
                {
                    _newTriangles[_i] = 0;
                    _newTriangles[_i + 1] = _vertex;
                    _newTriangles[_i + 2] = _vertex + 1;
                    _vertex++;
                }
                _i++;
            }
        }
        // The hit point is converted into local space so its z is the distance ahead; a hit 3
        // units straight ahead puts the far corners at (-0.02,0,3) and (0.02,0,3).
        var beamLength = transform.InverseTransformPoint(_hits[0].point).z;
        _newVertices[0] = Vector3.zero;

        //width of the beam
        var width = 0.02f;

        _newVertices[1] = new Vector3(-width, 0, beamLength);
        _newVertices[2] = new Vector3(width, 0, beamLength);
        _newVertices[3] = new Vector3(width, 0, 0);
        _newVertices[4] = new Vector3(-width, 0, 0);
        // The UVs reuse each vertex's x and z, so the texture coordinate along the beam grows with
        // its length.
        _newUv = new Vector2[_newVertices.Length];
        _i = 0;
        while (_i < _newUv.Length)
        {
            _newUv[_i] = new Vector2(_newVertices[_i].x, _newVertices[_i].z);
            _i++;
        }
        // Vertices are assigned before the indices so the triangles refer to vertices that already
        // exist; normals and bounds are recalculated to match the new shape.
        _mesh.vertices = _newVertices;
        _mesh.triangles = _newTriangles;
        _mesh.uv = _newUv;
        _mesh.RecalculateNormals();
        _mesh.RecalculateBounds();
    }
}
