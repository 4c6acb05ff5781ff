// Tests of the "mesh" scene's experiments (Cut, Example's Triangulator, mesh splitting, explosions, wireframe)
// and of the rules they rest on.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MeshSplitting.Splitables;
using MeshSplitting.SplitterMath;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test either loads the "mesh" scene through TestScene or builds its own objects. Geometry is
/// checked in world space through Corners, Area and Flux, so each object's scale and placement
/// count in the asserted numbers.
/// </summary>
public class MeshSceneTests {

	/// <summary>
	/// The numbers assume a unit cube centred on the origin. Each half's area is 1 for its outer
	/// face, plus 4 × 0.5 for the halved sides, plus 1 for the cap, which gives 4. A flux near zero
	/// shows that the cap closes the half. The material is read before the cut so that the halves
	/// can be checked against that same instance.
	/// </summary>
	[Fact]
	public void SpaceCutsTheCubeIntoTwoClosedHalvesThatCutAgain(){
		TestScene.Start("mesh");
		Material mat = TestScene.Get<Cut>("Cut").mat;
		TestScene.Frames(1);
		Press(KeyCode.Space);
		Cut[] halves = Object.FindObjectsOfType<Cut>();
		Assert.Equal(2, halves.Length);
		foreach(Cut half in halves){
			Assert.Same(mat, half.GetComponent<MeshRenderer>().sharedMaterial);
			List<Vector3> c = Corners(half.gameObject);
			// side is +1 for the upper half and -1 for the lower, taken from the sign of the
			// summed heights, so one check covers both halves. The -1e-5 margin lets cap corners
			// lying on y = 0 pass.
			float side = System.Math.Sign(c.Sum(p => p.y));
			Assert.All(c, p => Assert.True(p.y * side > -1e-5f));
			Assert.Equal(4f, Area(c), 3);
			Assert.True(Flux(c).magnitude < 1e-4f, "open: " + Flux(c));
			// Cut again by an upright plane: the same plane would find the cap on it.
			half.planeNormalParameters = new Vector3(0.1f, 0.5f, 0f);
		}
		// The second press must cut each half again, so four Cut objects must exist, each still
		// closed and still sharing the first material.
		Press(KeyCode.Space);
		Cut[] quarters = Object.FindObjectsOfType<Cut>();
		Assert.Equal(4, quarters.Length);
		Assert.All(quarters, q => Assert.True(Flux(Corners(q.gameObject)).magnitude < 1e-4f));
		Assert.All(quarters, q => Assert.Same(mat, q.GetComponent<MeshRenderer>().sharedMaterial));
	}

	/// <summary>
	/// Scaling x by 2 before the first frame makes the cube 2 × 1 × 1. Each half then spans 2 in x
	/// and has area 2 (outer face) + 2 × 1 + 2 × 0.5 (sides) + 2 (cap) = 7, which shows the halves
	/// keep the scale rather than the unscaled mesh.
	/// </summary>
	[Fact]
	public void AScaledCubeCutsIntoHalvesOfItsOwnSize(){
		TestScene.Start("mesh");
		Named("Cut").transform.localScale = new Vector3(2f, 1f, 1f);
		TestScene.Frames(1);
		Press(KeyCode.Space);
		Cut[] halves = Object.FindObjectsOfType<Cut>();
		Assert.Equal(2, halves.Length);
		foreach(Cut half in halves){
			List<Vector3> c = Corners(half.gameObject);
			Assert.Equal(2f, c.Max(p => p.x) - c.Min(p => p.x), 4);
			Assert.Equal(7f, Area(c), 3);
		}
	}

