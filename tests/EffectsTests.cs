// Tests of scene "effects": flames, rays, guide tube, path enemies, and the extension methods.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Each fact rebuilds the effects scene with TestScene.Start and moves it on with TestScene.Frames.
/// Time advances a fixed 1/60 s a frame at timeScale 1, so frame counts read as times and 60 frames
/// make one second.
/// </summary>
public class EffectsTests {

	static Vector3[] Vertices(string name){
		return TestScene.Get<MeshFilter>(name).sharedMesh.vertices;
	}

	// The middle of a vertex pair: the flame's centre line.
	static Vector3 Middle(Vector3[] vs, int pair){
		// Pair j takes vertices 2j and 2j + 1, so pair 3 averages vertices 6 and 7.
		return (vs[2 * pair] + vs[2 * pair + 1]) * 0.5f;
	}

	[Fact]
	public void FireballFlameMovesOverTheSphereUntilDisabled(){
		TestScene.Start("effects");
		// One frame lets the flame build its mesh before the first reading.
		TestScene.Frames(1);
		Vector3[] before = Vertices("FireballFlame");
		TestScene.Frames(10);
		Vector3[] after = Vertices("FireballFlame");

		// 80 vertices make 40 pairs. Every centre stays on the unit sphere to three decimals, and
		// every one has moved during the ten frames.
		Assert.Equal(80, after.Length);
		int moved = 0;
		for(int i = 0; i < 40; i++){
			Assert.Equal(1f, Middle(after, i).magnitude, 3);
			if(Middle(after, i) != Middle(before, i)) moved++;
		}
		Assert.Equal(40, moved);
		// Going through Behaviour.enabled tells the host the script changed state, so from here on
		// the mesh must stay exactly as it was.
		TestScene.Get<FireMesh>("FireballFlame").enabled = false;
		TestScene.Frames(10);
		Assert.Equal(after, Vertices("FireballFlame"));
	}

	[Fact]
	public void EatFireFlameSpiralsOverTheParaboloidForItsTimeThenStops(){
		TestScene.Start("effects");
		// Readings come at frames 1, 31 and 71. The flame still moves at half a second, has
		// stopped by frame 71, and ten more frames confirm it.
		TestScene.Frames(1);
		Vector3[] before = Vertices("EatFireFlame");
		TestScene.Frames(30);
		Vector3[] during = Vertices("EatFireFlame");
		TestScene.Frames(40);
		Vector3[] stopped = Vertices("EatFireFlame");
		TestScene.Frames(10);

		Assert.NotEqual(before, during);
		for(int i = 0; i < 40; i++){
			Vector3 m = Middle(during, i);
			// Each centre lies on the paraboloid z = x² + y², so a centre at (0.5, 0.5) must have
			// z = 0.5.
			Assert.Equal(m.x * m.x + m.y * m.y, m.z, 3);
		}
		Assert.Equal(stopped, Vertices("EatFireFlame"));
	}

	[Fact]
	public void ThrownFlameKeepsItsRadiusThroughAThrowAndTakesANewOneAtTheNext(){
		TestScene.Start("effects");
		List<float> radii = new List<float>();
		// 240 frames are four seconds, watched one frame at a time. At 1.2 to 1.8 s a throw that
		// is 2.2 to 3.3 throws, so the first radius plus two or three new ones gives three or four
		// entries.
		for(int i = 0; i < 240; i++){
			TestScene.Frames(1);
			float r = Middle(Vertices("ThrownFlame"), 0).magnitude;
			Assert.InRange(r, 0.5f, 1f);
			// A radius is logged only when it differs from the last by more than 1e-4, so float
			// noise within one throw does not count as a change.
			if(radii.Count == 0 || Mathf.Abs(radii[radii.Count - 1] - r) > 1e-4f) radii.Add(r);
		}
		// A throw lasts (maxTime + 1.5 lengthCurve) / vel, 1.2 to 1.8 s.
		Assert.InRange(radii.Count, 3, 4);
	}

	[Fact]
	public void RaysAreLineStripsOnSpheresWithTimeAndColourAndTheMaterialGetsTheTime(){
		TestScene.Start("effects");
		TestScene.Frames(5);
		RaysOverSphere rays = TestScene.Get<RaysOverSphere>("Rays");
		Mesh mesh = TestScene.Get<MeshFilter>("Rays").sharedMesh;
		List<Vector3> uvs = new List<Vector3>();
		mesh.GetUVs(0, uvs);

		Assert.Equal(MeshTopology.Lines, mesh.GetTopology(0));
		// Lines with 2 × (vertexCount − 20) indices mean 20 separate strips, since a strip of k
		// vertices has k − 1 segments of two indices each.
		Assert.Equal(2 * (mesh.vertexCount - 20), mesh.GetIndices(0).Length);
		Assert.Equal(mesh.vertexCount, uvs.Count);
		// Rounding |v| × 10 puts every vertex on one of four spheres, of radius 0.3, 0.6, 0.9 or
		// 1.2.
		foreach(Vector3 v in mesh.vertices) Assert.Contains((float)System.Math.Round(v.magnitude * 10f), new float[] { 3f, 6f, 9f, 12f });
		foreach(Vector3 uv in uvs){
			// Each uv holds an ordered time pair in x and y, capped by timeRays, and a colour
			// index of 0, 1 or 2 in z.
			Assert.True(uv.x <= uv.y && uv.y <= rays.timeRays);
			Assert.Contains(uv.z, new float[] { 0f, 1f, 2f });
		}
		// After these frames the material's _ParamTime must carry the current Time.time in x and 4
		// in y.
		Assert.Equal(new Vector4(Time.time, 4f, 0f, 0f), TestScene.Get<MeshRenderer>("Rays").sharedMaterial.GetVector("_ParamTime"));
	}

