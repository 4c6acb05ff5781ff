/*
 * Generates the vertex rings of a tube that follows a path of arcs, whose radius and duration come
 * from the game manager's sphereParameters. Only vertex 0, the head, advances in time. UpdateCurve
 * rebuilds each later vertex from the one before it by stepping back a fixed spacing in curve
 * time. When that step crosses an arc boundary, it moves to the previous arc and flips
 * orientation. CurveVertex holds each point's times, arc index, centre and depth, and moves the
 * head onto the next arc. StartManager must run before UpdateCurve.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Test
{
public class CurveManager : MonoBehaviour {
	
	public GameManager gameManager;
	public TubeBuilder tubeBuilder;
	public List<CurveVertex> vertices;

	public AnimationCurve widthCurve;
	public float lengthCurve;
	int pointsInLength;
	int pointsInCircle;
	
	public void StartManager (int pointsInLength, int pointsInCircle) {
		this.pointsInLength = pointsInLength;
		this.pointsInCircle = pointsInCircle;
		vertices = new List<CurveVertex> ();
		
		// Creates pointsInLength + 1 vertices that all start from the same state; UpdateCurve
		// overwrites vertices 1 onward on each call.
		for (int i = 0; i < pointsInLength+1; i++) {
			CurveVertex vertex = new CurveVertex (i, gameManager.offsetTime, ManagersSingleton.Instance.gameManager.sphereParameters[0].radius, gameManager.initialCenter, gameManager);
			vertices.Add (vertex);
		}
	}
	
	/// <summary>
	/// Clears vs and fills it with (pointsInLength + 1) * (pointsInCircle + 1) points, ring by ring
	/// from the head backwards.
	/// </summary>
	public void UpdateCurve(ref List<Vector3> vs) {
		vs.Clear ();
		vertices [0].UpdateVertex (ManagersSingleton.Instance.gameManager.velCurve, Time.deltaTime);
		BuildCircleAroundVertex (ref vs, 0);
		float orientation = vertices [0].orientation;
		int changeIndex = vertices [0].changeIndex;
		for (int i = 1; i < pointsInLength+1; i++) {
			// Steps back one spacing of lengthCurve / pointsInLength. For example, lengthCurve 2
			// and pointsInLength 10 give 0.2, so a previous value of 0.05 becomes -0.15 and the
			// arc boundary is crossed.
			float sinceLastChangeTime = vertices [i - 1].sinceLastChangeTime - lengthCurve / pointsInLength;
			if (sinceLastChangeTime < 0) {
				// Moves to the previous arc with wrap-around: with 3 entries, index 0 becomes (0 +
				// 2) % 3 = 2.
				changeIndex += ManagersSingleton.Instance.gameManager.sphereParameters.Length - 1;
				changeIndex %= ManagersSingleton.Instance.gameManager.sphereParameters.Length;
				float radius = ManagersSingleton.Instance.gameManager.sphereParameters [changeIndex].radius;
				// Recentres with the same sum of curve offsets, at the old and new radius, that
				// UpdateRadiusAndCenter uses for the head.
				vertices [i].center = vertices [i - 1].center + MathHelper.Curve (vertices [i - 1].discreteLocalTime, vertices [i - 1].radius) + MathHelper.Curve (vertices [i - 1].discreteLocalTime, radius);
				orientation *=-1;
				
				vertices [i].radius = radius;
				vertices [i].orientation = orientation;
				// The rest of the step is taken from the end of the previous arc. Continuing the
				// example with an arc time of 1, this gives 1 - (0.2 - 0.05) = 0.85.
				vertices [i].sinceLastChangeTime = ManagersSingleton.Instance.gameManager.sphereParameters [changeIndex].time - (lengthCurve / pointsInLength - vertices [i - 1].sinceLastChangeTime);
				vertices [i].discreteLocalTime = vertices [i - 1].discreteLocalTime + 0.5f - orientation * ManagersSingleton.Instance.gameManager.sphereParameters [changeIndex].time;
				vertices [i].discreteGlobalTime = vertices [i - 1].discreteGlobalTime - ManagersSingleton.Instance.gameManager.sphereParameters [changeIndex].time;
				vertices [i].localTime = vertices [i].discreteLocalTime + orientation * vertices [i].sinceLastChangeTime;
				vertices [i].globalTime = vertices [i].discreteGlobalTime + vertices [i].sinceLastChangeTime;
				vertices [i].changeIndex = changeIndex;
				// Arcs whose time is at least 1 add depth along their length; shorter arcs keep
				// depth flat.
				if(ManagersSingleton.Instance.gameManager.sphereParameters [changeIndex].time >= 1){
					vertices [i].discreteCurrentDepth = vertices [i - 1].discreteCurrentDepth - 1;
					vertices [i].currentDepth = vertices [i].discreteCurrentDepth+ vertices [i].sinceLastChangeTime;
				}
				else {
					vertices [i].discreteCurrentDepth = vertices [i - 1].discreteCurrentDepth;
					vertices [i].currentDepth = vertices [i].discreteCurrentDepth;
				}
			} 
			else {
				// Same arc: copy its geometry and move every time value back by one spacing.
				vertices [i].center = vertices [i - 1].center;
				vertices [i].radius = vertices [i - 1].radius;
				vertices [i].orientation = vertices [i - 1].orientation;
				
				vertices [i].globalTime = vertices [i - 1].globalTime - lengthCurve / pointsInLength;
				vertices [i].localTime = vertices [i - 1].localTime - orientation * lengthCurve / pointsInLength;
				vertices [i].discreteLocalTime = vertices [i - 1].discreteLocalTime;
				vertices [i].discreteGlobalTime = vertices [i - 1].discreteGlobalTime;
				vertices [i].sinceLastChangeTime = vertices [i - 1].sinceLastChangeTime - lengthCurve / pointsInLength;
				vertices [i].changeIndex = vertices [i - 1].changeIndex;
				if(ManagersSingleton.Instance.gameManager.sphereParameters [changeIndex].time >= 1){
					vertices [i].discreteCurrentDepth = vertices [i - 1].discreteCurrentDepth;
					vertices [i].currentDepth = vertices [i].discreteCurrentDepth + vertices [i].sinceLastChangeTime;
				}
				else {
					vertices [i].discreteCurrentDepth = vertices [i - 1].discreteCurrentDepth;
					vertices [i].currentDepth = vertices [i].discreteCurrentDepth;
				}
			}
			BuildCircleAroundVertex (ref vs, i);
			
		}
    }
	
	
	
	/// <summary>
	/// Appends pointsInCircle + 1 points, so the last point repeats the first at angle 2π and
	/// closes the ring seam. The ring radius is widthTube times 1 minus widthCurve at the vertex's
	/// fraction along the tube, so a curve value of 1 gives zero width.
	/// </summary>
	void BuildCircleAroundVertex(ref List<Vector3> vs, int ind) {
        Vector3 v;
		Vector3 curvePoint = MathHelper.CurveOffset(vertices[ind].localTime, vertices[ind].currentDepth, 0, vertices[ind].radius) + vertices[ind].center;
        // The tangent flips with orientation. normal is its perpendicular in the xy plane, and binormal
        // completes the ring frame.
        Vector3 tangent = vertices[ind].orientation * MathHelper.DerivateCurve(vertices[ind].localTime);
        Vector3 normal;
        normal.x = tangent.y;
        normal.y = -tangent.x;
		
        normal.z = 0;
        Vector3 binormal = Vector3.Cross(tangent, normal);
	
		for (int i = 0; i < pointsInCircle + 1; i++) {
			v = normal * Mathf.Cos(2 * Mathf.PI * i / pointsInCircle);
			v += binormal * Mathf.Sin(2 * Mathf.PI * i / pointsInCircle);
			v *= tubeBuilder.widthTube * (1-widthCurve.Evaluate(1f*ind/pointsInLength));
			v += curvePoint;
		    vs.Add (v);
		}

	}
}

/// <summary>
/// One sample point along the tube: its time on the current arc, the discrete totals accumulated at
/// the last arc change, and the arc's centre, radius and direction.
/// </summary>
public class CurveVertex {
	
	public GameManager gameManager;
	
	public int vertexIndex;

	public float velCurve;
	
	public float globalTime;
	public float discreteGlobalTime;
	
	public float localTime;
	public float discreteLocalTime;
	
	public int changeIndex;
	public float sinceLastChangeTime;
	
	public float orientation;

	
	public float radius;
	public Vector3 center;

	public float currentDepth;
	public float discreteCurrentDepth;

	public CurveVertex (int ind, float initialTimeOffset, float initialRadius, Vector3 initialCenter, GameManager gameManager) {
		vertexIndex = ind;
		center = initialCenter;
		globalTime = 0;
		discreteLocalTime = 0;
		localTime = initialTimeOffset;
		discreteLocalTime = initialTimeOffset;
		sinceLastChangeTime = 0;
		changeIndex = 0;
		radius = initialRadius;
		orientation = 1;
		velCurve = 1;
		currentDepth = 0;
		discreteCurrentDepth = 0;
		this.gameManager = gameManager;
	}
	
	/// <summary>
	/// Time must advance before UpdateRadiusAndCenter checks whether the current arc has been
	/// passed.
	/// </summary>
	public void UpdateVertex (float velCurve, float dt) {
		UpdateVelCurve (velCurve);
		UpdateTime(dt);
		UpdateRadiusAndCenter ();
	}
	
	public void UpdateVelCurve (float velCurve) {
		this.velCurve = velCurve;
	}
	
	public void UpdateTime (float dt) {
		globalTime += velCurve * dt;
		localTime += orientation * velCurve * dt;
		sinceLastChangeTime += velCurve * dt;
	}
	
	/// <summary>
	/// Depth follows time on arcs whose time is at least 1. When sinceLastChangeTime passes the
	/// arc's time, the method commits that time into the discrete totals and moves cyclically to
	/// the next arc. It then recentres, spawns a marker, flips orientation and restarts arc time at
	/// 0, snapping local and global time to the discrete values. At most one arc change happens per
	/// call.
	/// </summary>
	public void UpdateRadiusAndCenter () {
		if(	ManagersSingleton.Instance.gameManager.sphereParameters[changeIndex].time >= 1)
			currentDepth = discreteCurrentDepth + sinceLastChangeTime;
		
		if (sinceLastChangeTime > ManagersSingleton.Instance.gameManager.sphereParameters [changeIndex].time) {
			if(ManagersSingleton.Instance.gameManager.sphereParameters [changeIndex].time >= 1) {
				discreteCurrentDepth++;
				currentDepth = discreteCurrentDepth;
			}
			
			// The discrete totals are committed using the old arc and orientation, before both
			// change below.
			discreteGlobalTime += ManagersSingleton.Instance.gameManager.sphereParameters [changeIndex].time;
			discreteLocalTime += orientation * ManagersSingleton.Instance.gameManager.sphereParameters [changeIndex].time;
			changeIndex++;
			changeIndex %= ManagersSingleton.Instance.gameManager.sphereParameters.Length;
			sinceLastChangeTime = 0;
			float radius = ManagersSingleton.Instance.gameManager.sphereParameters [changeIndex].radius;
			
			center += MathHelper.Curve(discreteLocalTime, this.radius) + MathHelper.Curve(discreteLocalTime, radius);
			gameManager.SpawnChangeCircle(center);
			orientation *= -1;
			discreteLocalTime -= 0.5f;
			this.radius = radius;
			
			globalTime = discreteGlobalTime;
			localTime = discreteLocalTime;
		}
	}
	}
}
