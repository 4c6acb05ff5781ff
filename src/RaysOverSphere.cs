/*
 * Generates random polylines over spheres of different radii as a line mesh. Each vertex carries
 * its segment's appearance window and colour index in UV channel 0. OnEnable rebuilds the mesh
 * each time it runs. Every frame, Time.time and timeRays are sent to the shared material as
 * _ParamTime.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaysOverSphere : MonoBehaviour {

    public int numberSegments;

    public float step;
    public int minNumberPoints;
    public int maxNumberPoints;

    public float timeRays;
    public float durationRays;
    
    private Mesh mesh;
    private List<Vector3> vs;
    private List<int> inds;

    public List<Vector3> uvcol; //x stores time, it is the start time the segment starts appearing. y stores the time it finishes appearing. z stores the color

    private void OnEnable()
    {
        // This releases the mesh from a previous enable before a new one is built.
        Destroy(mesh);
        mesh = new Mesh();
        vs = new List<Vector3>();
        inds = new List<int>();

        uvcol = new List<Vector3>();

        int totalInd = 0;
        for (int ns = 0; ns < numberSegments; ns++)
        {
            // The integer Random.Range excludes maxNumberPoints.
            int numberPts = Random.Range(minNumberPoints,maxNumberPoints);
            float theta = Random.value;
            float psi = Random.value;

            float startTime = timeRays * Random.value;
            float endTime = startTime + durationRays;
            // The clamp keeps the window inside timeRays. For example, timeRays 4, a start of 3.5
            // and a duration of 1 give an end of 4.
            endTime = Mathf.Clamp(endTime, 0f, timeRays);

            Vector3 normal = PointInSphere(1f, Random.Range(0f, 1f), Random.Range(0f, 1f));

            int col = Random.Range(0, 3);

            // The radius is 0.3, 0.6, 0.9 or 1.2.
            float deltaR = Random.Range(1, 5);
            deltaR *= .3f;

            for (int i=0;i<numberPts;i++)
            {
                vs.Add(PointInSphere(deltaR, theta, psi));
                uvcol.Add(new Vector3(startTime, endTime, col));
                // The polyline is a random walk in angle space. theta is a fraction of a turn and
                // psi a fraction of a half turn.
                theta += step * Random.value;
                psi += step * Random.value;
            }

            // Line topology needs index pairs. For 3 points starting at 0, the pairs are (0,1) and
            // (1,2), and the increment below moves totalInd to 3, the first vertex of the next
            // polyline.
            for (int i = 0; i < numberPts-1 ; i++)
            {
                inds.Add(totalInd);
                inds.Add(++totalInd);
            }

            totalInd++;
        }

        mesh.SetVertices(vs);
        mesh.SetUVs(0, uvcol);
        mesh.SetIndices(inds.ToArray(), MeshTopology.Lines, 0);

        GetComponent<MeshFilter>().mesh = mesh;

    }

    Vector3 PointInSphere(float radius, float theta, float psi)
    {
        // These are spherical coordinates with the y axis as the pole.
        return radius*new Vector3(Mathf.Cos(Mathf.PI * 2 * theta) * Mathf.Sin(Mathf.PI * psi)  ,  Mathf.Cos( Mathf.PI * psi )  ,  Mathf.Sin(Mathf.PI * 2 * theta) * Mathf.Sin(Mathf.PI * psi));
    }

    private void Update()
    {
        // Writing to sharedMaterial affects every renderer that uses this material.
        GetComponent<MeshRenderer>().sharedMaterial.SetVector("_ParamTime", new Vector4(Time.time, timeRays, 0f, 0f));
    }


}