	/// <summary>
	/// The polygon is triangulated again every frame. Reversing its points must leave the area at
	/// 3, and two points, which make no triangle, must leave an empty mesh.
	/// </summary>
	[Fact]
	public void ExampleTriangulatesItsPolygonEachFrameWhateverTheWinding(){
		TestScene.Start("mesh");
		Example example = TestScene.Get<Example>("Example");
		TestScene.Frames(1);
		Assert.Equal(3f, Area(Corners(example.gameObject)), 4);
		// Area adds unsigned triangle areas, so this checks that the reversed polygon is still
		// fully covered, not which way its triangles face.
		System.Array.Reverse(example.vertices2D);
		TestScene.Frames(1);
		Assert.Equal(3f, Area(Corners(example.gameObject)), 4);
		Mesh before = example.GetComponent<MeshFilter>().sharedMesh;
		example.vertices2D = new Vector2[] { Vector2.zero, Vector2.one };
		TestScene.Frames(1);
		Assert.Empty(Corners(example.gameObject));
		// Unity's overloaded == reports a destroyed object as null, so this expects the previous
		// frame's mesh to have been destroyed.
		Assert.True(before == null, "the mesh of the frame before is left");
	}

	/// <summary>
	/// One press splits every Splitable in the scene. The originals are gone, and each leaves an
	/// _upper and a _lower object that carries a Splitable again. The summed area of Bar1's halves
	/// is its surface plus the cap, counted once for each half.
	/// </summary>
	[Fact]
	public void SpaceSplitsEverySplitableInTwo(){
		TestScene.Start("mesh");
		TestScene.Frames(1);
		Press(KeyCode.Space);
		Assert.Null(Named("Bar1"));
		Assert.Null(Named("Bar2"));
		foreach(string name in new[] { "Bar1_upper", "Bar1_lower", "Bar2_upper", "Bar2_lower" }) Assert.NotNull(Named(name).GetComponent<Splitable>());
		Assert.Equal(2f * (1f + 1f + 0.25f), Area(Corners(Named("Bar1_upper"))) + Area(Corners(Named("Bar1_lower"))), 3);
	}

	[Fact]
	public void SplitterSplitsTheTargetItMeetsOnceThenGoesAndThePartsSplitAgain(){
		TestScene.Start("mesh");
		Transform splitter = Named("SplitterSingleCut").transform;
		// The plane is read before the first frame because the splitter is destroyed once it has
		// cut.
		PlaneMath plane = new PlaneMath(splitter.position, splitter.up);
		TestScene.Frames(1);
		Assert.Null(Named("Target"));
		Assert.Null(Named("SplitterSingleCut"));
		List<Vector3> upper = Corners(Named("Target_upper")), lower = Corners(Named("Target_lower"));
		// Upper corners lie on the normal's side and lower corners on the other, with 1e-5 of
		// slack for the cap corners that sit on the plane.
		Assert.All(upper, p => Assert.True(plane.PointSide(p) > -1e-5f));
		Assert.All(lower, p => Assert.True(plane.PointSide(p) < 1e-5f));
		Assert.Equal(6f, Area(upper) + Area(lower), 3);

		// Splitting a part by another transform appends another suffix, so the names grow to
		// _upper_upper and _upper_lower.
		Named("Target_upper").GetComponent<Splitable>().Split(Named("SplitNow").transform);
		Assert.NotNull(Named("Target_upper_upper"));
		Assert.NotNull(Named("Target_upper_lower"));
	}

	/// <summary>
	/// Moved far from every target, the splitter cuts nothing. It must still be there after 5
	/// frames and gone after 7. At the 1/60 s a frame these tests' frame counts assume, 0.1 s falls
	/// on the sixth frame.
	/// </summary>
	[Fact]
	public void SplitterThatMeetsNothingGoesAfterATenthOfASecond(){
		TestScene.Start("mesh");
		Named("SplitterSingleCut").transform.position = new Vector3(30f, 0f, 0f);
		TestScene.Frames(5);
		Assert.NotNull(Named("SplitterSingleCut"));
		TestScene.Frames(2);
		Assert.Null(Named("SplitterSingleCut"));
		Assert.NotNull(Named("Target"));
	}

