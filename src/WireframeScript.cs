/*
 * Makes a line-topology copy of a triangle mesh for wireframe drawing and keeps its vertices in
 * step with the source. StartWireframe turns each triangle into its three edges as index pairs, so
 * edges shared by two triangles are listed twice. UpdateWireframe then copies the source positions
 * and stores the source normals in UV channel 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class WireframeScript : MonoBehaviour
{
    private Mesh _mesh;
    private List<int> _inds;
    
    public void StartWireframe(Mesh mesh)
    {
        _mesh = new Mesh();
        _inds = new List<int>();
        _mesh.vertices = mesh.vertices;
        // Reads submesh 0 as a triangle list whose index count is a multiple of three.
        for (int i = 0; i < mesh.GetIndices(0).Length; i+=3)
        {
            _inds.Add(mesh.GetIndices(0)[i]);
            _inds.Add(mesh.GetIndices(0)[i+1]);
            _inds.Add(mesh.GetIndices(0)[i+1]);
            _inds.Add(mesh.GetIndices(0)[i+2]);
            _inds.Add(mesh.GetIndices(0)[i+2]);
            _inds.Add(mesh.GetIndices(0)[i]);
        }

        _mesh.uv = mesh.uv;
        _mesh.SetIndices(_inds.ToArray(), MeshTopology.Lines, 0);
        GetComponent<MeshFilter>().mesh = _mesh;
    }

    public void UpdateWireframe(Mesh mesh)
    {
        _mesh.vertices = mesh.vertices;
        _mesh.SetUVs(1, new List<Vector3>(mesh.normals));
    }
}
