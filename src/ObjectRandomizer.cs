/*
 * Randomize leaves the object active with a probability percent chance, for example 30 of the 100
 * draws from 1 to 100.
 */
using UnityEngine;

public class ObjectRandomizer : MonoBehaviour
{
	public int probability = 30;

	public void Randomize ()
	{
		gameObject.SetActive (Random.Range(1, 101) <= probability);
	}
}
