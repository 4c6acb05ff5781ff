/*
 * Pressing A averages the mesh's local vertices, converts that average to world space and starts a
 * coroutine that animates the object in two phases. For one second the object only jitters its
 * rotation. For ten seconds after that it moves at 10 units per second along the direction from
 * the world origin to that averaged point, while spinning about a random axis.
 */
using UnityEngine;
using System.Collections;

public class Explosion : MonoBehaviour
{
    /// <summary>
    /// World-space vertex average written by Update on each A press and read every frame of the
    /// second phase, so a later press also changes coroutines already running.
    /// </summary>
    private Vector3 center;
    private bool brownianMotion;

    void Start()
    {
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        { 
            center = Vector3.zero;
            // Sums every local-space vertex, then divides by the count, giving the centroid; for
            // example vertices (0,0,0) and (2,0,0) give (1,0,0) before TransformPoint.
            for (int i = 0; i < GetComponent<MeshFilter>().mesh.vertices.Length; i++)
            {
                center += GetComponent<MeshFilter>().mesh.vertices[i];
            }
            center /= GetComponent<MeshFilter>().mesh.vertices.Length;
            center = transform.TransformPoint(center);
            StartCoroutine(ExplosionMotion());
        }
    }


    IEnumerator ExplosionMotion()
    {
        float time = 0.0f;
        Vector3 r = Vector3.zero;
        /***********************
        * Exposing...
        ***********************/
        while (time < 1.0f)
        {
            float bFactor = 20.0f;
            // A new random Euler rate up to 20 degrees per second on each axis is drawn every
            // frame, so the rotation shakes rather than turning steadily.
            r = new Vector3(Random.Range(-bFactor, bFactor), Random.Range(-bFactor, bFactor), Random.Range(-bFactor, bFactor));
            transform.Rotate(r * Time.deltaTime);
            time += Time.deltaTime;
            yield return null;
        }
        /***********************
        * ...and doing!
        ***********************/
        time = 0.0f;
        // Random axis inside the unit sphere, fixed for the whole second phase; its length also
        // scales the spin rate set below.
        Vector3 dir = Random.insideUnitSphere;
        while (time < 10.0f)
        {
            // Moves at 10 units per second along the normalized world position of the centroid, so
            // pieces fly away from the world origin.
            transform.position += (10.0f * center.normalized) * Time.deltaTime;
            transform.position -= center;
            transform.Rotate(dir * 300.0f * Time.deltaTime);
            transform.position += center;
            time += Time.deltaTime;
            yield return null;
        }
    }
}
