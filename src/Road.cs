/*
 * A road segment's kind, its length along z and its pattern id.
 */
using UnityEngine;

public class Road : MonoBehaviour
{
	public enum eType
	{
		normal,
		tunnel,
	}

	public eType type;
	public float length = 50;
	public int patternId = 0;
}
