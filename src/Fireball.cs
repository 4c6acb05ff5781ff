/*
 * Drives a FireMesh and a ball transform through a repeating cycle: an initial delay, a grow
 * transition, an active period, a shrink transition and an inactive period, then repeats with no
 * delay. StartFireBall begins the cycle and subscribes destroyMe to
 * GameManager.CleanBackgroundDelegate. Any trigger contact reports GetCoin while the ball is
 * active and FailCoin otherwise, then destroys the object and unsubscribes.
 */
using UnityEngine;
using System.Collections;
using Test;

public class Fireball : MonoBehaviour {

    public FireMesh fireMesh;

    public float maxWidth;
    public float activeTime;
    public float transitionTime;
    public float deactiveTime;
    public float maxVel;

    public Transform ballTransform;

    public AnimationCurve animWidth;
    public AnimationCurve animVel;
    
    public AnimationCurve animSizeBall;

    public ParticleSystem particles;

    public GameManager gameManager;

    private bool switchState = false;

	/// <summary>
	/// Must be called to start anything; plays the particles and starts the cycle after delay
	/// seconds.
	/// </summary>
	public void StartFireBall(float finalT, float delay)
    {
        GameManager.CleanBackgroundDelegate += destroyMe;
        particles.Play();
        StartCoroutine(AnimationCoroutine(delay));
    }

    IEnumerator AnimationCoroutine(float delay)
    {
        // switchState is true only between the end of the grow transition and the start of the
        // shrink, the window in which a pickup counts.
        switchState = false;

        float time = 0f;

        while(time < delay)
        {
            time += Time.deltaTime;
            yield return null;
        }

        time = 0f;
        while (time < transitionTime)
        {
            // Grow: width and speed follow their curves over the normalized transition time; with
            // transitionTime 1 at 0.5 s the width is maxWidth × animWidth(0.5).
            fireMesh.width = maxWidth * animWidth.Evaluate(time / transitionTime);
            fireMesh.maxVel = maxVel * animVel.Evaluate(time / transitionTime);

            ballTransform.localScale = animSizeBall.Evaluate(time / transitionTime) * Vector3.one;
            time += Time.deltaTime;
            yield return null;
        }

        switchState = true;

        time = 0f;
        while(time < activeTime)
        {
            time += Time.deltaTime;
            yield return null;
        }

        time = 0f;
        while (time < transitionTime)
        {
            // Shrink uses 1 minus the same curves, so if a curve ends at 1 the flame starts this
            // phase at zero; the ball replays its size curve backwards.
            fireMesh.width = maxWidth * (1 - animWidth.Evaluate(time / transitionTime));
            fireMesh.maxVel = maxVel * (1 - animVel.Evaluate(time / transitionTime));

            ballTransform.localScale = animSizeBall.Evaluate(1 - time / transitionTime) * Vector3.one;
            time += Time.deltaTime;
            yield return null;
        }
        switchState = false;
        time = 0f;
        while (time < deactiveTime)
        {
            time += Time.deltaTime;
            yield return null;
        }

        // Restarts the cycle with no delay as a new coroutine, so the cycle repeats until the
        // object is destroyed.
        StartCoroutine(AnimationCoroutine(0f));
    }

    void OnTriggerEnter(Collider other)
    {
        if(gameManager.Tutorial)
        {
            gameManager.TutorialFireBallPicked();
        }
        // Contact during the delay, a transition or the inactive period falls to FailCoin.
        if (switchState)
        {
            gameManager.GetCoin();
        }
        else
        {
            gameManager.FailCoin();
        }
        // Every trigger contact destroys the fireball, whatever the outcome.
        destroyMe();
    }

    private void destroyMe()
    {
        // Unsubscribing first keeps the static delegate from holding a handler for a destroyed
        // object.
        GameManager.CleanBackgroundDelegate -= destroyMe;
        Destroy(transform.gameObject);
    }
}
