/*
 * Plays the game scene frame by frame through TestScene and checks GameManager.Instance,
 * GameDataSingleton.GetInstance and UI objects found by name. PlayToGameOver is shared by three
 * facts: it runs until ScoreView is active and returns the last score shown during play, which the
 * facts compare with the stored totals. Touches go through Input.touchCount, which holds until set
 * back, or through Input.Tap, which lasts one frame.
 */
using System;
using Test;
using UnityEngine;
using Xunit;

/// A round of the game scene as the program plays it: start, tutorial, slow motion, game over, a second round.
public class GameRoundTests {

	static UILabel Score { get { return TestScene.Get<UILabel>("ScoreLabel"); } }

	/// Plays to game over with no touch; the gift of the day is already given, so the score screen opens.
	static int PlayToGameOver(){
		PlayerPrefs.SetString("LastFreeGiftDay", DateTime.Today.ToString("yyyy-MM-dd"));
		int score = 0;
		Assert.True(TestScene.RunUntil(() => {
			// The label is read only while a round is playing, because after game over it is reset
			// to "0".
			if(GameManager.Instance.Playing) score = int.Parse(Score.text);
			return TestScene.Active("ScoreView");
		}, 6000));
		return score;
	}

	[Fact]
	public void ActivatedSceneStartsARoundAndTheTubeAdvances(){
		TestScene.Start("game");
		TubeBuilder tube = TestScene.Get<TubeBuilder>("Dragon");
		Vector3[] before = tube.GetMesh().vertices;

		TestScene.Frames(60);

		Vector3[] after = tube.GetMesh().vertices;
		Assert.True(GameManager.Instance.Playing);
		// The tube is a grid of (pointsInCircle + 1) × (pointsInLength + 1) vertices, so 8 and 20
		// would give 9 × 21 = 189.
		Assert.Equal((tube.pointsInCircle + 1) * (tube.pointsInLength + 1), after.Length);
		int moved = 0;
		for(int i = 0; i < after.Length; i++){
			if(after[i] != before[i]) moved++;
		}
		// More than half the vertices must have moved in the 60 frames, which is one second.
		Assert.True(moved > after.Length / 2, moved + " vertices moved");
	}

	[Fact]
	public void NormalRoundEndsWhenAnEnemyIsMetAndCarriesTheScoreOver(){
		TestScene.Start("game");

		int score = PlayToGameOver();

		GameDataSingleton data = GameDataSingleton.GetInstance;
		Assert.True(GameManager.Instance.hasHit);
		Assert.False(GameManager.Instance.Playing);
		Assert.True(score > 0);
		// After one round the score equals the last score, the last game's currency and the whole
		// currency total, with one game played.
		Assert.Equal(score, data.LastScore);
		Assert.Equal(score, data.LastGameCurrency);
		Assert.Equal(score, data.TotalCurrency);
		Assert.Equal(1, data.TotalGamesPlayed);
		Assert.Equal("0", Score.text);
		Assert.Equal(0, TestScene.Count("Fireball(Clone)") + TestScene.Count("ChangeCircle(Clone)"));
		Assert.False(TestScene.Get<MeshRenderer>("Dragon").enabled);
		Assert.Equal(score.ToString(), TestScene.Get<UILabel>("LastScoreLabel").text);
	}

	[Fact]
	public void TutorialRunsItsStepsThenNormalPlayBegins(){
		TestScene.Start("game", 1);
		Assert.True(GameManager.Instance.Tutorial);

		Assert.True(TestScene.RunUntil(() => TestScene.Active("TutorialText2"), 1200));
		Assert.Equal(1, TestScene.Count("Fireball(Clone)"));
		Assert.Equal(0, TestScene.Count("Enemy(Clone)"));
		TestScene.Frames(60);
		// A touch lasting exactly one frame: it is set, one frame runs, and it is cleared.
		Input.touchCount = 1;
		TestScene.Frames(1);
		Input.touchCount = 0;

		Assert.True(TestScene.RunUntil(() => TestScene.Active("TutorialText3"), 1200));
		Assert.Equal(0, TestScene.Count("Fireball(Clone)"));
		Assert.Equal(1, TestScene.Count("Enemy(Clone)"));
		Assert.Equal(1, GameDataSingleton.GetInstance.Tutorial);
		TestScene.Frames(150);
		Input.touchCount = 1;
		TestScene.Frames(1);
		Input.touchCount = 0;
		TestScene.Frames(1);

		Assert.False(GameManager.Instance.Tutorial);
		Assert.Equal(0, GameDataSingleton.GetInstance.Tutorial);
		Assert.True(TestScene.RunUntil(() => TestScene.Count("Fireball(Clone)") > 0, 600));
	}

	[Fact]
	public void ASecondRoundFromTheScoreScreenStartsAfresh(){
		TestScene.Start("game");
		PlayToGameOver();
		Mesh firstTube = TestScene.Get<TubeBuilder>("Dragon").GetMesh();

		// Tap presses mouse button 0 for one frame only, which is enough to leave the score
		// screen.
		Input.Tap(10f, 10f);
		TestScene.Frames(30);

		Assert.True(TestScene.Active("GameplayView"));
		Assert.True(GameManager.Instance.Playing);
		Assert.False(GameManager.Instance.hasHit);
		Assert.Equal("0", Score.text);
		// The fresh round must own a new tube mesh object, not the old one reset.
		Assert.NotSame(firstTube, TestScene.Get<TubeBuilder>("Dragon").GetMesh());
		Assert.True(TestScene.Get<MeshRenderer>("Dragon").enabled);
		PlayToGameOver();
		Assert.Equal(2, GameDataSingleton.GetInstance.TotalGamesPlayed);
	}

	[Fact]
	public void HoldingATouchSlowsTheDragonAndShortensTheWaitBetweenEnemies(){
		TestScene.Start("game");
		GameManager gameManager = GameManager.Instance;
		TestScene.Frames(90);
		float fullSpeed = gameManager.velCurve;
		// The full speed and the private _ratioTimeSpawnEnemy are read after 90 frames of normal
		// play.
		float wait = TestScene.Field<float>(gameManager, "_ratioTimeSpawnEnemy");

		Input.touchCount = 1;
		TestScene.Frames(10);
		// Each slow-motion sound shows up as one object named after its clip.
		Assert.Equal(1, TestScene.Count("Audio: SlowMoIn"));
		Assert.True(gameManager.velCurve < 0.2f * fullSpeed);
		TestScene.Frames(50);
		float shortened = TestScene.Field<float>(gameManager, "_ratioTimeSpawnEnemy");
		Assert.True(shortened < wait);

		Input.touchCount = 0;
		TestScene.Frames(10);
		Assert.Equal(1, TestScene.Count("Audio: SlowMoOut"));
		TestScene.Frames(50);
		Assert.True(gameManager.velCurve >= fullSpeed);
		Assert.True(TestScene.Field<float>(gameManager, "_ratioTimeSpawnEnemy") > shortened);
	}
}
