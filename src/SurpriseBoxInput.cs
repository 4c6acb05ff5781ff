/*
 * Runs a two-tap gift-box sequence: the first Space or click starts the animator and swaps the tap
 * label for the congratulation labels. Once AnimHasFinished has run, a second tap calls
 * DisableView, which restores labels and flags, hides the coins object and switches to the score
 * view through the static ButtonsController, so a ButtonsController must already have run Awake.
 */
using UnityEngine;

public class SurpriseBoxInput : MonoBehaviour {

	public Animator giftBoxanimator;
	public UILabel continueLabel;
	public UILabel tapLabel;
	public UILabel congratzLabel_00;
	public UILabel congratzLabel_01;
	public GameObject coinsLabel;

	bool isTapped;
	bool isAnimFinished;

	void Awake(){
		isTapped = false;
		isAnimFinished = false;

		continueLabel.enabled = false;
		tapLabel.enabled = true;
	}

	void Update(){		
		if(!isTapped){ // if not initiated anim...
			if(Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0)){ // ...and input received...
				isTapped = true;
				tapLabel.enabled = false;
				congratzLabel_00.enabled = true;
				congratzLabel_01.enabled = true;
				giftBoxanimator.SetTrigger("ActiveAnim"); // ...initiate anim
			}
		}else{ // if anim has been initiated and...
			if(isAnimFinished){ // ...the anim finished
				if(Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0)){ // if input received...
					DisableView(); // ...disable view and reset animator
				}
			}
		}
	}

	/// <summary>
	/// Until this runs, input after the first tap is ignored.
	/// </summary>
	public void AnimHasFinished(){
		continueLabel.enabled = true;
		isAnimFinished = true;
	}	

	public void DisableView(){
		giftBoxanimator.SetTrigger("DisableAnim");
		congratzLabel_00.enabled = false;
		congratzLabel_01.enabled = false;
		// Awake runs only once, so the flags are reset here for the next showing to begin at the
		// first-tap stage.
		isTapped = false;
		isAnimFinished = false;
		continueLabel.enabled = false;
		tapLabel.enabled = true;

		coinsLabel.SetActive (false);

		ButtonsController.SActiveView(ViewManager.ViewNames.score);
	}
}