	/// <summary>
	/// Thirty frames after A, the object is still at its start (0, -3, 0) but turned, which is the
	/// shake. Sixty more frames take it past one second. By then it must be below y = -5 with x
	/// unchanged, moving along the line from the origin through its start, and still turning.
	/// </summary>
	[Fact]
	public void AShakesTheObjectForASecondThenSendsItAwayFromItsCentreRotating(){
		TestScene.Start("mesh");
		Transform t = Named("Explosion").transform;
		TestScene.Frames(1);
		Press(KeyCode.A);
		TestScene.Frames(30);
		Assert.Equal(new Vector3(0f, -3f, 0f), t.position);
		Quaternion shaken = t.rotation;
		Assert.NotEqual(Quaternion.identity, shaken);
		TestScene.Frames(60);
		Assert.True(t.position.y < -5f && Mathf.Abs(t.position.x) < 1e-4f, "at " + t.position);
		Assert.NotEqual(shaken, t.rotation);
	}

	/// <summary>
	/// The 670 frames let the first explosion play out. The object is then placed by hand at (4, 0,
	/// 0) with no rotation. The second press must send it along +x with y left at 0, so the
	/// direction comes from where the object is at that press.
	/// </summary>
	[Fact]
	public void ASecondPressExplodesFromWhereTheObjectIsThen(){
		TestScene.Start("mesh");
		Transform t = Named("Explosion").transform;
		TestScene.Frames(1);
		Press(KeyCode.A);
		TestScene.Frames(670);
		t.position = new Vector3(4f, 0f, 0f);
		t.rotation = Quaternion.identity;
		Press(KeyCode.A);
		TestScene.Frames(120);
		Assert.True(t.position.x > 10f && Mathf.Abs(t.position.y) < 1e-4f, "at " + t.position);
	}

	/// <summary>
	/// The object is compared with MeshScene.CubeMesh(), whose triangles each own three consecutive
	/// vertices, so corners i, i + 1 and i + 2 form triangle i / 3 in both meshes. After 30 frames
	/// every triangle's centre has moved along its start normal and its area is below 0.5. No
	/// vertex moves from frame 61 to 62.
	/// </summary>
	[Fact]
	public void EveryTriangleFliesOutAlongItsNormalShrinkingUntilMaxVelTime(){
		TestScene.Start("mesh");
		GameObject go = Named("ExplodeTriangles");
		Mesh cube = MeshScene.CubeMesh();
		Vector3[] start = cube.vertices, normals = cube.normals;
		TestScene.Frames(30);
		Vector3[] now = go.GetComponent<MeshFilter>().sharedMesh.vertices;
		for(int i = 0; i < now.Length; i += 3){
			// The centroid shift is the mean of the three current corners minus the mean of the
			// three starting corners.
			Vector3 moved = (now[i] + now[i + 1] + now[i + 2] - start[i] - start[i + 1] - start[i + 2]) / 3f;
			Assert.True(Vector3.Dot(moved, normals[i]) > 0f, "triangle " + i / 3);
			Assert.True(Area(new List<Vector3>(now).GetRange(i, 3)) < 0.5f);
		}
		TestScene.Frames(31);
		now = go.GetComponent<MeshFilter>().sharedMesh.vertices;
		TestScene.Frames(1);
		Assert.Equal(now, go.GetComponent<MeshFilter>().sharedMesh.vertices);
	}

	/// <summary>
	/// The index count 72 is 12 triangles × 3 edges × 2 indices. Indices 6 to 11 are the second
	/// triangle's edges 3-4, 4-5 and 5-3, which shows that the line mesh keeps the cube's vertex
	/// numbering.
	/// </summary>
	[Fact]
	public void WireframeDrawsEveryTriangleEdgeAndFollowsTheMesh(){
		TestScene.Start("mesh");
		WireframeScript wire = TestScene.Get<WireframeScript>("Wireframe");
		Mesh cube = MeshScene.CubeMesh();
		wire.StartWireframe(cube);
		Mesh lines = wire.GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(MeshTopology.Lines, lines.GetTopology(0));
		Assert.Equal(72, lines.GetIndices(0).Length);
		Assert.Equal(new[] { 3, 4, 4, 5, 5, 3 }, new List<int>(lines.GetIndices(0)).GetRange(6, 6));
		// Doubling and lifting the cube's vertices leaves its normals as they were.
		// UpdateWireframe must copy the new positions and put those normals into UV channel 1.
		cube.vertices = System.Array.ConvertAll(cube.vertices, v => v * 2f + Vector3.up);
		wire.UpdateWireframe(cube);
		List<Vector3> uv1 = new List<Vector3>();
		lines.GetUVs(1, uv1);
		Assert.Equal(cube.vertices, lines.vertices);
		Assert.Equal(cube.normals, uv1);
	}

