// Scene "mesh": the mesh experiments side by side on unit cubes built in code: Cut and SplitNow (Space),
// a SplitterSingleCut that overlaps its Target from the start, Explosion (A), ExplodeTriangles, Example's polygon.
using System.Collections.Generic;
using MeshSplitting.Splitables;
using MeshSplitting.Splitters;
using UnityEngine;
using static SceneTools;

public static class MeshScene {

	public static GameObject Build(){
		GameObject scene = new GameObject("MeshScene");
		scene.SetActive(false);

		// Cut's cube is cut on Space by the world plane y = 0 through its centre (normal parameters 0,0: normal up).
		Cut cut = Cube(scene, "Cut", new Vector3(-3f, 0f, 0f), Vector3.one).AddComponent<Cut>();
		cut.planePoint = cut.transform.position;
		cut.mat = cut.GetComponent<MeshRenderer>().sharedMaterial;

		// On Space SplitNow splits each bar by a plane through its own point turned at random; both bars cross
		// that point, so every such plane cuts them.
		GameObject splitNow = Child(scene, "SplitNow");
		splitNow.transform.position = new Vector3(0f, 3f, 0f);
		splitNow.AddComponent<SplitNow>();
		Splitable(scene, "Bar1", splitNow.transform.position, new Vector3(2f, 0.5f, 0.5f));
		Splitable(scene, "Bar2", splitNow.transform.position, new Vector3(0.5f, 0.5f, 2f));

		// The splitter's thin trigger, tilted 30 degrees, lies inside the Target: it splits it in the first frame.
		Splitable(scene, "Target", new Vector3(3f, 3f, 0f), Vector3.one);
		GameObject splitter = Child(scene, "SplitterSingleCut");
		splitter.transform.position = new Vector3(3f, 3f, 0f);
		splitter.transform.rotation = Quaternion.Euler(0f, 0f, 30f);
		splitter.AddComponent<BoxCollider>().size = new Vector3(1.5f, 0.05f, 1.5f);
		splitter.AddComponent<SplitterSingleCut>();

		// Away from the origin, so the explosion's centre gives it a direction.
		Cube(scene, "Explosion", new Vector3(0f, -3f, 0f), Vector3.one).AddComponent<Explosion>();

		ExplodeTriangles explode = Cube(scene, "ExplodeTriangles", new Vector3(3f, -3f, 0f), Vector3.one).AddComponent<ExplodeTriangles>();
		explode.vel = 2f;
		explode.rotVel = 360f;
		explode.maxVelTime = 1f;
		explode.animVel = Curve(0f, 0f, 1f, 1f);
		explode.animScale = Curve(0f, 1f, 1f, 0f);
		explode.animRot = Curve(0f, 1f, 1f, 0f);

		// A concave L, counterclockwise.
		GameObject polygon = Child(scene, "Example");
		polygon.transform.position = new Vector3(-3f, -3f, 0f);
		Renderer(polygon, "Polygon");
		polygon.AddComponent<Example>().vertices2D = new Vector2[] {
			new Vector2(0f, 0f), new Vector2(2f, 0f), new Vector2(2f, 1f), new Vector2(1f, 1f), new Vector2(1f, 2f), new Vector2(0f, 2f)
		};

		// Gets its line mesh from a caller of StartWireframe.
		GameObject wireframe = Child(scene, "Wireframe");
		wireframe.transform.position = new Vector3(0f, -6f, 0f);
		Renderer(wireframe, "Wireframe");
		wireframe.AddComponent<WireframeScript>();
		return scene;
	}

	/// A unit cube centred on the origin, each triangle with its own three vertices (as ExplodeTriangles needs),
	/// wound so that the normals point out.
	public static Mesh CubeMesh(){
		Vector3[] axes = { Vector3.right, Vector3.up, Vector3.forward };
		List<Vector3> vertices = new List<Vector3>();
		for(int a = 0; a < 3; a++){
			for(int s = -1; s <= 1; s += 2){
				Vector3 n = axes[a] * (0.5f * s), u = axes[(a + 1) % 3] * (0.5f * s), w = axes[(a + 2) % 3] * 0.5f;
				vertices.AddRange(new Vector3[] { n - u - w, n + u - w, n + u + w, n - u - w, n + u + w, n - u + w });
			}
		}
		int[] indices = new int[vertices.Count];
		for(int i = 0; i < indices.Length; i++) indices[i] = i;
		Mesh mesh = new Mesh();
		mesh.SetVertices(vertices);
		mesh.SetIndices(indices, MeshTopology.Triangles, 0);
		mesh.RecalculateNormals();
		return mesh;
	}

	static GameObject Cube(GameObject parent, string name, Vector3 position, Vector3 scale){
		GameObject go = Child(parent, name);
		go.transform.position = position;
		go.transform.localScale = scale;
		Renderer(go, name);
		go.GetComponent<MeshFilter>().mesh = CubeMesh();
		return go;
	}

	static void Splitable(GameObject parent, string name, Vector3 position, Vector3 scale){
		GameObject go = Cube(parent, name, position, scale);
		go.AddComponent<BoxCollider>();
		go.AddComponent<Splitable>();
	}
}
