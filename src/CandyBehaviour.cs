/*
 * Animates a candy object and scores it once its countdown runs out. StartCandy records the
 * current local scale and starts three coroutines together: a grow-in that hands off to an endless
 * scaling loop, an endless off/on cycle that drives the material and the switchState flag, and a
 * countdown paced by the game manager's velCurve. When the countdown ends, the value of
 * switchState at that moment decides whether the score changes by +1 or -1. The object is then
 * destroyed, which also stops the other coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Test;

public class CandyBehaviour : MonoBehaviour {

	public AnimationCurve animSwitch;

	public float offTime;
	public float transitionTime;
	public float onTime;

	public AnimationCurve animInitialScale;
	public float initialScaleTime;

	public AnimationCurve animScale;
	public float scaleTime;

	public GameManager gameManager;

	public Vector3 initialScale;

	public bool switchState;

	public void StartCandy(float finalT)
	{
		switchState = false;

		// This must be captured before the coroutines start, because both scale coroutines
		// multiply this stored value every frame instead of the current localScale.
		initialScale = transform.localScale;

		StartCoroutine (InitialScale ());
		StartCoroutine (SwitchOnOff ());
		StartCoroutine (CheckCandyEat(finalT));
	}

	IEnumerator InitialScale()
	{
		float time = 0f;
		Vector3 s = 0f * initialScale;

		while (time < initialScaleTime)
		{
			s = initialScale;
			// Progress is normalised time. For example, with initialScaleTime 0.5 at time 0.25,
			// the curve is sampled at 0.5.
			s *= (animInitialScale.Evaluate (time / initialScaleTime));
			transform.localScale = s;
			time += Time.deltaTime;
			yield return null;
		}
		// The loop exits before sampling the curve at exactly 1, so the scale is set to the exact
		// target here.
		transform.localScale = initialScale;

		StartCoroutine (Scaling ());
	}

	IEnumerator Scaling()
	{
		float time = 0f;
		Vector3 s = initialScale;

		while(true)
		{
			s = initialScale;
			// Time is never reset, so after scaleTime the curve is sampled beyond 1 and its wrap
			// mode decides the scale from then on.
			s *= (1f-animScale.Evaluate (time / scaleTime));
			transform.localScale = s;
			time += Time.deltaTime;
			yield return null;
		}
	}

	IEnumerator SwitchOnOff()
	{
		float time = 0f;

		while(true)
		{
			// switchState is false through the off phase and both transitions, and true only
			// during onTime.
			switchState = false;

			time = 0f;
			while(time < offTime)
			{
				time += Time.deltaTime;
				yield return null;
			}

			time = 0f;
			while(time < transitionTime)
			{
				UpdateMaterial(time / transitionTime);

				time += Time.deltaTime;
				yield return null;
			}
			UpdateMaterial (1f);

			time = 0f;
			switchState = true;
			while(time < onTime)
			{
				time += Time.deltaTime;
				yield return null;
			}

			time = 0f;
			while(time < transitionTime)
			{
				UpdateMaterial(1f - time / transitionTime);

				time += Time.deltaTime;
				yield return null;
			}
			UpdateMaterial (0f);
			yield return null;
		}
	}

	IEnumerator CheckCandyEat(float finalT)
	{
		
		float time = 0;
		while (time < finalT) 
		{			
			// The countdown advances at game speed. With velCurve 2, finalT is reached twice as
			// fast, and with velCurve 0 it stops advancing.
			time +=gameManager.velCurve* Time.deltaTime;
			yield return null;
		}

		if (switchState) {
			gameManager.AddScore (1);
		} else {
			gameManager.AddScore (-1);
		}
		Destroy (gameObject);
	}

	public void UpdateMaterial(float t)
	{
		// Both shader parameters receive the same curve value.
		GetComponent<MeshRenderer> ().material.SetFloat ("_ParameterT", animSwitch.Evaluate(t));
		GetComponent<MeshRenderer> ().material.SetFloat ("_LerpParamColor", animSwitch.Evaluate(t));
	}
}
