using UnityEngine;

public class Gamelogic : MonoBehaviour
{
	public static Gamelogic Instance;

	public GameMode gameMode;

	void Awake()
	{
		Instance = this;
	}

	public void InitGameMode()
	{
		gameMode = new GameMode();
	}

	public static GameMode GameMode()
	{
		return Instance != null ? Instance.gameMode : null;
	}
}
