/*
 * Turns its collider into a trigger. When another collider enters, it splits that object by this
 * object's transform, using only the first component on it that implements ISplitable.
 */
using UnityEngine;
using MeshSplitting.Splitables;

namespace MeshSplitting.Splitters {
	[AddComponentMenu("Mesh Splitting/Splitter")]
	[RequireComponent(typeof(Collider))]
	public class Splitter : MonoBehaviour {
		protected Transform _transform;

		protected virtual void Awake() {
			_transform = GetComponent<Transform>();
			GetComponent<Collider>().isTrigger = true;
		}

		void OnTriggerEnter(Collider other) {
			foreach (MonoBehaviour comp in other.GetComponents<MonoBehaviour>()) {
				ISplitable splitable = comp as ISplitable;
				if (splitable != null) {
					SplitObject(splitable, other.gameObject);
					break;
				}
			}
		}

		/// <summary>
		/// Subclasses override this to add behaviour around the split.
		/// </summary>
		protected virtual void SplitObject(ISplitable splitable, GameObject go) {
			splitable.Split(_transform);
		}
	}
}