	// -- The rules --------------------------------------------------------------------------------------

	/// One triangle cut by the plane y = 0: its lone corner's side gets one triangle, the other side two, all
	/// on their sides, wound as before, with the area kept; lone -1: the triangle lies wholly below.
	[Theory]
	[InlineData(0, true)]
	[InlineData(0, false)]
	[InlineData(1, true)]
	[InlineData(1, false)]
	[InlineData(2, true)]
	[InlineData(2, false)]
	[InlineData(-1, true)]
	public void CutPutsEachPartOfATriangleOnItsSide(int lone, bool loneAbove){
		Host.Reset();
		float s = loneAbove ? 1f : -1f;
		Vector3[] t = new Vector3[3];
		// Corner i is (i, ±3 or ∓1, i²). For lone 0 above the corners are (0, 3, 0), (1, -1, 1)
		// and (2, -1, 4). The plane crosses edges 0-1 and 0-2, leaving a triangle above and a quad
		// of two triangles below. The spread in x and z keeps the triangle from being degenerate.
		for(int i = 0; i < 3; i++) t[i] = new Vector3(i, (i == lone ? 3f : -1f) * s, i * i);
		GameObject go = new GameObject("Triangle");
		go.AddComponent<MeshFilter>().mesh = new Mesh { vertices = t, triangles = new[] { 0, 1, 2 } };
		// mesh1 must hold the y > 0 side and mesh2 the other, as the per-side checks below
		// require.
		Mesh[] parts = Divide(go.AddComponent<Cut>());
		Vector3 normal = Vector3.Cross(t[1] - t[0], t[2] - t[0]);
		float area = 0f;
		int[] counts = new int[2];
		for(int m = 0; m < 2; m++){
			// A side with nothing on it may come back as a null mesh, which is counted as having
			// no corners.
			List<Vector3> c = parts[m] == null ? new List<Vector3>() : new List<Vector3>(parts[m].vertices);
			Assert.All(c, p => Assert.True(p.y * (m == 0 ? 1f : -1f) > -1e-5f));
			// Each part's normal must point the same way as the original's, so the cut keeps the
			// winding.
			for(int i = 0; i < c.Count; i += 3) Assert.True(Vector3.Dot(Vector3.Cross(c[i + 1] - c[i], c[i + 2] - c[i]), normal) > 0f);
			area += Area(c);
			counts[m] = c.Count;
		}
		Assert.Equal(normal.magnitude / 2f, area, 4);
		// Counts are three corners per triangle. A lone corner above gives 3 above and 6 below,
		// and a lone corner below gives the reverse. With lone -1 all three corners sit at y = -1,
		// so all 3 corners are below.
		Assert.Equal(lone < 0 ? 0 : loneAbove ? 3 : 6, counts[0]);
		Assert.Equal(lone < 0 ? 3 : loneAbove ? 6 : 3, counts[1]);
	}

