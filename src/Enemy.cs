/*
 * Moves an enemy along a curve-eased path. StartEnemy stores both endpoints at z -20 and starts a
 * spin on the first child plus a scale-and-move sequence. The sequence scales the enemy in, moves
 * it from initialPosition to endPosition, plays a sound, scales it out, and destroys the parent
 * object. Entering any trigger calls HitEnemy and destroys the parent earlier.
 */
using UnityEngine;
using System.Collections;
using Test;

public class Enemy : MonoBehaviour
{
	public GameManager gameManager;
    public float vel;

    public Vector3 currentRotation;

    private Coroutine cor;

    public AnimationCurve animScale; //static scale at all time. With animScaleTime we can change the speed
	public AnimationCurve animMove; //static movement at all time. With animMoveTime we can change the speed

	public float animScaleTime;
	private float animMoveTime;

	public float initialScale;

	private Vector3 initialPosition;
	private Vector3 endPosition;

    public AudioClip enemyBackwards;


	public void StartEnemy(Vector3 initialPosition,Vector3 endPosition, float animMoveTime)
	{
		this.initialPosition = initialPosition;
		this.initialPosition.z = -20f;
		this.endPosition = endPosition;
		this.endPosition.z = -20f;

		// The total time for scale-in plus move is twice the requested value.
		this.animMoveTime = 2*animMoveTime;

		StartCoroutine ("RotationAnim");
		StartCoroutine ("IniScaleAnim");
	}

	IEnumerator RotationAnim()
	{
		while (true) 
		{
			transform.GetChild(0).transform.Rotate(vel*currentRotation * Time.deltaTime);
			yield return null;
		}
	}
	IEnumerator IniScaleAnim()
	{
		transform.position = initialPosition;
		float time = 0;		
		// Zero x and z keep the enemy invisible until the first curve sample.
		transform.localScale = new Vector3 (0, initialScale, 0);
		while(time < animScaleTime)
		{
			transform.localScale = initialScale*animScale.Evaluate(time/animScaleTime)*Vector3.one;
			time += Time.deltaTime;
			yield return null;
		}		
		transform.localScale = initialScale*Vector3.one;

		// The scale-in time is subtracted here. For example, an argument of 1.5 becomes 3, minus a
		// 0.5 scale-in, leaving 2.5 for the move.
		animMoveTime = animMoveTime - time;
		time = 0;
		while(time < animMoveTime)
		{			
			transform.position = Vector3.Lerp(initialPosition, endPosition, animMove.Evaluate(time/animMoveTime));
			time += Time.deltaTime;
			yield return null;
		}

        GameDataSingleton.GetInstance.audioManager.Play(enemyBackwards, Vector2.zero, false); 

        time = 0;
		while(time < animScaleTime)
		{			
			// Scale-out reuses animScale, sampled backwards from 1 to 0.
			transform.localScale = initialScale*animScale.Evaluate(1-time/animScaleTime)*Vector3.one;
			time += Time.deltaTime;
			yield return null;
		}
		transform.localScale = Vector3.zero;

		// In the tutorial, a replacement enemy is spawned before this one is removed.
		if (gameManager.Tutorial) 
		{
			gameManager.GenerateOneEnemy ();
		}

		Destroy (transform.parent.gameObject);

	}

    private void OnTriggerEnter(Collider other)
    {
        gameManager.HitEnemy();
        Destroy(transform.parent.gameObject);
    }
}
