using UnityEngine;

namespace MeshSplitting.SplitterMath {
	/// <summary>
	/// A plane through a point. PointSide is the signed distance of a point, positive on the normal's side.
	/// </summary>
	public struct PlaneMath {
		Vector3 normal;
		float distance;

		public PlaneMath(Vector3 point, Vector3 normal) {
			this.normal = normal.normalized;
			distance = -Vector3.Dot(this.normal, point);
		}

		public float PointSide(Vector3 point) {
			return Vector3.Dot(normal, point) + distance;
		}
	}
}