	[Fact]
	public void GuideTubeMovesFasterUnderATouchAndEasesBack(){
		TestScene.Start("effects");
		GuideScript guide = TestScene.Get<GuideScript>("Guide");
		TestScene.Frames(2);
		// rest is the angle gained in one untouched frame. held is taken after 40 touched frames,
		// and easing ten frames after the touch ends.
		float rest = Step(guide);
		Vector3[] before = Vertices("GuideTube");
		// touchCount stays at 1 until it is set back, so this holds a finger down through all 40
		// frames.
		Input.touchCount = 1;
		TestScene.Frames(40);
		float held = Step(guide);
		Input.touchCount = 0;
		TestScene.Frames(10);
		float easing = Step(guide);

		// The tube keeps 99 vertices, and its cap 24 indices, which is eight triangles.
		Assert.Equal(99, Vertices("GuideTube").Length);
		Assert.Equal(24, TestScene.Get<MeshFilter>("GuideCap").sharedMesh.GetIndices(0).Length);
		Assert.NotEqual(before, Vertices("GuideTube"));
		// Under the touch the step is exactly five times the resting one, to four decimals. Ten
		// frames after release it still lies between 1.1 × rest and 0.9 × held, so the speed
		// returns gradually.
		Assert.Equal(5f * rest, held, 4);
		Assert.InRange(easing, rest * 1.1f, held * 0.9f);
	}

	// From angle 0 the rings behind the head have negative angles: they wrap round onto the arcs too.
	[Fact]
	public void GuideTubeKeepsEveryRingFromAStartAtAngleZero(){
		TestScene.Start("effects");
		// The angle is set before the first frame, so the tube is built from angle 0 and must hold
		// 99 vertices on each of 30 frames.
		TestScene.Get<GuideScript>("Guide").angle = 0f;
		for(int i = 0; i < 30; i++){
			TestScene.Frames(1);
			Assert.Equal(99, Vertices("GuideTube").Length);
		}
	}

	static float Step(GuideScript guide){
		float angle = guide.angle;
		TestScene.Frames(1);
		// The angle gained over exactly one frame.
		return guide.angle - angle;
	}

	[Fact]
	public void SpawnerSpawnsAPathEnemyEverySecondThatDiesAfterLifeTwo(){
		TestScene.Start("effects");
		List<PathEnemy> spawned = new List<PathEnemy>();
		List<int> frames = new List<int>();
		Material life = null;
		for(int frame = 1; frame <= 200; frame++){
			TestScene.Frames(1);
			// Each frame, every PathEnemy is found again and the frame where each one first
			// appears is logged.
			foreach(PathEnemy e in Object.FindObjectsOfType<PathEnemy>()){
				// Contains goes through Equals and so through the Object == overload. That matches
				// live objects by reference.
				if(spawned.Contains(e)) continue;
				spawned.Add(e);
				frames.Add(frame);
			}
			// The cast to object bypasses the == overload, under which a destroyed object reads as
			// null. So the first enemy's material is captured once and kept after that enemy dies.
			if((object)life == null && spawned.Count > 0) life = spawned[0].GetComponent<MeshRenderer>().material;
		}

		// One second's wait, then a frame's yield.
		Assert.Equal(new[] { frames[0], frames[0] + 62, frames[0] + 124 }, frames);
		// At a spacing of 62 frames, spawns near frames 62, 124 and 186 fit in 200 frames. A life
		// of 2 s is 120 frames, so the first enemy is gone by about frame 182, and the null check
		// below sees this through the overloaded ==.
		Assert.InRange(frames[0], 61, 62);
		Mesh mesh = spawned[2].GetComponent<MeshFilter>().sharedMesh;
		// Each enemy mesh has 20 vertices and 54 indices, which is 18 triangles.
		Assert.Equal(20, mesh.vertexCount);
		Assert.Equal(54, mesh.GetIndices(0).Length);
		Assert.True(spawned[0] == null);
		// The kept material shows a life of 2 plus at most four frames of 1/60 s.
		Assert.InRange(life.GetFloat("_life"), 2f, 2f + 4f / 60f);
	}

