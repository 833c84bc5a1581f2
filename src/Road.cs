using UnityEngine;

public class Road : MonoBehaviour
{
	public enum eType
	{
		normal,
		tunnel,
	}

	public eType type;
}
