using UnityEngine;

public class SurpriseBoxEvent : MonoBehaviour {

	public SurpriseBoxInput input;

	public SurpriseBoxView view;

	[Header("Audio clips")]
	public AudioClip openBoxAClip;
	public AudioClip labelsAClip;

	public void OnBoxOpen() {

	}

	public void LaunchSnowConfetti() {
	}

	/* Finishes the event and restores the menu */
	public void FinishEvent() {
		input.AnimHasFinished();
	}

	/* We add the coins in the box to the total count */
	public void AddCoins() {
		view.AddCoins();
	}

	public void OnInitAnim() {

	}

	public void PlayOpenBoxClip() {
		GameDataSingleton.GetInstance.audioManager.Play(openBoxAClip, Vector2.zero, false);
	}

	public void PlayLabelsClip() {
		GameDataSingleton.GetInstance.audioManager.Play(labelsAClip, Vector2.zero, false);
	}
}
