/*
 * Each Awake makes this component the static instance; the latest one wins.
 */
using UnityEngine;

public class ZBlur : MonoBehaviour
{
	public static ZBlur instance;

	void Awake()
	{
		instance = this;
	}
}
