/*
 * Builds a thin ribbon shaped as an arc around center. The arc starts at the angle of pos, and its
 * sweep and direction come from ori. Every frame, the enemy's xy position is passed to the
 * material as _posEnemy.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyRails : MonoBehaviour {

    public AnimationCurve animWidth;
	public MeshRenderer enemyRenderer;

    private Vector3 center;
    private Vector3 pos;
    private float radius;    

    private int N = 20;

    private Mesh mesh;
    List<Vector3> vs;

    public void GenerateEnemyRails(Vector3 center, Vector3 pos, float ori)
    {
        this.center = center;
        this.center.z = 0;
        this.pos = pos;
        this.pos.z = 0;
        radius = (this.pos - this.center).magnitude;
        float ori0 = Mathf.Atan2(this.pos.y - this.center.y, this.pos.x - this.center.x);
        // The angle is stored in turns, a fraction of a full circle, so ang is multiplied by 2π
        // below.
        ori0 /= 2 * Mathf.PI;

        mesh = new Mesh();
        vs = new List<Vector3>();

        float ang = 0;
        int index = 0;



        float widthLine = 0.1f;

        // The loop takes 40 steps, i from -20 to 19. With ori 1 the sweep runs from about -0.146
        // to 0.139 turns around ori0, since 0.3·i/41.
        for (int i=-N;i<N;i++)
        {
            ang = ori0 + ori*0.3f* i/(2*N+1);
            Vector3 d = new Vector3(Mathf.Cos(2 * Mathf.PI * ang), Mathf.Sin(2 * Mathf.PI * ang), 0);
            // Reversing the sweep also swaps the inner and outer vertices, so the triangles keep
            // the same facing as for positive ori.
            if(ori<0)
            {
                // The half-width is up to 10% of the radius, shaped along the arc by animWidth
                // over index/41.
                vs.Add(d * radius * (1+widthLine*animWidth.Evaluate(index/(2f*N+1f))) + center);
                vs.Add(d * radius * (1-widthLine * animWidth.Evaluate(index / (2f * N + 1f))) + center);
            }
            else
            {
                vs.Add(d * radius * (1-widthLine*animWidth.Evaluate(index/(2f*N+1f))) + center);
                vs.Add(d * radius * (1 + widthLine * animWidth.Evaluate(index / (2f * N + 1f))) + center);
            }
            
            index++;
        }
        mesh.SetVertices(vs);
        List<int> inds = new List<int>();
        index = 0;
        // Each pair of vertex pairs forms a quad of two triangles. 40 pairs give 39 quads.
        for(int i=0;i< vs.Count-2;i+=2)
        {
            inds.Add(i);
            inds.Add(i + 3);
            inds.Add(i + 1);

            inds.Add(i);
            inds.Add(i + 2);
            inds.Add(i + 3);
        }
        mesh.SetIndices(inds.ToArray(), MeshTopology.Triangles, 0);

        GetComponent<MeshFilter>().mesh = mesh;


    }

	// Update is called once per frame
	void Update () 
	{
		Vector4 enemyPosition;
		enemyPosition = new Vector4 ();
		enemyPosition.x = enemyRenderer.transform.position.x;
		enemyPosition.y = enemyRenderer.transform.position.y;
		enemyPosition.z = 0;
		enemyPosition.w = 0;
		GetComponent<MeshRenderer> ().material.SetVector ("_posEnemy", enemyPosition);
	}
}
