/*
 * Animates a single ribbon of N vertex pairs that sweeps as a trail over a sphere. OnEnable builds
 * the triangle indices and UVs, then starts ThrowFlame with a random slope, offset, speed and
 * radius. Each run rewrites every vertex each frame until its time runs out, then collapses the
 * ribbon to a point and starts a new run with fresh random values, so the effect repeats until the
 * component is disabled. The sphere helpers match the ones in FireMesh.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class FireMesh_ : MonoBehaviour
{
    private Mesh _mesh;
    private Vector3[] _vs;
    private Vector2[] _uvs; 
    private int[] _inds;

    /// <summary>
    /// The UV and lag formulas divide by N - 1, so N must be at least 2.
    /// </summary>
    public int N = 100;

    public float width;
    public float lengthCurve;
    public float maxTime;
    public float maxVel;
    public float randomVel;

    public AnimationCurve anim;

    void OnEnable()
    {
        Destroy(_mesh);
        _mesh = new Mesh();
        _vs = new Vector3[2 * N];
        _inds = new int[6 * (N - 1)];

        _uvs = new Vector2[2 * N];

        int indAux = 0;
        // Two triangles per quad between pair i and i + 1, giving N - 1 quads and 6(N - 1)
        // indices.
        for (int i = 0; i < N - 1; i++)
        {
            _inds[indAux] = 2 * i;
            _inds[indAux + 2] = 2 * i + 1;
            _inds[indAux + 1] = 2 * (i + 1);
            _inds[indAux + 3] = 2 * (i + 1);
            _inds[indAux + 5] = 2 * i + 1;
            _inds[indAux + 4] = 2 * (i + 1) + 1;

            indAux += 6;
        }

        for (int i = 0; i < N; i++)
        {
            // u goes from 0 at pair 0 to 1 at pair N - 1; with N = 100, pair 99 gets 99/99 = 1.
            _uvs[2 * i] = new Vector2(1.0f * i / (N - 1), 0f);
            _uvs[2 * i + 1] = new Vector2(1.0f * i / (N - 1), 1f);
        }
        _mesh.vertices = _vs;
        _mesh.uv = _uvs;
        _mesh.SetIndices(_inds, MeshTopology.Triangles, 0);

        GetComponent<MeshFilter>().mesh = _mesh;

        // Run parameters: slope ±3, start offset ±2 turns, speed maxVel × (1 ± randomVel) and a
        // sphere radius between 0.5 and 1.
        StartCoroutine(ThrowFlame(Random.Range(-3f, 3f), Random.Range(-2f, 2f), maxVel * Random.Range(1.0f - randomVel, 1.0f + randomVel), Random.Range(0.5f, 1f)));
    }

    IEnumerator ThrowFlame(float slopeTheta, float offsetTheta, float vel, float radius)
    {
        float t = 0f;
        // A run ends once t reaches maxTime + 1.5 × lengthCurve, so even the last pair, which lags
        // by lengthCurve, is past maxTime; with maxTime 2 and lengthCurve 1 the loop stops at t ≥
        // 3.5.
        while (t < maxTime + lengthCurve * 1.5f)
        {

            for (int i = 0; i < N; i++)
            {
                // Each pair lags the head in proportion to its index, from 0 to lengthCurve, so
                // the ribbon follows its own past path.
                float changeTime = lengthCurve * 1f * i / (N - 1);
                float theta = t - changeTime + offsetTheta;
                float psi = 0.25f + slopeTheta * (t - changeTime);

                Vector3 dpsi = EvaluateDerivateSphere(theta, psi, 0f, 1f, 0f, 0f);

                _vs[2 * i] = EvaluateOnSphere(radius, theta, psi, 0f, 0f) + width * anim.Evaluate((t - changeTime) / maxTime) * dpsi;
                _vs[2 * i + 1] = EvaluateOnSphere(radius, theta, psi, 0f, 0f) - width * anim.Evaluate((t - changeTime) / maxTime) * dpsi;
            }
            _mesh.vertices = _vs;
            // t advances at the run's own speed, so a faster run covers the same path in less real
            // time.
            t += vel * Time.deltaTime;
            yield return null;
        }

        //stoping the effect.

        for(int i = 0; i < N; i++)
        {
            // Every vertex goes to one point, (radius, 0, 0) at theta 0 on the equator, which
            // hides the ribbon between runs.
            float theta = 0f;
            float psi = 0.25f;

            _vs[2 * i] = EvaluateOnSphere(radius, theta, psi, 0f, 0f);
            _vs[2 * i + 1] = EvaluateOnSphere(radius, theta, psi, 0f, 0f);
        }
        _mesh.vertices = _vs;
        // Chains the next run; the current coroutine ends right after, so only one run is active
        // from this chain.
        StartCoroutine(ThrowFlame(Random.Range(-3f, 3f), Random.Range(-2f, 2f), maxVel * Random.Range(1.0f - randomVel, 1.0f + randomVel), Random.Range(0.5f, 1f)));
    }

    /// <summary>
    /// Point on a sphere of radius r, with theta and psi given as fractions of a turn.
    /// </summary>
    private Vector3 EvaluateOnSphere(float r, float theta, float psi, float offsetTheta, float offsetPsi)
    {
        Vector3 vs = new Vector3(Mathf.Cos(2 * Mathf.PI * theta + offsetTheta) * Mathf.Sin(2 * Mathf.PI * psi + offsetPsi), Mathf.Cos(2 * Mathf.PI * psi + offsetPsi), Mathf.Sin(2 * Mathf.PI * theta + offsetTheta) * Mathf.Sin(2 * Mathf.PI * psi + offsetPsi));
        return r * vs;
    }

    /// <summary>
    /// Weighted sum of the normalized theta and psi derivative directions of the sphere point.
    /// </summary>
    private Vector3 EvaluateDerivateSphere(float theta, float psi, float magTheta, float magPsi, float offsetTheta, float offsetPsi)
    {
        Vector3 dtheta = new Vector3(-Mathf.Sin(2 * Mathf.PI * theta + offsetTheta) * Mathf.Sin(2 * Mathf.PI * psi + offsetPsi), 0, Mathf.Cos(2 * Mathf.PI * theta + offsetTheta) * Mathf.Sin(2 * Mathf.PI * psi + offsetPsi));
        dtheta.Normalize();
        Vector3 dpsi = new Vector3(Mathf.Cos(2 * Mathf.PI * theta + offsetTheta) * Mathf.Cos(2 * Mathf.PI * psi + offsetPsi), -Mathf.Sin(2 * Mathf.PI * psi + offsetPsi), Mathf.Sin(2 * Mathf.PI * theta + offsetTheta) * Mathf.Cos(2 * Mathf.PI * psi + offsetPsi));
        dpsi.Normalize();
        return magTheta * dtheta + magPsi * dpsi;
    }
}
