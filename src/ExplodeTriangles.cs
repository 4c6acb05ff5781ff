using UnityEngine;
using System.Collections;

public class ExplodeTriangles : MonoBehaviour {

    public float vel; //explosion velocity
    public float rotVel; //rotation velocity. The times the vertices sprint is rotated
    private Vector3[] initialVS; //initial vertices,
    private Vector3[] initialNormals; //initial normals. They are used to compute the explosion directions

    public AnimationCurve animVel; //velocity curve over time, from 0 at initial time, 1 at maxVelTime, number in between
    public AnimationCurve animScale; //curve over time, from 1 at initial time, 0 when finished remained point, number in between
    public AnimationCurve animRot; //curve over time, from 1 at initial time, 0 when finished remained point, number in between
    public float maxVelTime; // maximum time of explosion


    private void OnEnable()
    {
        initialVS = GetComponent<MeshFilter>().mesh.vertices;
        initialNormals = GetComponent<MeshFilter>().mesh.normals;
        StartCoroutine(Explode());
    }

    IEnumerator Explode()
    {
        GetComponent<MeshFilter>().mesh.vertices = initialVS;
        float time = 0;
        Vector3[] rnds = new Vector3[GetComponent<MeshFilter>().mesh.vertices.Length];
        for (int i = 0; i < rnds.Length; i++)
        {
            rnds[i] = new Vector3(Random.value-0.5f, Random.value - 0.5f, Random.value - 0.5f);
            rnds[i].Normalize();
        }
        while (time<maxVelTime)
        {
            Vector3[] vs = GetComponent<MeshFilter>().mesh.vertices;
            for(int i=0;i<vs.Length;i+=3)
            {
                Vector3 center = vs[i] + vs[i + 1] + vs[i + 2];
                center /= 3;
                vs[i] -= center;
                vs[i + 1] -= center;
                vs[i + 2] -= center;
                
                vs[i] = animScale.Evaluate(time / maxVelTime) * (Quaternion.AngleAxis(rotVel*animRot.Evaluate(time/maxVelTime) * Time.deltaTime, rnds[i/3]) * vs[i]);
                vs[i + 1] = animScale.Evaluate(time / maxVelTime) * (Quaternion.AngleAxis(rotVel * animRot.Evaluate(time / maxVelTime) * Time.deltaTime, rnds[i/3]) * vs[i + 1]);
                vs[i + 2] = animScale.Evaluate(time / maxVelTime) * (Quaternion.AngleAxis(rotVel * animRot.Evaluate(time / maxVelTime) * Time.deltaTime, rnds[i/3]) * vs[i + 2]);

                vs[i] += center;
                vs[i + 1] += center;
                vs[i + 2] += center;

                vs[i] += vel * animVel.Evaluate(time / maxVelTime) * (initialNormals[i]+rnds[i / 3]) * Time.deltaTime;
                vs[i + 1] += vel * animVel.Evaluate(time / maxVelTime) * (initialNormals[i + 1] + rnds[i / 3]) * Time.deltaTime;
                vs[i + 2] += vel * animVel.Evaluate(time / maxVelTime) * (initialNormals[i + 2] + rnds[i / 3]) * Time.deltaTime;
                
            }
            GetComponent<MeshFilter>().mesh.vertices = vs;
            time += Time.deltaTime;
            yield return null;
        }
    }

}
