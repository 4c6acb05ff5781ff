/*
 * A splitter that destroys its own GameObject in the first Update after a cut, or once 0.1 seconds
 * pass without one.
 */
using UnityEngine;
using MeshSplitting.Splitables;

namespace MeshSplitting.Splitters {
	[AddComponentMenu("Mesh Splitting/Splitter Single Cut")]
	public class SplitterSingleCut : Splitter {
		bool _hasCut = false;
		float _time = 0.1f;

		protected override void SplitObject(ISplitable splitable, GameObject go) {
			splitable.Split(_transform);
			_hasCut = true;
		}

		protected virtual void Update() {
			_time -= Time.deltaTime;
			if (_hasCut || _time <= 0f)
				Destroy(gameObject);
		}
	}
}
