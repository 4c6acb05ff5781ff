/*
 * Declares Split(Transform); Splitable implements it by cutting along that transform's plane.
 */
using UnityEngine;

namespace MeshSplitting.Splitables {
	public interface ISplitable {
		void Split(Transform splitTransform);
	}
}
