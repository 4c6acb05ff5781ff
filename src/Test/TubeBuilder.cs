/*
 * Builds the tube as a grid mesh of pointsInCircle + 1 by pointsInLength + 1 vertices, with two
 * triangles per cell, and leaves the vertex positions to the curve manager. StartManager creates
 * the mesh, index and UV buffers once and must run before UpdateTube. UpdateTube has the curve
 * manager rewrite the shared vertex list, then uploads it and recomputes normals. For example, 8
 * around and 10 along give 99 vertices and 480 indices.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Test
{
    public class TubeBuilder : MonoBehaviour
    {
        public float widthTube;
        public int pointsInCircle;
        public int pointsInLength;

        private Mesh tubeMesh;
        private List<Vector3> vs;
        private List<Vector2> uvs;
        private int[] inds;
        public CurveManager curveManager;

        public void StartManager()
        {
            tubeMesh = new Mesh();
            vs = new List<Vector3>();

            GetComponent<MeshRenderer>().enabled = true;

            // Positions start at zero; only the count matters until the first UpdateTube.
            for (int i = 0; i < (pointsInCircle + 1) * (pointsInLength + 1); i++)
            {
                vs.Add(Vector3.zero);
            }
            tubeMesh.SetVertices(vs);

            inds = new int[6 * pointsInCircle * pointsInLength];
            uvs = new List<Vector2>();

            int incrementer = 0;

            // Each row has pointsInCircle + 1 vertices because the seam vertex is duplicated,
            // letting u reach 0.5 instead of wrapping back to 0.
            for (int y = 0; y < pointsInLength; y++)
            {
                for (int x = 0; x < pointsInCircle; x++)
                {
                    uvs.Add(new Vector2(0.5f * x / pointsInCircle, 1f * y / pointsInLength));
                    // Cell (x, y) becomes triangles (x+1,y),(x,y),(x+1,y+1) and
                    // (x,y+1),(x+1,y+1),(x,y); this order sets the face winding.
                    inds[incrementer + 1] = x + (y * (pointsInCircle + 1));
                    inds[incrementer] = (x + 1) + (y * (pointsInCircle + 1));
                    inds[incrementer + 2] = (x + 1) + ((y + 1) * (pointsInCircle + 1));
                    inds[incrementer + 4] = (x + 1) + ((y + 1) * (pointsInCircle + 1));
                    inds[incrementer + 3] = (x) + ((y + 1) * (pointsInCircle + 1));
                    inds[incrementer + 5] = x + (y * (pointsInCircle + 1));
                    incrementer += 6;
                }
                // Each row's duplicated seam vertex gets u = 0.5, and the loop below adds the last
                // row at v = 1, so the UV count matches the vertex count.
                uvs.Add(new Vector2(0.5f, 1f * y / pointsInLength));
            }
            for (int x = 0; x < pointsInCircle + 1; x++)
            {
                uvs.Add(new Vector2(0.5f * x / pointsInCircle, 1f));
            }
            tubeMesh.SetUVs(0, uvs);
            tubeMesh.SetIndices(inds, MeshTopology.Triangles, 0);
            GetComponent<MeshFilter>().mesh = tubeMesh;
            curveManager.StartManager(pointsInLength, pointsInCircle);
        }

        public void UpdateTube()
        {
            // vs is passed by ref so the curve manager writes positions into the same list the
            // mesh uploads.
            curveManager.UpdateCurve(ref vs);
            tubeMesh.SetVertices(vs);
            tubeMesh.RecalculateNormals();
        }

        public Mesh GetMesh()
        {
            return tubeMesh;
        }
    }
}
