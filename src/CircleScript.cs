/*
 * Draws a unit circle as a closed line strip, expands it while fading its tint, and then destroys
 * itself. StartCircle registers destroyMe with GameManager.CleanBackgroundDelegate so a cleanup
 * there can remove the circle early. destroyMe unregisters before destroying, so the delegate
 * keeps no reference to the destroyed object.
 */
using UnityEngine;
using System.Collections;
using Test;

public class CircleScript : MonoBehaviour {

    public float animTime;
    public float maxScale;

	private Mesh _mesh;


    private int _sizeMesh = 40;

    private Vector3[] _vs;
    private int[] _inds;

    private GameManager gameManager;

    public void StartCircle(GameManager gameManager)
    {
		GameManager.CleanBackgroundDelegate += destroyMe;
        this.gameManager = gameManager;

		_mesh = new Mesh ();
        _vs = new Vector3[_sizeMesh];
        // One extra index repeats vertex 0, which closes the strip.
        _inds = new int[_sizeMesh + 1];

        for (int j = 0; j < _sizeMesh; j++)
        {
            _inds[j] = j;
        }
        _inds[_sizeMesh] = 0;

        for (int i= 0; i < _sizeMesh; i++)
        {
            _vs[i] = new Vector3(Mathf.Cos(Mathf.PI * 2 * i / _sizeMesh), Mathf.Sin(Mathf.PI * 2 * i / _sizeMesh), 0f);
        }

        _mesh.vertices = _vs;
        _mesh.SetIndices(_inds, MeshTopology.LineStrip, 0);
		GetComponent<MeshFilter>().mesh = _mesh;

        StartCoroutine(CircleCoroutine());
    }

    IEnumerator CircleCoroutine()
    {
        float time = 0;
        transform.localScale = Vector3.zero;
        while(time<animTime)
        {
            transform.localScale = time / animTime * maxScale * Vector3.one;
            GetComponent<MeshRenderer>().material.SetVector("_TintColor", (1f- time / animTime) * Color.white);
			// Progress is scaled by velCurve. For example, velCurve 0.5 doubles the animation's
			// duration.
			time += gameManager.velCurve * Time.deltaTime;
            yield return null;
        }
        destroyMe();
    }

	void destroyMe()
	{
		GameManager.CleanBackgroundDelegate -= destroyMe;
		Destroy (gameObject);
	}

}