	/// Prisms cut across their axis: one of 64 sides makes an outline of 128 segments, three in one mesh make
	/// three outlines. Each is capped, so both halves come out closed.
	[Theory]
	[InlineData(64, 1)]
	[InlineData(4, 3)]
	public void CutCapsEveryOutlineHoweverLongOrMany(int sides, int prisms){
		Host.Reset();
		List<Vector3> corners = new List<Vector3>();
		Vector3 up = Vector3.up * 0.5f;
		for(int p = 0; p < prisms; p++){
			Vector3 center = new Vector3(3f * p, 0f, 0f);
			for(int s = 0; s < sides; s++){
				// At s = sides - 1, Rim(s + 1, sides) gives angle 2π, which closes the ring back
				// to Rim(0).
				Vector3 a = center + Rim(s, sides), b = center + Rim(s + 1, sides);
				corners.AddRange(new[] { a - up, b + up, b - up, a - up, a + up, b + up, center + up, b + up, a + up, center - up, a - up, b - up });
			}
		}
		// Every corner gets its own index, so no vertex is shared between triangles.
		int[] triangles = new int[corners.Count];
		for(int i = 0; i < triangles.Length; i++) triangles[i] = i;
		GameObject go = new GameObject("Prisms");
		go.AddComponent<MeshFilter>().mesh = new Mesh { vertices = corners.ToArray(), triangles = triangles };

		Mesh[] parts = Divide(go.AddComponent<Cut>());

		foreach(Mesh part in parts){
			List<Vector3> c = new List<Vector3>(part.vertices);
			Assert.True(Flux(c).magnitude < 1e-3f, "open: " + Flux(c));
			// Each half has half of the prisms' surface plus one cap per prism. A cap is a regular
			// polygon of area sides × sin(2π / sides) / 2. For 4 sides that is 4 × 1 / 2 = 2: a
			// square whose diagonals are 2.
			Assert.Equal(Area(corners) / 2f + prisms * sides * Mathf.Sin(2f * Mathf.PI / sides) / 2f, Area(c), 3);
		}
	}

