/*
 * Animates a ribbon mesh of N vertex pairs split into subdiv independent strips, each with its own
 * clock, speed and random shape parameters stored in parallel per-strip arrays. OnEnable allocates
 * the buffers, builds triangle indices and UVs once, then starts one coroutine chosen by
 * flameType. The Fireball coroutine loops forever, moving each strip as a trail over a unit sphere
 * and respawning it with new random values once its clock passes maxTime. The EatFire coroutine
 * runs for catchFlameTime seconds, spiralling strips outward over the paraboloid z = u² + v². Both
 * rewrite the whole vertex array each frame and re-upload it.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class FireMesh : MonoBehaviour
{

    private Mesh _mesh;
    private Vector3[] _vs;
    private Vector2[] _uvs;
    private int[] _inds;
    /// <summary>
    /// Per-strip animation clock, indexed by strip number; a negative value delays the strip, since
    /// its pairs then sample times before the curve starts.
    /// </summary>
    private float[] _time; //time per segment;

    /// <summary>
    /// Per-strip speed multiplier drawn near 1 (1 ± randomVel) and applied on top of maxVel.
    /// </summary>
    private float[] _vel; //velocity per flame segment
    private float[] _offsetTheta;
    private float[] _slopeTheta;
    private float[] _offsetParaboloid;

    public enum FlameType
    {
        Fireball,
        EatFire
    }
    [Header("Mesh")]
    public FlameType flameType; 
    /// <summary>
    /// Each strip gets N / subdiv pairs by integer division; with N = 100 and subdiv = 3 a strip
    /// has 33 pairs and pair 99 is never written by the loops.
    /// </summary>
    public int N; //Number of vertices;
    public int subdiv; //number of loops, each loop interpolates the sphere.

    [Header("Flame information")]
    public float width;
    public float lengthCurve;
    public float maxTime;
    public float maxVel;
    public float randomVel;

    public float maxOffsetTheta;
    public float maxSlopeTheta;

    public float catchFlameTime;

    public float timeDelayConcentration;

    public AnimationCurve anim;


    void OnEnable()
    {
        // Releases the mesh made by a previous enable before rebuilding every buffer with the
        // current N and subdiv.
        Destroy(_mesh);
        _mesh = new Mesh();
        _vs = new Vector3[2 * N];
        _inds = new int[6 * (N - 1)];

        _uvs = new Vector2[2 * N];

        _time = new float[subdiv];
        _vel = new float[subdiv];
        _offsetTheta = new float[subdiv];
        _slopeTheta = new float[subdiv];
        _offsetParaboloid = new float[subdiv];



        int indAux = 0;
        for (int i = 0; i < subdiv; i++)
        {
            int subdivSize = N / subdiv;
            // Two triangles per quad between pair j and j + 1; stopping one pair before the strip
            // end keeps quads from joining two strips. With subdivSize 4, strip 1 gets quads 4-5,
            // 5-6 and 6-7.
            for (int j = subdivSize * i; j < subdivSize * (i + 1) - 1; j++)
            {
                _inds[indAux] = 2 * j;
                _inds[indAux + 2] = 2 * j + 1;
                _inds[indAux + 1] = 2 * (j + 1);
                _inds[indAux + 3] = 2 * (j + 1);
                _inds[indAux + 5] = 2 * j + 1;
                _inds[indAux + 4] = 2 * (j + 1) + 1;

                indAux += 6;
            }
        }

        for (int i = 0; i < subdiv; i++)
        {
            int subdivSize = N / subdiv;
            for (int j = subdivSize * i; j < subdivSize * (i + 1); j++)
            {
                // u runs from 0 to 1 within each strip: with subdivSize 4 the pairs get 0, 1/3,
                // 2/3 and 1, while v is 0 on one edge of the ribbon and 1 on the other.
                float aux = 1.0f * (j - subdivSize * i);
                aux /= subdivSize - 1;
                _uvs[2 * j] = new Vector2(aux, 0f);
                _uvs[2 * j + 1] = new Vector2(aux, 1f);
            }
        }

        _mesh.vertices = _vs;
        _mesh.uv = _uvs;
        _mesh.SetIndices(_inds, MeshTopology.Triangles, 0);

        GetComponent<MeshFilter>().mesh = _mesh;

        

        // OnDisable stops this coroutine, and the next OnEnable rebuilds the mesh and restarts
        // with fresh random state.
        switch (flameType)
        {
            case FlameType.EatFire:
                StartCoroutine(CatchFlame());
                break;
            case FlameType.Fireball:
                StartCoroutine(IgniteFlame());
                break;
        }
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    private Vector3 EvaluateOnParaboloid(float r, float u, float v)
    {
        return new Vector3(u, v, r * (u * u + v * v));
    }

    private Vector3 EvaluateDerivateParaboloid(float r, float u, float v, float magU, float magV)
    {
        // Normalized partial derivatives of the paraboloid point with respect to u and v.
        Vector3 tu = new Vector3(1.0f, 0.0f, 2.0f * r * u);
        tu.Normalize();
        Vector3 tv = new Vector3(0.0f, 1.0f, 2.0f * r * v);
        tv.Normalize();
        return magU * tu + magV * tv;
    }

    private Vector3 GetNormalCurveOverParaboloid(float r, float u, float v, Vector3 tangent)
    {
        Vector3 tu = new Vector3(1.0f, 0.0f, 2.0f * r * u);
        tu.Normalize();
        Vector3 tv = new Vector3(0.0f, 1.0f, 2.0f * r * v);
        tv.Normalize();
        float auxu = Vector3.Dot(tu, tangent);
        float auxv = Vector3.Dot(tv, tangent);
        // Expresses the tangent as coefficients on tu and tv, then turns those coefficients a
        // quarter turn, giving a direction within the surface across the curve; the ribbon width
        // is laid along it.
        return -auxv * tu + auxu * tv;
    }

    private Vector3 EvaluateOnSphere(float r, float theta, float psi, float offsetTheta, float offsetPsi)
    {
        // theta and psi are fractions of a full turn because they are multiplied by 2π; psi = 0.25
        // gives y = cos(π/2) = 0, the equator, where theta = 0 lands on (r, 0, 0).
        Vector3 vs = new Vector3(Mathf.Cos(2*Mathf.PI * theta + offsetTheta) * Mathf.Sin(2*Mathf.PI * psi + offsetPsi), Mathf.Cos(2 * Mathf.PI * psi + offsetPsi), Mathf.Sin(2 * Mathf.PI * theta + offsetTheta) * Mathf.Sin(2 * Mathf.PI * psi + offsetPsi));
        return r * vs;
    }

    private Vector3 EvaluateDerivateSphere(float theta, float psi, float magTheta, float magPsi, float offsetTheta, float offsetPsi)
    {
        // Normalized derivatives of the sphere point with respect to theta and psi; the callers
        // use only the psi direction, to give the ribbon its width.
        Vector3 dtheta = new Vector3(-Mathf.Sin(2 * Mathf.PI * theta + offsetTheta) * Mathf.Sin(2 * Mathf.PI * psi + offsetPsi), 0, Mathf.Cos(2 * Mathf.PI * theta + offsetTheta) * Mathf.Sin(2 * Mathf.PI * psi + offsetPsi));
        dtheta.Normalize();
        Vector3 dpsi = new Vector3(Mathf.Cos(2 * Mathf.PI * theta + offsetTheta) * Mathf.Cos(2 * Mathf.PI * psi + offsetPsi), -Mathf.Sin(2 * Mathf.PI * psi + offsetPsi), Mathf.Sin(2 * Mathf.PI * theta + offsetTheta) * Mathf.Cos(2 * Mathf.PI * psi + offsetPsi));
        dpsi.Normalize();
        return magTheta * dtheta + magPsi * dpsi;
    }

    private IEnumerator IgniteFlame()
    {
        for (int i = 0; i < _time.Length; i++)
        {
            // Clocks start between -timeDelayConcentration and 0, so the strips appear one after
            // another instead of all at once.
            _time[i] = Random.Range(-timeDelayConcentration, 0.0f);
            _vel[i] = Random.Range(1.0f - randomVel, 1.0f + randomVel);
            _offsetTheta[i] = Random.Range(-maxOffsetTheta, maxOffsetTheta);
            _slopeTheta[i] = Random.Range(-maxSlopeTheta, maxSlopeTheta);
        }

        while (true)
        {
            for (int i = 0; i < subdiv; i++)
            {
                int subdivSize = N / subdiv;
                float radius = 1.0f;
                for (int j = subdivSize * i; j < subdivSize * (i + 1); j++)
                {
                    // Lag of this pair behind its strip's head, from 0 at the first pair to
                    // lengthCurve at the last, so later pairs sample earlier times and trace the
                    // trail.
                    float changeTime = lengthCurve * 1.0f * (j - subdivSize * i) / (subdivSize - 1);
                    float theta = _time[i] - changeTime + _offsetTheta[i];
                    // psi leaves the equator at the strip's slope: with slope 0.1 and age 2 the
                    // pair sits at psi 0.45, near the lower pole.
                    float psi = 0.25f + _slopeTheta[i] * (_time[i] - changeTime);

                    Vector3 dpsi = EvaluateDerivateSphere(theta, psi, 0f, 1f, 0f, 0f);

                    // The width comes from anim sampled at the pair's age divided by maxTime, so
                    // the curve shapes the flame from birth (0) to end (1).
                    _vs[2 * j]     = EvaluateOnSphere(radius, theta, psi, 0f, 0f) + width * anim.Evaluate((_time[i] - changeTime) / maxTime) * dpsi;
                    _vs[2 * j + 1] = EvaluateOnSphere(radius, theta, psi, 0f, 0f) - width * anim.Evaluate((_time[i] - changeTime) / maxTime) * dpsi;
                }
                
                // maxVel is public and read each frame, so the Fireball component can speed the
                // flame up or slow it down while it runs.
                _time[i] += maxVel * _vel[i] * Time.deltaTime;
                // A respawned strip restarts at 0, not at a negative delay, and draws a new speed,
                // offset and slope.
                if (_time[i] > maxTime)
                {
                    _time[i] = 0f;
                    _vel[i] = Random.Range(1.0f - randomVel, 1.0f + randomVel);
                    _offsetTheta[i] = Random.Range(-maxOffsetTheta, maxOffsetTheta);
                    _slopeTheta[i] = Random.Range(-maxSlopeTheta, maxSlopeTheta);
                }
            }
            // Assigning the array each frame uploads all moved vertices to the mesh.
            _mesh.vertices = _vs;
            yield return null;
        }
    }

    private IEnumerator CatchFlame()
    {
        for (int i = 0; i < _time.Length; i++)
        {
            // EatFire uses a fixed start spread of up to 2 seconds instead of
            // timeDelayConcentration.
            _time[i] = Random.Range(-2.0f, 0.0f);
            _vel[i] = Random.Range(1.0f - randomVel, 1.0f + randomVel);
            // Random phase per strip, so each strip's spiral starts at a different angle.
            _offsetParaboloid[i] = Random.Range(0f, 2 * Mathf.PI);
        }

        float time = 0.0f;
        while (time < catchFlameTime)
        {
            for (int i = 0; i < subdiv; i++)
            {
                int subdivSize = N / subdiv;
                for (int j = subdivSize * i; j < subdivSize * (i + 1); j++)
                {
                    float changeTime = lengthCurve * 1.0f * (j - subdivSize * i) / (subdivSize - 1);

                    float randOffset = _offsetParaboloid[i];
                    float auxTime = _time[i] - changeTime + randOffset;

                    // A direction built from the same spiral angle with z fixed at 1, normalized;
                    // it is only used to orient the width.
                    Vector3 tangent = new Vector3(-Mathf.Sin(10 * auxTime), Mathf.Cos(10 * auxTime), 1f);
                    tangent.Normalize();

                    // u and v are age times (cos, sin) of 10 × auxTime, a spiral whose radius
                    // grows with age; age 0.5 maps to (0.5cos, 0.5sin, 0.25) on the paraboloid.
                    Vector3 normalCurve = GetNormalCurveOverParaboloid(1f, (_time[i] - changeTime) * Mathf.Cos(10 * auxTime), (_time[i] - changeTime) * Mathf.Sin(10 * auxTime), tangent);

                    _vs[2 * j] = EvaluateOnParaboloid(1f, (_time[i] - changeTime) * Mathf.Cos(10 * auxTime), (_time[i] - changeTime) * Mathf.Sin(10 * auxTime))
                        + width * anim.Evaluate((_time[i] - changeTime) / maxTime) * normalCurve;

                    _vs[2 * j + 1] = EvaluateOnParaboloid(1f, (_time[i] - changeTime) * Mathf.Cos(10 * auxTime), (_time[i] - changeTime) * Mathf.Sin(10 * auxTime))
                        - width * anim.Evaluate((_time[i] - changeTime) / maxTime) * normalCurve;
                }
                // Clocks never reset here; when catchFlameTime has passed the coroutine ends and
                // the last frame's vertices stay in the mesh.
                _time[i] += maxVel * _vel[i] * Time.deltaTime;
            }

            _mesh.vertices = _vs;
            time += Time.deltaTime;
            yield return null;
        }
    }
}
