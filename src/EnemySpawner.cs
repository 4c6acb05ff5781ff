/*
 * Spawns a copy of the enemy prefab at the origin every second plus one frame for as long as the
 * component runs.
 */
using UnityEngine;
using System.Collections;

public class EnemySpawner : MonoBehaviour {

    public GameObject enemy;

    // Use this for initialization
    IEnumerator Start () 
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            Instantiate(enemy, Vector3.zero, Quaternion.identity);
            yield return null;
        }
	}
}
