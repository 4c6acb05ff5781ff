using System.Collections.Generic;
using UnityEngine;
using MeshSplitting.SplitterMath;

namespace MeshSplitting.Splitables {
	[AddComponentMenu("Mesh Splitting/Splitable")]
	[RequireComponent(typeof(MeshFilter))]
	public class Splitable : MonoBehaviour, ISplitable {

		/// <summary>
		/// Splits the mesh by the plane through splitTransform, its up as the normal, into two new objects that
		/// keep a Splitable, then destroys this one. A triangle that crosses the plane is cut in three: one on
		/// the side of its lone corner, two on the other.
		/// </summary>
		public void Split(Transform splitTransform) {
			PlaneMath plane = new PlaneMath(splitTransform.position, splitTransform.up);
			Vector3[] vertices = GetComponent<MeshFilter>().mesh.vertices;
			int[] triangles = GetComponent<MeshFilter>().mesh.triangles;
			List<Vector3> upper = new List<Vector3>();
			List<Vector3> lower = new List<Vector3>();

			for (int i = 0; i < triangles.Length; i += 3) {
				Vector3[] local = { vertices[triangles[i]], vertices[triangles[i + 1]], vertices[triangles[i + 2]] };
				Vector3[] world = new Vector3[3];
				float[] sides = new float[3];
				bool above = false, below = false;
				for (int j = 0; j < 3; j++) {
					world[j] = transform.TransformPoint(local[j]);
					sides[j] = plane.PointSide(world[j]);
					above |= sides[j] > SplitterHelper.Threshold;
					below |= sides[j] < -SplitterHelper.Threshold;
				}

				if (!(above && below)) {
					AddTriangle(SplitterHelper.GetPlaneSide(plane, world) >= 0f ? upper : lower, local[0], local[1], local[2]);
					continue;
				}

				// The lone corner is the one whose side differs from both others; the triangle is walked from it
				// so the winding stays.
				int lone = 0;
				for (int j = 0; j < 3; j++) {
					if ((sides[j] >= 0f) != (sides[(j + 1) % 3] >= 0f) && (sides[j] >= 0f) != (sides[(j + 2) % 3] >= 0f))
						lone = j;
				}
				Vector3 p0 = local[lone], p1 = local[(lone + 1) % 3], p2 = local[(lone + 2) % 3];
				float d0 = sides[lone], d1 = sides[(lone + 1) % 3], d2 = sides[(lone + 2) % 3];
				Vector3 q1 = Vector3.Lerp(p0, p1, d0 / (d0 - d1));
				Vector3 q2 = Vector3.Lerp(p0, p2, d0 / (d0 - d2));
				List<Vector3> loneSide = d0 >= 0f ? upper : lower;
				List<Vector3> otherSide = d0 >= 0f ? lower : upper;
				AddTriangle(loneSide, p0, q1, q2);
				AddTriangle(otherSide, q1, p1, p2);
				AddTriangle(otherSide, q1, p2, q2);
			}

			CreatePart(upper, "_upper");
			CreatePart(lower, "_lower");
			Destroy(gameObject);
		}

		// Triangles with two equal corners have no area and are left out.
		void AddTriangle(List<Vector3> part, Vector3 a, Vector3 b, Vector3 c) {
			if (SplitterHelper.CompareVector3(a, b) || SplitterHelper.CompareVector3(b, c) || SplitterHelper.CompareVector3(c, a))
				return;
			part.Add(a);
			part.Add(b);
			part.Add(c);
		}

		void CreatePart(List<Vector3> vertices, string suffix) {
			if (vertices.Count == 0)
				return;
			int[] indices = new int[vertices.Count];
			for (int i = 0; i < indices.Length; i++)
				indices[i] = i;
			Mesh mesh = new Mesh();
			mesh.SetVertices(vertices);
			mesh.SetIndices(indices, MeshTopology.Triangles, 0);
			mesh.RecalculateNormals();

			GameObject part = new GameObject(name + suffix);
			part.transform.SetParent(transform.parent, false);
			part.transform.localPosition = transform.localPosition;
			part.transform.localRotation = transform.localRotation;
			part.transform.localScale = transform.localScale;
			part.AddComponent<MeshFilter>().mesh = mesh;
			MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
			if (meshRenderer != null)
				part.AddComponent<MeshRenderer>().sharedMaterial = meshRenderer.sharedMaterial;
			if (GetComponent<Collider>() != null) {
				BoxCollider box = part.AddComponent<BoxCollider>();
				box.center = mesh.bounds.center;
				box.size = mesh.bounds.size;
			}
			part.AddComponent<Splitable>();
		}
	}
}
