/*
 * Checks single mechanics of the game scene by driving its objects directly rather than playing
 * rounds. Most facts use StartStopped, which runs one frame and then stops every coroutine on
 * GameManager, so that nothing it runs by coroutine interferes. The test then calls UpdateVertex,
 * UpdateTube, GenerateOneEnemy or StartCandy itself and sets velCurve by hand. Private members are
 * reached through reflection or TestScene.Field.
 */
using System.Reflection;
using Test;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

/// The rules a round rests on, and the world around it in the game scene.
public class GameRulesTests {

	static GameManager StartStopped(){
		TestScene.Start("game");
		TestScene.Frames(1);
		GameManager gameManager = GameManager.Instance;
		gameManager.StopAllCoroutines();
		return gameManager;
	}

	[Fact]
	public void AVertexChangesArcOnlyPastItsTimeAndTheVerticesBehindKeepThePreviousArc(){
		GameManager gameManager = StartStopped();
		SphereParameter[] arcs = gameManager.sphereParameters;
		CurveVertex vertex = new CurveVertex(0, gameManager.offsetTime, arcs[0].radius, gameManager.initialCenter, gameManager);
		// A step of exactly arcs[0].time keeps the vertex on arc 0. Only the next 0.01 carries it
		// past the change.
		vertex.UpdateVertex(1f, arcs[0].time);
		Assert.Equal(0, vertex.changeIndex);
		vertex.UpdateVertex(1f, 0.01f);
		Assert.Equal(1, vertex.changeIndex);
		// The change flips orientation to −1, restarts sinceLastChangeTime, and spawns one
		// ChangeCircle marker.
		Assert.Equal(-1f, vertex.orientation);
		Assert.Equal(0f, vertex.sinceLastChangeTime);
		Assert.Equal(1, TestScene.Count("ChangeCircle(Clone)"));
		Vector3 changePoint = gameManager.initialCenter + MathHelper.Curve(gameManager.offsetTime + arcs[0].time, arcs[0].radius);
		// The new centre lies arcs[1].radius from the change point, so the two arcs meet there.
		Assert.Equal(arcs[1].radius, (changePoint - vertex.center).magnitude, 3);

		CurveManager curve = TestScene.Get<CurveManager>("Dragon");
		TestScene.Get<TubeBuilder>("Dragon").StartManager();
		// velCurve is chosen so that velCurve × Time.deltaTime is arcs[0].time + 0.1. With
		// arcs[0].time = 0.5 that is 36, which moves the head 0.6 in one UpdateTube.
		gameManager.velCurve = (arcs[0].time + 0.1f) / Time.deltaTime;
		TestScene.Get<TubeBuilder>("Dragon").UpdateTube();
		Assert.Equal(1, curve.vertices[0].changeIndex);
		float step = curve.lengthCurve / 20;
		for(int i = 1; i * step < arcs[0].time; i++){
			CurveVertex behind = curve.vertices[i];
			Assert.Equal(0, behind.changeIndex);
			Assert.Equal(1f, behind.orientation);
			Assert.Equal(arcs[0].radius, behind.radius);
			Assert.True((behind.center - gameManager.initialCenter).magnitude < 1e-3f);
			// Trailing vertices are spaced lengthCurve / 20 in time. With a step of 0.1, vertex 2
			// must sit at offsetTime + arcs[0].time − 0.2, still on arc 0.
			Assert.Equal(gameManager.offsetTime + arcs[0].time - i * step, behind.localTime, 3);
		}
	}

