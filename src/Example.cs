using UnityEngine;

public class Example : MonoBehaviour 
{
	public Vector2[] vertices2D;
	private Mesh msh;
	
	/// <summary>
	/// Rebuilds the mesh every frame from vertices2D in the XY plane. This needs a MeshFilter on
	/// the object.
	/// </summary>
	void Update () {
		// Use the triangulator to get indices for creating triangles
		Triangulator tr = new Triangulator(vertices2D);
		int[] indices = tr.Triangulate();
		
		// Create the Vector3 vertices
		Vector3[] vertices = new Vector3[vertices2D.Length];
		for (int i=0; i<vertices.Length; i++) {
			vertices[i] = new Vector3(vertices2D[i].x, vertices2D[i].y, 0);
		}
		
		// Create the mesh, in place of last frame's
		Destroy(msh);
		msh = new Mesh();
		msh.vertices = vertices;
		msh.triangles = indices;
		msh.RecalculateNormals();
		msh.RecalculateBounds();
		
		// Set up game object with mesh;
		GetComponent<MeshFilter>().mesh = msh;
	}
}
