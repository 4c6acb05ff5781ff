/*
 * Refreshes the Splitable list every frame. On Space, splits each one through this object's
 * transform, randomly re-rotated before every split.
 */
using UnityEngine;
using MeshSplitting.Splitables;

public class SplitNow : MonoBehaviour {
	public Splitable[] splitables;

	void Update () {
		splitables = FindObjectsOfType<Splitable>();
		
		if(Input.GetKeyDown(KeyCode.Space)) {
			foreach (Splitable splitable in splitables) {
				transform.Rotate(Random.Range(0f,360f), Random.Range(0f,360f), Random.Range(0f,360f));
				splitable.Split(transform);
			}
		}
	}
}
