/*
 * Builds a shell of triangles over the tube mesh held by TubeBuilder, grows it while slowing the
 * game, then blows the triangles apart. StartChrysalis must run first: it takes the material and
 * calls GenerateIndices. That method samples a grid of tube vertices (dimI rings by dimJ per
 * ring), draws a random outward offset for each, and allocates a mesh of unshared vertices, six
 * per grid cell, with per-vertex UVs. ChrysalisedPlayer places those vertices from the tube's
 * current vertices and normals. AnimChrysalis runs GraduallyShowChrysalis, which refreshes the
 * shell each frame while easing velCurve to zero, hides the tube, and then starts
 * ExplodeTriangles. ExplodeTriangles finishes by clearing gameManager.endingDragon.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Test;

public class ChrysalisPlayer : MonoBehaviour {

	 
	public GameManager gameManager;

	public TubeBuilder tubeBuilder;
	Mesh mesh;
	List<int> indicesFromMesh;
	Vector3[] vs;
	List<int> inds;
	public List<Vector3> uvs;
	List<float> intensityNormal;

	public float showGraduallyTime;

	public int subDimI;
	/// <summary>
	/// This is the number of sampled rings, counted by GenerateIndices.
	/// </summary>
	int dimI;
	public int dimJ;

	public AnimationCurve slowDownVelAnim;

	public float vel; //explosion velocity
	public float rotVel; //rotation velocity. The times the vertices sprint is rotated

	public AnimationCurve animVel; //velocity curve over time, from 0 at initial time, 1 at maxVelTime, number in between
	public AnimationCurve animScale; //curve over time, from 1 at initial time, 0 when finished remained point, number in between
	public AnimationCurve animRot; //curve over time, from 1 at initial time, 0 when finished remained point, number in between
	public float maxVelTime; // maximum time of explosion

	public AudioClip Chrysalis;
	public AudioClip Explode;

	private Material material;

	public void StartChrysalis()
	{
		material = GetComponent<MeshRenderer> ().material;

		mesh = new Mesh();
		uvs = new List<Vector3> ();
		inds = new List<int> ();
		indicesFromMesh = new List<int> ();
		intensityNormal = new List<float> ();
		GenerateIndices ();
	}

	void GenerateIndices()
	{
		int numPt = 0;
		dimI = 0;
		while(numPt<tubeBuilder.pointsInLength)
		{
			for (int i = 0; i < dimJ; i++) {
				// A ring occupies pointsInCircle+1 consecutive tube vertices, and dimJ of them are
				// picked at an integer-divided stride. For example, pointsInCircle 11 with dimJ 4
				// gives offsets 0, 3, 6 and 9.
				indicesFromMesh.Add ((tubeBuilder.pointsInCircle + 1) / dimJ * i + numPt * (tubeBuilder.pointsInCircle + 1));				
			}
			// Rings are sampled every subDimI. For example, pointsInLength 10 with subDimI 3
			// samples rings 0, 3, 6 and 9, so dimI is 4.
			numPt += subDimI;
			dimI++;
		}

		for (int i = 0; i < dimI ; i++) {
			for (int j = 0; j < dimJ ; j++) {
				// The integer Random.Range excludes its maximum, so the outward offset is 2..9
				// divided by 8, which is 0.25 to 1.125 normals.
				intensityNormal.Add(Random.Range(2, 10)/8f);
				// Cells span ring i and ring i+1, so the last ring gets an offset but no cells.
				if(i!=dimI-1)
				{
					// x is a per-triangle id, the normalised cell index plus jitter smaller than
					// one cell, shared by the triangle's three vertices. y is the ring fraction,
					// and z is the vertex slot among the six per cell across the ring. With dimJ
					// 4, z is (0..5 + 6j)/24.
					float id = Random.value/(dimJ*dimI) + 1f * (j+dimJ*i) / (dimI * dimJ);
					uvs.Add (new Vector3 (id, 1f * i / (dimI-1), 6f * j / (6*dimJ) )); 
					uvs.Add (new Vector3 (id, 1f * i / (dimI-1), (1f+6f*j) / (6*dimJ))); 
					uvs.Add (new Vector3 (id, 1f * i / (dimI-1), (2f+6f*j) / (6*dimJ))); 
					id = Random.value/(dimJ*dimI) + 1f * (j+dimJ*i) / (dimI * dimJ);
					uvs.Add (new Vector3 (id, 1f * i / (dimI-1), (3f+6f*j) / (6*dimJ))); 
					uvs.Add (new Vector3 (id, 1f * i / (dimI-1), (4f+6f*j) / (6*dimJ))); 
					uvs.Add (new Vector3 (id, 1f * i / (dimI-1), (5f+6f*j) / (6*dimJ))); 
				}
			}
		}

		// Positions stay zero until ChrysalisedPlayer fills them. Indices run 0..n-1, so every
		// three consecutive vertices form one triangle.
		vs = new Vector3[uvs.Count];
		for (int i = 0; i < uvs.Count; i++) {
			vs [i] = Vector3.zero;
			inds.Add (i);				
		}
		mesh.vertices = vs;
		mesh.SetUVs (0, uvs);
		mesh.SetIndices (inds.ToArray (), MeshTopology.Triangles, 0);
	}

	public void ChrysalisedPlayer()
	{
		Vector3[] initialVS = tubeBuilder.GetMesh().vertices;
		Vector3[] initialNormals = tubeBuilder.GetMesh().normals;
		int j = 0;
		// The vertex order must match the UV order. Each cell (i,k) emits two triangles:
		// (i,k),(i+1,k),(i,k+1) and (i,k+1),(i+1,k),(i+1,k+1). The modulo wraps the last column to
		// column 0, which closes the ring.
		for (int i = 0; i < dimI-1; i++) {
			for (int k = 0; k < dimJ ; k++) {
				vs [j++] = initialVS [indicesFromMesh [k + i * dimJ]]+intensityNormal[k+i*dimJ]*initialNormals[indicesFromMesh [k + i * dimJ]] ;
				vs [j++] = initialVS [indicesFromMesh [k + (i+1) * dimJ]]+intensityNormal[k+(i+1)*dimJ]*initialNormals[indicesFromMesh [k + (i+1) * dimJ]] ;
				vs [j++] = initialVS [indicesFromMesh [(k+1)%dimJ + i * dimJ]]+intensityNormal[(k+1)%dimJ+i*dimJ]*initialNormals[indicesFromMesh [(k+1)%dimJ + i * dimJ]] ;
				vs [j++] = initialVS [indicesFromMesh [(k+1)%dimJ +  i * dimJ]]+intensityNormal[(k+1)%dimJ +i*dimJ]*initialNormals[indicesFromMesh [(k+1)%dimJ + i * dimJ]] ;
				vs [j++] = initialVS [indicesFromMesh [k + (i+1) * dimJ]]+intensityNormal[k+(i+1)*dimJ]*initialNormals[indicesFromMesh [k + (i+1) * dimJ]] ;
				vs [j++] = initialVS [indicesFromMesh [ (k+1)%dimJ + (i+1) * dimJ]]+intensityNormal[(k+1)%dimJ +(i+1)*dimJ]*initialNormals[indicesFromMesh [(k+1)%dimJ + (i+1) * dimJ]] ;
			}
		}
		mesh.vertices = vs;

		// No vertex is shared, so each triangle gets a flat normal. ExplodeTriangles later reads
		// these normals as push directions.
		mesh.RecalculateNormals ();
		GetComponent<MeshFilter> ().mesh = mesh;
	}

	public void AnimChrysalis()
	{
		StartCoroutine (GraduallyShowChrysalis ());
	}

	IEnumerator GraduallyShowChrysalis()
	{
		GameDataSingleton.GetInstance.audioManager.Play(Chrysalis, Vector2.zero, 1f, gameManager.velCurve*2f, false);


		float time = 0f;
		// This local shadows the vel field and keeps the starting speed for the lerp.
		float vel = gameManager.velCurve;
		while(time < showGraduallyTime)
		{
			float t = time / showGraduallyTime;
			ChrysalisedPlayer ();		
			gameManager.velCurve = Mathf.Lerp(vel, 0f, slowDownVelAnim.Evaluate(t));
			gameManager.NormalUpdateDragon ();
			material.SetFloat ("_UTime", time / showGraduallyTime);
			time += Time.deltaTime;
			yield return null;
		}

		// The tube is hidden only after the shell is fully shown.
		tubeBuilder.GetComponent<MeshRenderer> ().enabled = false;

		StartCoroutine (ExplodeTriangles ());
	}

	IEnumerator ExplodeTriangles()
	{
		GameDataSingleton.GetInstance.audioManager.Play(Explode, Vector2.zero, false);


		Vector3[] initialVS = GetComponent<MeshFilter> ().mesh.vertices;
		Vector3[] initialNormals = GetComponent<MeshFilter> ().mesh.normals;
		float time = 0;
		// rnds[i/3] gives each triangle one random unit axis. It is used both as the rotation axis
		// and as an extra push direction.
		Vector3[] rnds = new Vector3[GetComponent<MeshFilter> ().mesh.vertices.Length];
		for (int i = 0; i < rnds.Length; i++) {
			rnds [i] = new Vector3 (Random.value - 0.5f, Random.value - 0.5f,Random.value - 0.5f);
			rnds [i].Normalize ();
		}

		while(time<maxVelTime)
		{		
			Vector3[] vs = GetComponent<MeshFilter> ().mesh.vertices;
			for (int i = 0; i < vs.Length; i+=3) 
			{		
				// Each triangle is moved to its centroid, rotated by a small per-frame angle,
				// scaled by animScale, moved back, and pushed along its normal plus its random
				// direction. The scale applies to the current offsets every frame, so it
				// compounds: 0.9 on two frames gives 0.81.
				Vector3 center = vs [i] + vs [i + 1] + vs [i + 2];
				center /= 3;
				vs [i] -= center;
				vs [i + 1] -= center;
				vs [i + 2] -= center;		
				vs [i] = animScale.Evaluate (time / maxVelTime) * (Quaternion.AngleAxis (rotVel * animRot.Evaluate (time / maxVelTime ) * Time.deltaTime, rnds [i / 3]) * vs [i]);
				vs [i + 1] = animScale.Evaluate (time / maxVelTime) * (Quaternion.AngleAxis (rotVel * animRot.Evaluate (time / maxVelTime ) * Time.deltaTime, rnds [i / 3]) * vs [i + 1]);
				vs [i + 2] = animScale.Evaluate (time / maxVelTime) * (Quaternion.AngleAxis (rotVel * animRot.Evaluate (time / maxVelTime ) * Time.deltaTime, rnds [i / 3]) * vs [i + 2]);
				vs [i] += center;
				vs [i + 1] += center;
				vs [i + 2] += center;						
				vs [i] += vel * animVel.Evaluate (time / maxVelTime ) * (initialNormals [i] + rnds [i / 3]) * Time.deltaTime;
				vs [i + 1] += vel * animVel.Evaluate (time / maxVelTime ) * (initialNormals [i + 1] + rnds [i / 3]) * Time.deltaTime;
				vs [i + 2] += vel * animVel.Evaluate (time / maxVelTime ) * (initialNormals [i + 2] + rnds [i / 3]) * Time.deltaTime;				
			}				
			GetComponent<MeshFilter> ().mesh.vertices = vs;
			// The head sprite fades from opaque white toward transparent, using animRot as the
			// blend factor.
			gameManager.headDragonObject.GetComponent<SpriteRenderer>().color = Vector4.Lerp(Vector4.one, new Vector4(1f,1f,1f,0f), animRot.Evaluate(time/maxVelTime ));
			time += Time.deltaTime;
			yield return null;
		}
		gameManager.endingDragon = false;
	}

}
