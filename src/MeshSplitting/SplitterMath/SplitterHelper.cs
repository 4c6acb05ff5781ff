/*
 * Tolerance-based comparisons for vectors and plane tests. Two floats count as equal when their
 * difference lies strictly between -Threshold and Threshold. GetPlaneSide uses the same band to
 * skip triangle corners that sit on the plane.
 */
using UnityEngine;

namespace MeshSplitting.SplitterMath {
	public static class SplitterHelper {

		/// <summary>
		/// Shared mutable tolerance: changing it affects all three checks in this class.
		/// </summary>
		public static float Threshold = 0.00001f;

		public static bool CompareVector2(Vector2 vecA, Vector2 vecB) {
			return CompareVector2(ref vecA, ref vecB);
		}
		public static bool CompareVector2(ref Vector2 vecA, ref Vector2 vecB) {
			if ((vecA.x - vecB.x) < Threshold && (vecA.x - vecB.x) > -Threshold)
				if ((vecA.y - vecB.y) < Threshold && (vecA.y - vecB.y) > -Threshold)
					return true;
			return false;
		}


		public static bool CompareVector3(Vector3 vecA, Vector3 vecB) {
			return CompareVector3(ref vecA, ref vecB);
		}
		public static bool CompareVector3(ref Vector3 vecA, ref Vector3 vecB) {
			if ((vecA.x - vecB.x) < Threshold && (vecA.x - vecB.x) > -Threshold)
				if ((vecA.y - vecB.y) < Threshold && (vecA.y - vecB.y) > -Threshold)
					if ((vecA.z - vecB.z) < Threshold && (vecA.z - vecB.z) > -Threshold)
						return true;
			return false;
		}

		/// <summary>
		/// Returns the PointSide value of the first of the three vertices whose value is outside
		/// the Threshold band. If all three are inside it, returns the third vertex's value. Later
		/// vertices are read only when the earlier ones are inside the band.
		/// </summary>
		public static float GetPlaneSide(PlaneMath plane, Vector3[] vertices) {
			float side = plane.PointSide(vertices[0]);
			if (side < Threshold && side > -Threshold) {
				side = plane.PointSide(vertices[1]);
				if (side < Threshold && side > -Threshold) {
					side = plane.PointSide(vertices[2]);
				}
			}
			return side;
		}
	}
}