	/// <summary>
	/// Returns point s of sides on the unit circle in the xz plane.
	/// </summary>
	static Vector3 Rim(int s, int sides){
		float angle = 2f * Mathf.PI * s / sides;
		return new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle));
	}

	/// Cut's two halves of the object's mesh, world-space plane y = 0 unless set otherwise.
	static Mesh[] Divide(Cut cut){
		// Divide, mesh1 and mesh2 are private and reached by reflection, so renaming any of them
		// makes this throw rather than fail an assertion.
		typeof(Cut).GetMethod("Divide", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(cut, null);
		return System.Array.ConvertAll(new[] { "mesh1", "mesh2" }, m => (Mesh)typeof(Cut).GetField(m, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(cut));
	}

	/// Clockwise triangles (as Example's camera sees them) covering the polygon, whatever its winding.
	[Theory]
	[InlineData(0f, 0f, 1f, 0f, 1f, 1f, 0f, 1f)]
	[InlineData(0f, 0f, 0f, 1f, 1f, 1f, 1f, 0f)]
	[InlineData(0f, 0f, 3f, 0f, 3f, 2f, 2f, 2f, 2f, 1f, 1f, 1f, 1f, 2f, 0f, 2f)]
	public void TriangulatorCoversThePolygon(params float[] xy){
		Vector2[] points = new Vector2[xy.Length / 2];
		float area = 0f;
		for(int i = 0; i < points.Length; i++) points[i] = new Vector2(xy[2 * i], xy[2 * i + 1]);
		// The shoelace sum of Cross about the origin is positive for counterclockwise corners. Row
		// one is a counterclockwise unit square (+1), row two the same square clockwise (-1), and
		// row three a 3 × 2 rectangle with a 1 × 1 notch (5).
		for(int i = 0; i < points.Length; i++) area += Cross(points[i], points[(i + 1) % points.Length], Vector2.zero) / 2f;
		int[] tri = new Triangulator(points).Triangulate();
		// A simple polygon of n corners needs n - 2 triangles of 3 indices each.
		Assert.Equal(3 * (points.Length - 2), tri.Length);
		float sum = 0f;
		for(int i = 0; i < tri.Length; i += 3){
			float a = Cross(points[tri[i]], points[tri[i + 1]], points[tri[i + 2]]) / 2f;
			// A negative Cross marks a clockwise triangle in x-y, so no triangle may be flipped,
			// and together the triangles must match the polygon's area.
			Assert.True(a < 0f);
			sum -= a;
		}
		Assert.Equal(Mathf.Abs(area), sum, 4);
	}

	/// <summary>
	/// Rows: 5e-6 in every coordinate is equal for both compares, and 2e-5 in x or y is equal for
	/// neither. 2e-5 in z breaks only CompareVector3, so CompareVector2 ignores z, and the
	/// threshold lies between 5e-6 and 2e-5.
	/// </summary>
	[Theory]
	[InlineData(0.000005f, -0.000005f, 0.000005f, true, true)]
	[InlineData(0.00002f, 0f, 0f, false, false)]
	[InlineData(0f, -0.00002f, 0f, false, false)]
	[InlineData(0f, 0f, 0.00002f, true, false)]
	public void SplitterHelperComparesWithinTheThreshold(float dx, float dy, float dz, bool equal2, bool equal3){
		Vector3 a = new Vector3(1f, 2f, 3f), b = a + new Vector3(dx, dy, dz);
		Assert.Equal(equal2, SplitterHelper.CompareVector2(a, b));
		Assert.Equal(equal3, SplitterHelper.CompareVector3(a, b));
	}

	/// The plane y = 2 (through (1,2,3), normal 4 up): the side of the first corner off the plane.
	[Theory]
	[InlineData(1.5f, -1f, -1f, 1.5f)]
	[InlineData(0f, -1f, 2f, -1f)]
	[InlineData(0f, 0f, 3f, 3f)]
	[InlineData(0f, 0f, 0f, 0f)]
	public void PlaneSideIsTheSignedDistanceOfTheFirstCornerOffThePlane(float d0, float d1, float d2, float side){
		// The normal has length 4, yet a corner 1.5 above gives 1.5 rather than 6, so the distance
		// is measured along a unit normal. When corners lie on the plane, the next one decides: -1
		// from the second corner, 3 from the third, and 0 when all lie on it.
		PlaneMath plane = new PlaneMath(new Vector3(1f, 2f, 3f), new Vector3(0f, 4f, 0f));
		Vector3[] corners = { new Vector3(5f, 2f + d0, -1f), new Vector3(-2f, 2f + d1, 7f), new Vector3(0f, 2f + d2, 0f) };
		Assert.Equal(side, SplitterHelper.GetPlaneSide(plane, corners), 4);
	}

	static void Press(KeyCode key){
		// The frame after the press lets the scene's Update see the key.
		Input.PressKey(key);
		TestScene.Frames(1);
	}

	static GameObject Named(string name){
		// The tests rely on this giving null once no object carries the name, as after a split or
		// a cut.
		return Host.SceneObjects().Find(go => go.name == name);
	}

	/// The world corners of the object's triangles, three by three.
	static List<Vector3> Corners(GameObject go){
		Mesh mesh = go.GetComponent<MeshFilter>().sharedMesh;
		Vector3[] v = mesh.vertices;
		// Each index becomes its vertex in world space, so the list holds three corners per
		// triangle in index order, and shared vertices repeat.
		return new List<int>(mesh.triangles).ConvertAll(i => go.transform.TransformPoint(v[i]));
	}

	static float Area(List<Vector3> c){
		float area = 0f;
		// Half the cross product's length is one triangle's area. The sum ignores winding, so
		// flipped triangles still add positively.
		for(int i = 0; i < c.Count; i += 3) area += Vector3.Cross(c[i + 1] - c[i], c[i + 2] - c[i]).magnitude / 2f;
		return area;
	}

	/// The sum of the triangles' area vectors: zero for a closed surface wound one way.
	static Vector3 Flux(List<Vector3> c){
		Vector3 sum = Vector3.zero;
		// On a closed, consistently wound half cube, opposite faces cancel. The same half without
		// its cap would be left with the cap's area, 1 for the unit cube, along the plane normal.
		for(int i = 0; i < c.Count; i += 3) sum += Vector3.Cross(c[i + 1] - c[i], c[i + 2] - c[i]);
		return sum;
	}

	static float Cross(Vector2 a, Vector2 b, Vector2 o){
		// Gives the z of (a - o) × (b - o), which is positive when o, a, b turn counterclockwise.
		// It serves both the shoelace sum and each triangle's signed area.
		return (a.x - o.x) * (b.y - o.y) - (a.y - o.y) * (b.x - o.x);
	}
}
