/*
 * Builds a tube mesh from rings swept along a path made of two circular arcs in the xy plane, with
 * z rising and falling as cos(π·a). Start creates the index and UV layout once, and creates a
 * fan-shaped cap mesh whose vertices stay at zero. Each Update eases a 0–1 time up while the
 * screen is touched and down otherwise, advances angle by a rate shaped by anim, regenerates every
 * ring's vertices into vs, and moves the object to a ring center.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuideScript : MonoBehaviour
{
    public AnimationCurve anim;
    public float velTime;
    /// <summary>
    /// Ease parameter kept in 0–1 by the clamp in Update; anim maps it to a rate multiplier.
    /// </summary>
    private float time;

    Mesh mesh;
    Mesh meshTapas;
    public MeshFilter meshFilter;
    public MeshFilter meshTapasFilter;

    public float widthTube;
    public float lengthTube;
    public float angle;
    public int pointsPerLine;
    public int numberSegments;
    public float vel;

    public Vector3 oneSide;
    public float radOne;

    public Vector3 otherSide;
    public float radOther;

    /// <summary>
    /// Reused twice: Start fills it first for the cap and then for the tube, and Update clears and
    /// refills the tube list each frame.
    /// </summary>
    public List<Vector3> vs;
    //Cria uma circunferencia em um plano mudando u;
    //cria uma circulo de raio r em relação aos dois pontos na reta normal e tangente ao plano;

    // Use this for initialization
    void Start()
    {
        meshTapas = new Mesh();
        vs = new List<Vector3>();
        // pointsPerLine + 2 vertices: one fan center plus pointsPerLine + 1 rim points.
        for(int i = 0; i < pointsPerLine + 2; i++)
        {
            vs.Add(Vector3.zero);
        }
        meshTapas.SetVertices(vs);

        int[] inds = new int[3 * (pointsPerLine)];
        List<Vector2> uvsitens = new List<Vector2>();
        int auxInds = 0;
        for (int i = 0; i < pointsPerLine; i++)
        {
            // Each fan triangle joins vertex 0 to two neighbouring rim vertices.
            inds[auxInds] = 0;
            inds[auxInds + 1] = i + 1;
            inds[auxInds + 2] = i + 1 + 1;

            auxInds += 3;
        }
        
        meshTapas.SetIndices(inds, MeshTopology.Triangles, 0);
        meshTapasFilter.mesh = meshTapas;

        mesh = new Mesh();
        vs = new List<Vector3>();
        // One ring of pointsPerLine + 1 vertices per segment boundary; each ring repeats its first
        // point as its last, so the seam can take u = 1.
        for (int i = 0; i < (pointsPerLine + 1) * (numberSegments + 1); i++)
        {
            vs.Add(Vector3.zero);
        }
        mesh.SetVertices(vs);

        inds = new int[6 * pointsPerLine * (numberSegments)];
        uvsitens = new List<Vector2>();
        auxInds = 0;
        for (int j = 0; j < numberSegments; j++)
        {
            for (int i = 0; i < pointsPerLine; i++)
            {
                uvsitens.Add(new Vector2((1.0f * i )/ pointsPerLine, (1.0f * j) / numberSegments));
                // Two triangles per quad between ring j and ring j + 1; each ring is pointsPerLine
                // + 1 vertices long, hence the stride.
                inds[auxInds + 1] = i +     j * (pointsPerLine + 1);
                inds[auxInds] =     i + 1 + j * (pointsPerLine + 1);
                inds[auxInds + 2] = i + 1 + (j + 1) * (pointsPerLine + 1);

                inds[auxInds + 4] = i + 1 + (j + 1) * (pointsPerLine + 1);
                inds[auxInds + 3] = i +     (j + 1) * (pointsPerLine + 1);
                inds[auxInds + 5] = i +     j * (pointsPerLine + 1);

                auxInds += 6;
            }
            // Rows add pointsPerLine UVs plus one seam UV at u = 1, and the loop below adds the
            // last ring at v = 1, so the UV count matches the vertex count.
            uvsitens.Add(new Vector2(1.0f, (1.0f * j) / numberSegments));
        }
        for (int j = 0; j < pointsPerLine + 1; j++)
        {
            uvsitens.Add(new Vector2(1.0f * j / pointsPerLine, 1.0f));
        }
        mesh.SetUVs(0, uvsitens);

        mesh.SetIndices(inds, MeshTopology.Triangles, 0);
        meshFilter.mesh = mesh;
    }
    void Update() {
        if (Input.touchCount > 0)
        {
            time += velTime * Time.deltaTime;
        }
        else
        {
            time -= velTime * Time.deltaTime;
        }
        time = Mathf.Clamp01(time);
        // Progress speed is vel × anim(time), so the guide's speed follows anim as the touch ease
        // changes.
        angle += vel * anim.Evaluate(time) * Time.deltaTime;

        vs.Clear();
        for (int i = 0; i < numberSegments + 1; i++)
        {
            // Ring i sits lengthTube × i / (numberSegments + 1) behind the head angle.
            float auxAngle = angle - 1f * lengthTube * i / (numberSegments + 1);
            // C# % keeps the sign, so adding 2 wraps negatives into [0, 2), and subtracting 1
            // gives [-1, 1); -0.3 becomes 1.7, then 0.7, which goes to Curve2.
            auxAngle = (auxAngle % 2 + 2) % 2;
            auxAngle--;
            // Each call appends one full ring to vs, so the vertex count matches the index layout
            // built in Start.
            Curve(auxAngle);
        }
        mesh.SetVertices(vs);
    }

    void Curve(float angle)
    {
        // Negative parameters use the arc around oneSide, and non-negative ones use the arc around
        // otherSide.
        if(angle >= -1f && angle < 0f)
        {
            Curve1(angle);
        }
        else if (angle >= 0f && angle < 1f)
        {
            Curve2(angle);
        }
    }

    void Curve1(float angle)
    {
        Vector3 center;
        // Circle of radius radOne around oneSide in xy; z goes from -1 at a = -1 to 1 at a = 0. At
        // a = 0 the center is oneSide minus radOne along x.
        center.x = oneSide.x + radOne * Mathf.Cos(2 * Mathf.PI * angle + Mathf.PI);
        center.y = oneSide.y + radOne * Mathf.Sin(2 * Mathf.PI * angle + Mathf.PI);
        center.z = Mathf.Cos(Mathf.PI * angle);

        Vector3 normalCircle;
        // Direction of travel along this arc, the derivative of the center's circle in xy.
        normalCircle.x = -Mathf.Sin(2 * Mathf.PI * angle + Mathf.PI);
        normalCircle.y = Mathf.Cos(2 * Mathf.PI * angle + Mathf.PI);
        normalCircle.z = 0.0f;

        Vector3 tangentCircle;
        tangentCircle.x = normalCircle.y;
        tangentCircle.y = -normalCircle.x;
        tangentCircle.z = 0.0f;

        // normalCircle and tangentCircle both lie in xy, so the binormal is along z and each ring
        // spans the radial and z directions, crosswise to travel.
        Vector3 binormal = Vector3.Cross(normalCircle, tangentCircle);

        Vector3 aux;
        for(int i = 0; i < pointsPerLine + 1; i++)
        {
            aux = tangentCircle * Mathf.Cos(2 * Mathf.PI * i / pointsPerLine);
            aux += binormal * Mathf.Sin(2 * Mathf.PI * i / pointsPerLine);
            aux *= widthTube;
            aux += center;
            vs.Add(aux);
        }
        // The object moves to the center on every call; after Update it holds ring numberSegments,
        // the one farthest behind the head.
        transform.position = center;
    }

    void Curve2(float angle)
    {
        Vector3 center;
        // Sweeps the opposite way round otherSide; at a = 0 the center is otherSide plus radOther
        // along x, with z = 1.
        center.x = otherSide.x + radOther * Mathf.Cos(-2 * Mathf.PI * angle);
        center.y = otherSide.y + radOther * Mathf.Sin(-2 * Mathf.PI * angle);
        center.z = Mathf.Cos(Mathf.PI * angle);

        Vector3 normalCircle;
        normalCircle.x = Mathf.Sin(-2 * Mathf.PI * angle);
        normalCircle.y = -Mathf.Cos(-2 * Mathf.PI * angle);
        normalCircle.z = 0.0f;

        Vector3 tangentCircle;
        tangentCircle.x = normalCircle.y;
        tangentCircle.y = -normalCircle.x;
        tangentCircle.z = 0.0f;

        Vector3 binormal = Vector3.Cross(normalCircle, tangentCircle);

        Vector3 aux;
        for (int i = 0; i < pointsPerLine + 1; i++)
        {
            aux = tangentCircle * Mathf.Cos(2 * Mathf.PI * i / pointsPerLine);
            aux += binormal * Mathf.Sin(2 * Mathf.PI * i / pointsPerLine);
            aux *= widthTube;
            aux += center;
            vs.Add(aux);
        }
        transform.position = center;
    }

    void UpdateMesh()
    {

    }
}