	[Fact]
	public void ResetTransformAndGetAllItemsWorkForACaller(){
		GameObject root = TestScene.Start("effects");
		TestScene.Frames(30);
		Transform cap = Commands.Find("GuideCap").transform;
		cap.localPosition = new Vector3(1f, 2f, 3f);
		cap.localRotation = Quaternion.Euler(0f, 0f, 45f);
		cap.localScale = new Vector3(2f, 2f, 2f);
		// ResetTransform is an extension on Transform. Afterwards the cap has zero local position,
		// identity rotation and unit scale, so its world position is its parent's.
		cap.ResetTransform();

		Assert.Equal(Vector3.zero, cap.localPosition);
		Assert.Equal(Quaternion.identity, cap.localRotation);
		Assert.Equal(Vector3.one, cap.localScale);
		Assert.Equal(cap.parent.position, cap.position);
		// Without a list, GetAllItems gives the MeshRenderer of FireballFlame, the child that
		// carries the FireMesh.
		Assert.Same(TestScene.Get<MeshRenderer>("FireballFlame"), root.GetAllItems<FireMesh, MeshRenderer>());
	}

	// Indices: two triangles a quad, each inside one strip of N / subdiv pairs. Uvs: v 0 and 1 across, u from 0 along a strip.
	[Fact]
	public void FlameStripsKeepTheirTrianglesAndUvsInsideEachStrip(){
		TestScene.Start("effects");
		Mesh mesh = TestScene.Get<MeshFilter>("FireballFlame").sharedMesh;
		int[] inds = mesh.GetIndices(0);
		Vector2[] uv = mesh.uv;

		int triangles = 0;
		for(int t = 0; t < inds.Length; t += 3){
			// A triangle whose first two indices match is degenerate and is skipped.
			if(inds[t] == inds[t + 1]) continue;
			triangles++;
			// Dividing a vertex index by 2 gives its pair, and dividing that by 10 gives its strip
			// of ten pairs, so vertex 47 is pair 23 in strip 2. All three corners must share one
			// strip.
			int strip = inds[t] / 2 / 10;
			Assert.All(new[] { inds[t + 1], inds[t + 2] }, i => Assert.Equal(strip, i / 2 / 10));
		}
		// 40 pairs in four strips of ten give nine quads a strip: 36 quads, or 72 triangles.
		Assert.Equal(2 * (40 - 4), triangles);
		for(int j = 0; j < 40; j++){
			Assert.Equal(new Vector2(uv[2 * j].x, 0f), uv[2 * j]);
			Assert.Equal(new Vector2(uv[2 * j].x, 1f), uv[2 * j + 1]);
			// u restarts at 0 on every tenth pair and otherwise grows by uv[2].x, the u of the
			// second pair.
			if(j % 10 == 0) Assert.Equal(0f, uv[2 * j].x);
			else Assert.Equal(uv[2 * j - 2].x + uv[2].x, uv[2 * j].x, 5);
		}
	}

	// Angles in [-1, 0) take the first arc, in [0, 1) the second; past them no ring is made.
	[Theory]
	[InlineData(-1f, 0f, 0f, -1f)]
	[InlineData(-0.75f, 1.5f, -1.5f, -0.7071f)]
	[InlineData(0f, 0f, 0f, 1f)]
	[InlineData(0.25f, -1.5f, -1.5f, 0.7071f)]
	[InlineData(1f, 9f, 9f, 9f)]
	public void GuideRingSitsOnTheArcItsAngleChooses(float angle, float x, float y, float z){
		TestScene.Start("effects");
		TestScene.Frames(1);
		GuideScript guide = TestScene.Get<GuideScript>("Guide");
		// vs is cleared and the guide is moved to (9, 9, 9), so any new ring or position can only
		// come from this one Curve call.
		guide.vs.Clear();
		guide.transform.position = new Vector3(9f, 9f, 9f);
		// SendMessage calls Curve through Host.Call on each MonoBehaviour of the guide's object,
		// passing the angle.
		guide.gameObject.SendMessage("Curve", angle);

		Vector3 center = new Vector3(x, y, z);
		Assert.True((center - guide.transform.position).magnitude < 1e-3f, guide.transform.position.ToString());
		// x = 9 marks the out-of-range angle 1. There the guide stays at (9, 9, 9) and vs stays
		// empty; otherwise nine ring vertices lie 0.2 from the centre.
		Assert.Equal(x == 9f ? 0 : 9, guide.vs.Count);
		foreach(Vector3 v in guide.vs) Assert.Equal(0.2f, (center - v).magnitude, 3);
	}

	// With a list: TOut of every direct child having TFind, and null back. Without: null when no child has it.
	[Fact]
	public void GetAllItemsCollectsFromDirectChildrenOnlyOrFindsNone(){
		GameObject root = TestScene.Start("effects");
		List<Transform> found = new List<Transform>();

		// With a list, the method returns null and fills the list in child order with the
		// Transform of each child that has a MeshRenderer.
		Assert.Null(root.GetAllItems<MeshRenderer, Transform>(found));
		Assert.Equal(new[] { "FireballFlame", "EatFireFlame", "ThrownFlame", "Rays", "GuideTube" }, found.ConvertAll(t => t.name));
		Assert.Null(root.GetAllItems<PathEnemy, Transform>());
	}
}
