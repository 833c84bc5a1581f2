/*
 * For each listed arm object, starts a coroutine that waits a random 0 to 3 seconds and then plays
 * a grab animation, so the arms move out of step.
 */
using UnityEngine;
using System.Collections;

public class ZombieArms : MonoBehaviour 
{   
	public System.Collections.Generic.List<GameObject> arms = new System.Collections.Generic.List<GameObject>();
	
    void Awake()
    {
		foreach(GameObject g in arms)
		{
			StartCoroutine(PlayRandomAnim(g));
		}
    }
	
	IEnumerator PlayRandomAnim(GameObject go)
	{
		float delay = Random.Range(0.0f, 3);
        Debug.Log(delay);
		yield return new WaitForSeconds(delay);
		
		// Integer Random.Range excludes its upper bound, so the clip is grab1 or grab2.
		go.animation.Play("grab" + Random.Range(1, 3).ToString());
	}
}
