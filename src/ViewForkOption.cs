/*
 * Base for fork conditions: subclasses implement EvaluateFork, and NextView is the view used when
 * it returns true.
 */
using UnityEngine;

public abstract class ViewForkOption : MonoBehaviour {

	public ViewManager.ViewNames NextView;

	public abstract bool EvaluateFork ();

}
