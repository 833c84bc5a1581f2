/*
 * SetHit has no body, so calling it changes nothing.
 */
using UnityEngine;

public class Slicer : MonoBehaviour
{
	public void SetHit()
	{
	}
}
