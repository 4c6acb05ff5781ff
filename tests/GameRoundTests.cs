using Test;
using UnityEngine;
using Xunit;

public class GameRoundTests {

	[Fact]
	public void ActivatedSceneStartsARoundAndTheTubeAdvances(){
		TestScene.Start("game");
		TubeBuilder tube = TestScene.Get<TubeBuilder>("Dragon");
		Vector3[] before = tube.GetMesh().vertices;

		TestScene.Frames(60);

		Vector3[] after = tube.GetMesh().vertices;
		Assert.True(GameManager.Instance.Playing);
		Assert.Equal((tube.pointsInCircle + 1) * (tube.pointsInLength + 1), after.Length);
		int moved = 0;
		for(int i = 0; i < after.Length; i++){
			if(after[i] != before[i]) moved++;
		}
		Assert.True(moved > after.Length / 2, moved + " vertices moved");
	}
}
