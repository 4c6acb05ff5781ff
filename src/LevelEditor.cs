/*
 * Redraws a line-strip preview of the current level's path every frame. It samples meshSize points
 * at equal time steps over totalTime, each placed at the current center plus MathHelper.Curve for
 * the active entry's radius. When the active entry's time runs out it moves the center, reverses
 * direction and advances to the next entry, wrapping round the list. It also passes totalTime to
 * lineMat.
 */
using UnityEngine;
using Test;

[RequireComponent(typeof(MeshFilter))]
public class LevelEditor : MonoBehaviour {

    public int meshSize;
    private int currentInd;
    public float totalTime;

    public Material lineMat;
    public GameManager gameManager;

    public LevelConfigurations levelConfigurations;

    private int indexLevel;


    private float currentLocalTime;
    private float discreteLocalTime;
    private float currentStepTime;
    private float ori;

    public Mesh mesh;
    private Vector3[] vs;
    private int[] inds;
    private Vector2[] uvs;
	// Use this for initialization
	void Start () {
        mesh = new Mesh();
        vs = new Vector3[meshSize];
        // Indices 0 … meshSize - 1 in order form one continuous line; u runs from 0 up to
        // (meshSize - 1) / meshSize.
        inds = new int[meshSize];
        uvs = new Vector2[meshSize];

        for(int i = 0; i < meshSize; i++)
        {
            inds[i] = i;
            uvs[i] = new Vector2(1.0f * i / meshSize, 0.0f);
        }

        mesh.vertices = vs;
        mesh.uv = uvs;
        mesh.SetIndices(inds, MeshTopology.LineStrip, 0);
        GetComponent<MeshFilter>().mesh = mesh;
    }
	
	// Update is called once per frame
	void Update () {
        // An index beyond either end of levelConfs is clamped to the first or last level.
        indexLevel = Mathf.Clamp(gameManager.indexLevel, 0, levelConfigurations.levelConfs.Length - 1);
        // All walk state is reset each frame, so the whole path is rebuilt from the level's start
        // every Update.
        currentLocalTime = levelConfigurations.levelConfs[indexLevel].offsetTime;
        discreteLocalTime = levelConfigurations.levelConfs[indexLevel].offsetTime;
        currentStepTime = 0f;
        currentInd = 0;
        ori = 1;

        Vector3 aux = levelConfigurations.levelConfs[indexLevel].initialCenter;
        // Equal time per point: totalTime 10 and meshSize 100 give 0.1 per step.
        float auxStepTime = totalTime / meshSize;
        for(int i = 0; i < meshSize; i++)
        {
            vs[i] = aux + MathHelper.Curve(currentLocalTime, levelConfigurations.levelConfs[indexLevel].sphereParameters[currentInd].radius);
            currentStepTime += auxStepTime;
            currentLocalTime += ori * auxStepTime;

            // The switch happens when the time spent on the active entry reaches its duration,
            // checked after each point.
            if(currentStepTime >= levelConfigurations.levelConfs[indexLevel].sphereParameters[currentInd].time)
            {
                discreteLocalTime += ori * (levelConfigurations.levelConfs[indexLevel].sphereParameters[currentInd].time);
                // Advances the discrete time by the full duration in the current direction, then
                // shifts the center by the curve offsets for both the current and the next radius
                // at that time; the modulo wraps the next entry back to the first.
                aux = aux + MathHelper.Curve(discreteLocalTime, levelConfigurations.levelConfs[indexLevel].sphereParameters[currentInd].radius) + MathHelper.Curve(discreteLocalTime, levelConfigurations.levelConfs[indexLevel].sphereParameters[(currentInd + 1) % levelConfigurations.levelConfs[indexLevel].sphereParameters.Length].radius);
                // The next segment starts half a unit of curve time earlier, and ori flips so it
                // runs the opposite way.
                discreteLocalTime -= 0.5f;

                currentLocalTime = discreteLocalTime;
                currentStepTime = 0.0f;
                ori *= -1f;
                currentInd++;
                currentInd %= levelConfigurations.levelConfs[indexLevel].sphereParameters.Length;
            }
        }
        mesh.vertices = vs;
        // lineMat receives the total time the line spans.
        lineMat.SetFloat("_maxTime", totalTime);
	}
}