	[Fact]
	public void ThePositionInTheCurveIsWhereTheHeadArrivesThatTimeAhead(){
		GameManager gameManager = StartStopped();
		CurveManager curve = TestScene.Get<CurveManager>("Dragon");
		TestScene.Get<TubeBuilder>("Dragon").StartManager();
		object[] args = { 1.5f, null, null, null };
		// GetPositionInCurve is private, so it is invoked by reflection. The out values come back
		// in args, and args[1] holds the position 1.5 ahead.
		typeof(GameManager).GetMethod("GetPositionInCurve", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(gameManager, args);
		Vector3 ahead = (Vector3)args[1];
		CurveVertex head = curve.vertices[0];
		Vector3 start = head.center + MathHelper.Curve(head.localTime, head.radius);

		// The head advances 1.5 in 360 small steps, so arc changes on the way are followed finely.
		for(int i = 0; i < 360; i++) head.UpdateVertex(1f, 1.5f / 360);

		Vector3 reached = head.center + MathHelper.Curve(head.localTime, head.radius);
		Assert.Equal(8f, ahead.z);
		Assert.True(((Vector2)ahead - (Vector2)start).magnitude > 1f);
		// The predicted point lies at z = 8 and, in the plane, within 0.2 of where the head
		// arrives, while the start is over 1 away.
		Assert.True(((Vector2)ahead - (Vector2)reached).magnitude < 0.2f);
	}

	[Theory]
	[InlineData(10, 0)]
	[InlineData(60, 1)]
	public void AFireballScoresOnlyWhileLit(int framesBeforeContact, int score){
		GameManager gameManager = StartStopped();
		Fireball fireball = Object.Instantiate(gameManager.fireBall, Vector3.zero, Quaternion.identity).GetComponent<Fireball>();
		fireball.gameManager = gameManager;
		fireball.StartFireBall(1f, 0f);
		// After 10 frames the fireball is not yet lit and scores 0; after 60 frames it scores 1.
		// Either way the contact destroys it.
		TestScene.Frames(framesBeforeContact);

		fireball.transform.position = gameManager.headDragonObject.transform.position;
		TestScene.Frames(1);

		Assert.Equal(score.ToString(), gameManager.score.text);
		Assert.True(fireball == null);
	}

	[Fact]
	public void AnEnemyCrossesTheCurveFromTheCentreOfItsArc(){
		GameManager gameManager = StartStopped();
		gameManager.GenerateOneEnemy();
		Vector3 centre = TestScene.Get<Transform>("EnemyBody").position;
		Vector3 railStart = TestScene.Get<MeshFilter>("EnemyRails").mesh.vertices[0];
		float radius = ((Vector2)railStart - (Vector2)centre).magnitude;
		Assert.Equal(-20f, centre.z);
		// Dropping z, the rail's first vertex lies one of the arcs' radii from the enemy's centre,
		// which sits at z = −20.
		Assert.Contains(gameManager.sphereParameters, arc => Mathf.Abs(arc.radius - radius) < 1e-3f);

		TestScene.Frames(120);

		// After two seconds the body keeps that same planar distance from the centre, so it moves
		// on the circle.
		Assert.Equal(radius, ((Vector2)TestScene.Get<Transform>("EnemyBody").position - (Vector2)centre).magnitude, 2);
	}

	[Fact]
	public void TheChrysalisIsBuiltOutOfTheTubeAlongItsNormals(){
		TestScene.Start("game");
		TestScene.Frames(30);
		ChrysalisPlayer chrysalis = TestScene.Get<ChrysalisPlayer>("Chrysalis");
		Mesh tube = TestScene.Get<TubeBuilder>("Dragon").GetMesh();

		chrysalis.ChrysalisedPlayer();

		Vector3[] vs = chrysalis.GetComponent<MeshFilter>().mesh.vertices;
		Assert.Equal(9 * chrysalis.dimJ * 6, vs.Length);
		// The sources are vertex 0 and the first vertex of ring 2, since each ring holds
		// pointsInCircle + 1 vertices.
		int[] sources = { 0, 2 * (chrysalis.tubeBuilder.pointsInCircle + 1) };
		for(int j = 0; j < 2; j++){
			Vector3 offset = vs[j] - tube.vertices[sources[j]];
			Assert.InRange(offset.magnitude, 0.24f, 1.13f);
			// Each chrysalis vertex is pushed 0.24 to 1.13 from its tube vertex, along that
			// vertex's normal, as the near-zero cross product shows.
			Assert.True(Vector3.Cross(offset.normalized, tube.normals[sources[j]]).magnitude < 1e-3f);
		}
	}

	[Fact]
	public void BackgroundParticlesMoveAndReactToCoinsAndFails(){
		TestScene.Start("game");
		TestScene.Frames(120);
		ParticleSystem success = TestScene.Get<ParticleSystem>("SuccessParticles");
		ParticleSystem.Particle[] before = new ParticleSystem.Particle[30];
		success.GetParticles(before);
		ParticleSystem.Particle[] after = new ParticleSystem.Particle[30];

		GameManager.Instance.GetCoin();
		TestScene.Frames(1);
		success.GetParticles(after);
		Assert.Equal("1", GameManager.Instance.score.text);
		Assert.True(after[0].position != before[0].position);

		GameManager.Instance.FailCoin();
		TestScene.Get<ParticleSystem>("FailParticles").GetParticles(after);
		// A failed coin leaves at least one fail particle of size 3.
		Assert.Contains(after, p => p.size == 3f);
	}

	[Fact]
	public void FocusRisesWhileTheDragonIsSlowAndFadesWhenItIsFast(){
		GameManager gameManager = StartStopped();
		Material focus = TestScene.Get<FocusEffect>("Main Camera").mat;

		gameManager.velCurve = 0.1f;
		TestScene.Frames(30);
		Assert.True(focus.GetFloat("_Intensity") > 0.5f);
		// The screen here is 720 × 1280, so the ratio is 0.5625.
		Assert.Equal(1f * Screen.width / Screen.height, focus.GetFloat("_ScreenRatio"));
		gameManager.velCurve = 2f;
		TestScene.Frames(20);
		Assert.Equal(0f, focus.GetFloat("_Intensity"));
	}

	[Fact]
	public void TheTubesShadowIsOnTheCameraAndTheLevelLineStartsWhereTheLevelDoes(){
		TestScene.Start("game");
		TestScene.Frames(2);
		GameManager gameManager = GameManager.Instance;

		CommandBuffer[] buffers = TestScene.Get<Camera>("Main Camera").GetCommandBuffers(CameraEvent.BeforeForwardOpaque);
		Assert.Single(buffers);
		// A single buffer before opaque rendering draws the Dragon's renderer.
		Assert.Contains("DrawRenderer Dragon", buffers[0].commands);

		Vector3 lineStart = TestScene.Get<LevelEditor>("LevelEditor").mesh.vertices[0];
		Vector3 levelStart = gameManager.initialCenter + MathHelper.Curve(gameManager.offsetTime, gameManager.sphereParameters[0].radius);
		// The level line's first vertex is where arc 0 starts: initialCenter plus
		// Curve(offsetTime, arcs[0].radius).
		Assert.True((lineStart - levelStart).magnitude < 1e-4f);
	}

	// Another effect's buffer stays; the shadow texture is released only once the camera has rendered all.
	[Fact]
	public void TheShadowBufferReplacesOnlyItselfAndItsTextureLastsTheFrame(){
		TestScene.Start("game");
		Camera cam = TestScene.Get<Camera>("Main Camera");
		CommandBuffer other = new CommandBuffer();
		cam.AddCommandBuffer(CameraEvent.BeforeForwardOpaque, other);
		TestScene.Frames(3);

		CommandBuffer[] buffers = cam.GetCommandBuffers(CameraEvent.BeforeForwardOpaque);
		Assert.Contains(other, buffers);
		CommandBuffer shadow = Assert.Single(buffers, b => b.name == "Shadow Render");
		Assert.DoesNotContain("ReleaseTemporaryRT", shadow.commands);
		// The release sits in the one AfterEverything buffer, not in the shadow buffer.
		Assert.Contains("ReleaseTemporaryRT", Assert.Single(cam.GetCommandBuffers(CameraEvent.AfterEverything)).commands);
	}

	[Fact]
	public void TheCameraShakesWhenAskedAndReturns(){
		TestScene.Start("game");
		Transform cam = TestScene.Get<Transform>("Main Camera");
		Vector3 home = cam.position;

		// Posting onplayshake through the default NotificationCenter starts the shake. Forty
		// frames later the camera must be exactly home.
		NotificationCenter.defaultCenter.postNotification(new Notification(NotificationTypes.onplayshake));
		TestScene.Frames(10);
		Assert.True((cam.position - home).magnitude > 0.1f);
		TestScene.Frames(30);
		Assert.Equal(home, cam.position);
	}

	[Theory]
	[InlineData(0.2f, "-1")]
	[InlineData(1f, "1")]
	public void ACandyAddsOrTakesOneByItsSwitchWhenItsTimeIsUp(float finalT, string score){
		GameManager gameManager = StartStopped();
		gameManager.velCurve = 1f;
		CandyBehaviour candy = TestScene.Get<CandyBehaviour>("Candy");

		candy.StartCandy(finalT);
		TestScene.Frames(10);
		Assert.True(candy.transform.localScale.x < 1f);
		// Going by the on/off cycle below, frame 22 (0.2 s) falls in the first 30 off frames and
		// takes a point, while frame 70 (1 s) falls in the on span from 45 to 75 and adds one.
		TestScene.Frames((int)(finalT * 60));

		Assert.Equal(score, gameManager.score.text);
		Assert.True(candy == null);
	}

	// Off for 30 frames, on over 15, on for 30, off over 15: the switch fades both ways.
	[Fact]
	public void ACandyFadesOnAndOffWithoutAJump(){
		StartStopped();
		CandyBehaviour candy = TestScene.Get<CandyBehaviour>("Candy");
		Material mat = candy.GetComponent<MeshRenderer>().material;
		candy.StartCandy(10f);
		float last = 0f, highest = 0f;
		// 120 frames are one full cycle of 30 + 15 + 30 + 15, so the switch ends at 0. A 15-frame
		// fade moves about 0.067 a frame, under the 0.1 limit.
		for(int i = 0; i < 120; i++){
			TestScene.Frames(1);
			float t = mat.GetFloat("_ParameterT");
			Assert.True(Mathf.Abs(t - last) < 0.1f, "frame " + i + ": " + last + " to " + t);
			highest = Mathf.Max(highest, t);
			last = t;
		}
		Assert.Equal(1f, highest);
		Assert.Equal(0f, last);
	}
}
