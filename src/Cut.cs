/*
 * Cuts this object's mesh in two along a plane when Space is pressed, then replaces the object
 * with one new object per non-empty half. Divide works in world space: it sorts each triangle by
 * the side of the plane its corners lie on and splits triangles that straddle the plane. It also
 * gathers the points where triangle edges cross the plane. SortCutPoints chains those points into
 * outlines and fills them through Triangulator, and the fill is added to both halves as a cap. The
 * resulting meshes are stored in mesh1 and mesh2 for Update to read, so Divide must run before the
 * new objects are built.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Cut : MonoBehaviour {

	/// <summary>
	/// Divide and OnDrawGizmos turn x and y, taken as fractions of a turn, into the unit normal
	/// (cos 2πx·sin πy, cos πy, sin 2πx·sin πy); for example (0, 0.5) gives (1,0,0), (0.25, 0.5)
	/// gives (0,0,1) and y = 0 gives (0,1,0), while z is ignored.
	/// </summary>
	public Vector3 planeNormalParameters; //x : lambda, y : phi 
	/// <summary>
	/// Tested against world-space vertex positions and copied unchanged to the pieces, so later
	/// cuts of the pieces use the same world plane.
	/// </summary>
	public Vector3 planePoint;
	private Vector3 planeNormal;
	public Vector3[] pos;
	private Mesh mesh1 = null;
	private Mesh mesh2 = null;
	public Material mat;
	/// <summary>
	/// Holds triangles on the side the normal points to, three entries per triangle, while posmesh2
	/// holds the rest; both stay in world space until the end of Divide.
	/// </summary>
	public List<Vector3> posmesh1;
	public List<Vector3> posmesh2;
	private List<Vector3> sort;

	void Update () {
		if(Input.GetKeyDown(KeyCode.Space)){
			Divide();			
			// The new object has no parent, so giving it the original's world position, rotation
			// and lossy scale places the local-space piece where the original sat; its own Cut
			// lets a later Space press cut it again.
			if(mesh1 != null){
				GameObject obj = new GameObject();
				obj.AddComponent<MeshFilter>().mesh = mesh1;
				obj.AddComponent<MeshRenderer>().sharedMaterial = mat;
				obj.AddComponent<Cut>();
				obj.GetComponent<Cut>().planeNormalParameters = planeNormalParameters;
				obj.GetComponent<Cut>().planePoint = planePoint;
				obj.GetComponent<Cut>().mat = mat;
				obj.transform.position = transform.position;
				obj.transform.rotation = transform.rotation;
				obj.transform.localScale = transform.lossyScale;
			}
			if(mesh2 != null){
				GameObject obj = new GameObject();
				obj.AddComponent<MeshFilter>().mesh = mesh2;
				obj.AddComponent<MeshRenderer>().sharedMaterial = mat;
				obj.AddComponent<Cut>();
				obj.GetComponent<Cut>().planeNormalParameters = planeNormalParameters;
				obj.GetComponent<Cut>().planePoint = planePoint;
				obj.GetComponent<Cut>().mat = mat;
				obj.transform.position = transform.position;
				obj.transform.rotation = transform.rotation;
				obj.transform.localScale = transform.lossyScale;
			}
			// Runs after both pieces are built, because Divide read the mesh and transform of this
			// object.
			Destroy(this.gameObject);
		}
	}

	void Divide(){
		// Vertices go to world space so they can be compared directly with planePoint and
		// planeNormal.
		pos = GetComponent<MeshFilter>().mesh.vertices;
		for(int i=0; i<pos.Length; i++){
			pos[i] = transform.TransformPoint(pos[i]);
		}
		planeNormal = new Vector3(Mathf.Cos(2*Mathf.PI*planeNormalParameters.x)*Mathf.Sin(Mathf.PI*planeNormalParameters.y),Mathf.Cos(Mathf.PI*planeNormalParameters.y),Mathf.Sin(2*Mathf.PI*planeNormalParameters.x)*Mathf.Sin(Mathf.PI*planeNormalParameters.y));
		int[] tri = GetComponent<MeshFilter>().mesh.triangles;
		posmesh1 = new List<Vector3>();
		posmesh2 = new List<Vector3>();
		List<Vector3> cutPoints = new List<Vector3>();
		bool[] checkSide = {false,false,false};
		float[] lambda = new float[3];
		for(int i=0; i<tri.Length; i+=3){
			checkSide[0] = CheckSidePlane(pos[tri[i]]);
			checkSide[1] = CheckSidePlane(pos[tri[i+1]]);
			checkSide[2] = CheckSidePlane(pos[tri[i+2]]);
			lambda[0] = IntersectPlane(pos[tri[i]],pos[tri[i+1]]);
			lambda[1] = IntersectPlane(pos[tri[i+1]],pos[tri[i+2]]);
			lambda[2] = IntersectPlane(pos[tri[i+2]],pos[tri[i]]);
			// Only a crossing strictly inside an edge counts, and the -1 that IntersectPlane
			// returns for a near-parallel edge fails this test; a triangle crossed on two edges
			// adds two consecutive points, one outline segment that SortCutPoints reads as a pair.
			if(lambda[0]>0 && lambda[0]<1){
				cutPoints.Add(VLerp(pos[tri[i]],pos[tri[i+1]],lambda[0]));
			}
			if(lambda[1]>0 && lambda[1]<1){
				cutPoints.Add(VLerp(pos[tri[i+1]],pos[tri[i+2]],lambda[1]));
			}
			if(lambda[2]>0 && lambda[2]<1){
				cutPoints.Add(VLerp(pos[tri[i+2]],pos[tri[i]],lambda[2]));
			}

			// All three corners on one side: the triangle is copied whole.
			if(checkSide[0] == checkSide[1] && checkSide[0] == checkSide[2]){
				if(checkSide[0]){
					posmesh1.Add(pos[tri[i]]);
					posmesh1.Add(pos[tri[i+1]]);	
					posmesh1.Add(pos[tri[i+2]]);						
				}
				else{
					posmesh2.Add(pos[tri[i]]);	
					posmesh2.Add(pos[tri[i+1]]);	
					posmesh2.Add(pos[tri[i+2]]);						
				}
			}
			else if(checkSide[0] == checkSide[1]){
				if(checkSide[0]){
					posmesh1.Add(pos[tri[i]]);
					posmesh1.Add(pos[tri[i+1]]);
					posmesh1.Add(VLerp(pos[tri[i+2]],pos[tri[i]],lambda[2]));
					posmesh1.Add(VLerp(pos[tri[i+2]],pos[tri[i]],lambda[2]));
					posmesh1.Add(pos[tri[i+1]]);
					posmesh1.Add(VLerp(pos[tri[i+1]],pos[tri[i+2]],lambda[1]));
					
					posmesh2.Add(pos[tri[i+2]]);
					posmesh2.Add(VLerp(pos[tri[i+2]],pos[tri[i]],lambda[2]));
					posmesh2.Add(VLerp(pos[tri[i+1]],pos[tri[i+2]],lambda[1]));
				}
				else{
					posmesh2.Add(pos[tri[i]]);	 
					posmesh2.Add(pos[tri[i+1]]);	
					posmesh2.Add(VLerp(pos[tri[i+2]],pos[tri[i]],lambda[2]));				 
					posmesh2.Add(VLerp(pos[tri[i+2]],pos[tri[i]],lambda[2]));	
					posmesh2.Add(pos[tri[i+1]]);	
					posmesh2.Add(VLerp(pos[tri[i+1]],pos[tri[i+2]],lambda[1]));

					posmesh1.Add(pos[tri[i+2]]);	
					posmesh1.Add(VLerp(pos[tri[i+2]],pos[tri[i]],lambda[2]));	
					posmesh1.Add(VLerp(pos[tri[i+1]],pos[tri[i+2]],lambda[1]));							
				}
			}
			else if(checkSide[0] == checkSide[2]){
				if(checkSide[0]){
					posmesh1.Add(pos[tri[i]]);
					posmesh1.Add(VLerp(pos[tri[i]],pos[tri[i+1]],lambda[0]));
					posmesh1.Add(pos[tri[i+2]]);
					posmesh1.Add(pos[tri[i+2]]);
					posmesh1.Add(VLerp(pos[tri[i]],pos[tri[i+1]],lambda[0]));
					posmesh1.Add(VLerp(pos[tri[i+1]],pos[tri[i+2]],lambda[1]));
					
					posmesh2.Add(pos[tri[i+1]]);	
					posmesh2.Add(VLerp(pos[tri[i+1]],pos[tri[i+2]],lambda[1]));
					posmesh2.Add(VLerp(pos[tri[i]],pos[tri[i+1]],lambda[0]));
					
				}
				else{
					posmesh2.Add(pos[tri[i]]);
					posmesh2.Add(VLerp(pos[tri[i]],pos[tri[i+1]],lambda[0]));
					posmesh2.Add(pos[tri[i+2]]);
					posmesh2.Add(pos[tri[i+2]]);
					posmesh2.Add(VLerp(pos[tri[i]],pos[tri[i+1]],lambda[0]));
					posmesh2.Add(VLerp(pos[tri[i+1]],pos[tri[i+2]],lambda[1]));
					
					posmesh1.Add(pos[tri[i+1]]);
					posmesh1.Add(VLerp(pos[tri[i+1]],pos[tri[i+2]],lambda[1]));
					posmesh1.Add(VLerp(pos[tri[i]],pos[tri[i+1]],lambda[0]));
				}
			}
			else if(checkSide[1]){
				posmesh1.Add(pos[tri[i+1]]);
				posmesh1.Add(pos[tri[i+2]]);
				posmesh1.Add(VLerp(pos[tri[i+2]],pos[tri[i]],lambda[2]));
				posmesh1.Add(pos[tri[i+1]]);																		
				posmesh1.Add(VLerp(pos[tri[i+2]],pos[tri[i]],lambda[2]));
				posmesh1.Add(VLerp(pos[tri[i]],pos[tri[i+1]],lambda[0]));

				posmesh2.Add(pos[tri[i]]);
				posmesh2.Add(VLerp(pos[tri[i]],pos[tri[i+1]],lambda[0]));
				posmesh2.Add(VLerp(pos[tri[i+2]],pos[tri[i]],lambda[2]));
			}
			else{
				posmesh2.Add(pos[tri[i+1]]);
				posmesh2.Add(pos[tri[i+2]]);
				posmesh2.Add(VLerp(pos[tri[i+2]],pos[tri[i]],lambda[2]));
				posmesh2.Add(pos[tri[i+1]]);
				posmesh2.Add(VLerp(pos[tri[i+2]],pos[tri[i]],lambda[2]));
				posmesh2.Add(VLerp(pos[tri[i]],pos[tri[i+1]],lambda[0]));
				
				posmesh1.Add(pos[tri[i]]);
				posmesh1.Add(VLerp(pos[tri[i]],pos[tri[i+1]],lambda[0]));
				posmesh1.Add(VLerp(pos[tri[i+2]],pos[tri[i]],lambda[2]));
			}

		}

		List<int> indices1 = new List<int>();	
		List<int> indices2 = new List<int>();
		// sort is a flat triangle list filling the cut outline; mesh1 takes each triangle with its
		// last two corners swapped, so its cap winds opposite to mesh2's.
		sort = SortCutPoints(cutPoints);
		for(int i=0;i<sort.Count;i+=3){
			posmesh1.Add(sort[i]);
			posmesh1.Add(sort[i+2]);
			posmesh1.Add(sort[i+1]);
			posmesh2.Add(sort[i]);
			posmesh2.Add(sort[i+1]);
			posmesh2.Add(sort[i+2]);
		}

		// Every vertex gets its own index, so no vertex is shared and RecalculateNormals yields
		// one flat normal per face.
		for(int j = 0; j<posmesh1.Count; j++){
			posmesh1[j] = transform.InverseTransformPoint(posmesh1[j]);
			indices1.Add(j);
		}
		for(int j = 0; j<posmesh2.Count; j++){
			posmesh2[j] = transform.InverseTransformPoint(posmesh2[j]);
			indices2.Add(j);
		}

		// A side with no triangles leaves its mesh null, and Update then creates no object for it.
		if(indices1.Count>0){
			mesh1 = new Mesh();
			mesh1.SetVertices(posmesh1);
			mesh1.SetIndices(indices1.ToArray(),MeshTopology.Triangles,0);
			mesh1.RecalculateNormals();
		}
		else{
			mesh1 = null;
		}
		if(indices2.Count>0){
			mesh2 = new Mesh();
			mesh2.SetVertices(posmesh2);
			mesh2.SetIndices(indices2.ToArray(),MeshTopology.Triangles,0);
			mesh2.RecalculateNormals();
		}
		else{
			mesh2 = null;
		}
	}

	void OnDrawGizmos(){
		// The normal is recomputed here so that edits to planeNormalParameters show in the Scene
		// view; the normal (green), tangent (red) and bitangent (blue) are drawn as unit lines
		// from planePoint.
		planeNormal = new Vector3(Mathf.Cos(2*Mathf.PI*planeNormalParameters.x)*Mathf.Sin(Mathf.PI*planeNormalParameters.y),Mathf.Cos(Mathf.PI*planeNormalParameters.y),Mathf.Sin(2*Mathf.PI*planeNormalParameters.x)*Mathf.Sin(Mathf.PI*planeNormalParameters.y));
		Gizmos.color = Color.green;
		Gizmos.DrawLine(planePoint, planePoint+planeNormal);
		Gizmos.DrawSphere(planePoint + planeNormal, 0.04f);
		Vector3 tangent;
		if(planeNormal.x!=0 || planeNormal.y!=0){
			tangent = new Vector3(planeNormal.y,-planeNormal.x,0);
		}
		else if(planeNormal.y !=0 || planeNormal.z !=0){
			tangent = new Vector3(0,planeNormal.z,-planeNormal.y);
		}
		else{
			tangent = new Vector3(-planeNormal.z,0,planeNormal.y);
		}
		tangent.Normalize();
		Vector3 bitangent = Vector3.Cross(tangent,planeNormal);
		bitangent.Normalize();

		Gizmos.color = Color.red;
		Gizmos.DrawLine(planePoint, tangent+planePoint);
		Gizmos.DrawSphere(tangent + planePoint, 0.04f);
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(planePoint, bitangent+planePoint);
		Gizmos.DrawSphere(bitangent + planePoint, 0.04f);
	}

	bool CheckSidePlane(Vector3 p){
		// Normalizing does not change the sign; a point on the plane, or equal to planePoint (a
		// zero vector), gives 0 and lands on the posmesh2 side.
		return (Vector3.Dot((p-planePoint).normalized,planeNormal)>0);
	}

	float IntersectPlane(Vector3 a, Vector3 b){
		// Solves n·(a + t(b−a) − planePoint) = 0 for t; with n = (1,0,0), planePoint at the
		// origin, a = (−1,0,0) and b = (1,0,0), f = 2 and t = 0.5.
		float f = Vector3.Dot(planeNormal,b-a);
		if(Mathf.Abs(f)>0.001f){
			f = (-1)*Vector3.Dot(planeNormal,a-planePoint)/f;
			return (f);
		}
		else{
			return (-1);
		}
	}

	Vector3 VLerp(Vector3 a, Vector3 b, float lambda){
		// lambda 0 gives a, 1 gives b, 0.5 the midpoint.
		return((1-lambda)*a+b*lambda);
	}

	/// <summary>
	/// Chains segment pairs into outlines by matching endpoints with Vector3 ==, which tolerates
	/// tiny differences. It then fills each outline and returns a flat triangle list in world space.
	/// </summary>
	List<Vector3> SortCutPoints(List<Vector3> vs){
		print(vs.Count);
		// The field is reset on every call, including recursive ones, and is returned as is when
		// there are no points.
		sort = new List<Vector3>();
		if(vs.Count == 0) return sort;
		// The first segment seeds the chain, and first is kept to detect when the outline closes.
		Vector3 first = vs[0];
		Vector3 current = vs[1];  
		vs.RemoveAt(0);
		vs.RemoveAt(0); 
		sort.Add(first);
		sort.Add(current);
		int next=0;
		int count=0;
		// count is the segments tried since the last match: once all have been tried, this outline has
		// closed, and the segments left form other outlines.
		while(vs.Count > 2 && count < vs.Count/2){
			// vs[next] and vs[next+1] are one segment: if either end matches current, the other
			// end is appended, both are removed and the scan restarts at 0.
			if(vs[next] == current){
				sort.Add(vs[next+1]);
				current = vs[next+1];
				vs.RemoveAt(next+1);
				vs.RemoveAt(next);
				next=0; 
				count=0;
			}
			else if(vs[next+1] == current){
				sort.Add(vs[next]);
				current = vs[next];
				vs.RemoveAt(next+1);
				vs.RemoveAt(next);
				next=0;
				count=0;
			}
			else{
				// The index wraps so the scan cycles through the remaining segments.
				next +=2;
				next%=vs.Count;
				count ++;
			}
		}
		// A closed outline with segments left over ended on first again.
		if(current == first) sort.RemoveAt(sort.Count-1);

		// tangent is perpendicular to the normal, and bitangent completes the in-plane basis used to
		// flatten the outline into 2D.
		Vector3 tangent;
		// (y, −x, 0) has zero dot product with the normal; the else branch runs only for a normal
		// along z, e.g. (0,0,1) gives tangent (0,1,0) and bitangent (1,0,0).
		if(planeNormal.x!=0 || planeNormal.y!=0){
			tangent = new Vector3(planeNormal.y,-planeNormal.x,0);
		}
		else if(planeNormal.y !=0 || planeNormal.z !=0){
			tangent = new Vector3(0,planeNormal.z,-planeNormal.y);
		}
		else{
			tangent = new Vector3(-planeNormal.z,0,planeNormal.y);
		}
		tangent.Normalize();
		Vector3 bitangent = Vector3.Cross(tangent,planeNormal);
		bitangent.Normalize();

		// Dropping the component along the normal loses nothing, because every outline point lies
		// on the plane.
		Vector2[] vs2 =  new Vector2[sort.Count];
		for(int i=0;i<sort.Count;i++){
			vs2[i] = new Vector2(Vector3.Dot(sort[i],tangent),Vector3.Dot(sort[i],bitangent));
		}

		Triangulator tri = new Triangulator(vs2);
		int[] indices = tri.Triangulate();
		List<Vector3> posmesh = new List<Vector3>();
		if(indices.Length>0){
			for(int i=0;i<indices.Length; i+=3){
				// Triangulator indices refer to positions in sort, so they map straight back to
				// the 3D points.
				posmesh.Add(sort[indices[i]]);
				posmesh.Add(sort[indices[i+1]]);
				posmesh.Add(sort[indices[i+2]]);
			}
		}
		// Leftover segments are filled by a recursive call and appended; it reassigns the sort
		// field, but posmesh is already complete.
		if(vs.Count > 2) posmesh.AddRange(SortCutPoints(vs));
		return posmesh;
	}
}
