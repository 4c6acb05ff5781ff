// Stand-in for the NGUI plug-in (UILabel, UIButton, UI2DSprite, UITweener, TweenPosition, TweenScale):
// MonoBehaviours that record their state; nothing is drawn or tweened.
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text;
}

public class UI2DSprite : MonoBehaviour { }

/// The click handlers the scene wires to the button run when it is pressed while active and enabled.
public class UIButton : MonoBehaviour {
	public Color defaultColor = Color.white;
	public Color hover = Color.white;
	public System.Action onClick;

	/// Host-facing: a press on the button; false when it ignores the press.
	public bool Press(){
		if(!enabled || !gameObject.activeInHierarchy || onClick == null) return false;
		onClick();
		return true;
	}
}

public class UITweener : MonoBehaviour {
	public float delay;
	/// 1 after PlayForward, -1 after PlayReverse, 0 at the beginning.
	public int direction;

	public void PlayForward(){ direction = 1; enabled = true; }
	public void PlayReverse(){ direction = -1; enabled = true; }
	public void ResetToBeginning(){ direction = 0; }
}

public class TweenPosition : UITweener { }

public class TweenScale : UITweener { }
