/*
 * Builds a straight ribbon in a random xy direction starting at the object's origin. Each frame it
 * advances a life value that the material reads as _life, and once life passes 2 it destroys the
 * mesh, the material and the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathEnemy : MonoBehaviour {

    public float lenghtLine;
    public float widthLine;
    public float pointsLine;

    private Mesh mesh;
    private List<Vector3> vs;
    private List<int> inds;
    private List<Vector2> uvs;

    private float life; //goes from 0 to 1. The shader in charge od controlling the curve movement is the one in charge of managing the life

    private float vel;

	// Use this for initialization
	void OnEnable () 
    {
        life = 0f;
        // The integer Random.Range excludes its maximum, so vel is 1 to 4.
        vel = Random.Range(1, 5);
        // The length is multiplied in place by 1/3 to 5/3, so every enable scales the previous
        // length again.
        lenghtLine *= Random.Range(1, 6) / 3f;

        mesh = new Mesh();
        vs = new List<Vector3>();
        inds = new List<int>();
        uvs = new List<Vector2>();

        Vector3 normal = Random.onUnitSphere;
        // Flattening to z 0 keeps the line in the xy plane. The tangent (y, -x) is perpendicular
        // to it within that plane.
        normal.z = 0f;
        normal.Normalize();
        Vector3 tangent = normal;
        tangent.x = normal.y;
        tangent.y = -normal.x;

        for (int i = 0; i < pointsLine; i++)
        {
            // Each point gets two vertices, offset ±widthLine along the tangent. UV y runs from 0
            // to 1 along the line; with pointsLine 5 it steps 0, 0.25 and so on.
            vs.Add(widthLine * tangent + normal * lenghtLine *  i /(pointsLine- 1f));
            vs.Add(-widthLine * tangent + normal * lenghtLine * i / (pointsLine - 1f));
            uvs.Add(new Vector2(0f, i / (pointsLine - 1f)));
            uvs.Add(new Vector2(1f, i / (pointsLine - 1f)));
        }

        for (int i=0;i<pointsLine-1; i++)
        {
            // Points i and i+1 form a quad of two triangles.
            inds.Add(2*i);
            inds.Add(2*i+1);
            inds.Add(2*(i+1));

            inds.Add(2*(i+1) + 1);
            inds.Add(2 * (i + 1));
            inds.Add(2*i + 1);
        }

        mesh.SetVertices(vs);
        mesh.SetUVs(0, uvs);
        mesh.SetIndices(inds.ToArray(), MeshTopology.Triangles, 0);

        GetComponent<MeshFilter>().mesh = mesh;
    }
	
	// Update is called once per frame
	void Update () 
    {
        // With vel 2, life passes 2 after about one second.
        life += vel * Time.deltaTime;

        GetComponent<MeshRenderer>().material.SetFloat("_life", life);

        if (life > 2f)
        {
            // The mesh and the instanced material were created by this object, so they are
            // destroyed explicitly along with it.
            Destroy(mesh);
            Destroy(GetComponent<MeshRenderer>().material);
            Destroy(this.gameObject);
        }
	}
}
