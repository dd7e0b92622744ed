/*
 * Keeps game state across scenes in a lazily created plain-class singleton. Because it is not a
 * component, its fields persist through scene loads. LevelCheck passes the call on to the
 * LevelManager on the object tagged GameController.
 */
using UnityEngine;

public class GameManager
{
	private GameManager()
	{
	}

	public static GameManager Instance
	{
		get
		{
			if (GameManager.instance == null)
			{
				GameManager.instance = new GameManager();
			}
			return GameManager.instance;
		}
	}

	public void LevelCheck()
	{
		GameObject.FindGameObjectWithTag("GameController").GetComponent<LevelManager>().OnLevelCheck();
	}

	private static GameManager instance;

	public string GameStatus;

	public int Objectives;

	/// <summary>
	/// One-based; LevelManager reads Levels at CurrentLevel - 1.
	/// </summary>
	public int CurrentLevel = 1;

	public int SessionStatus;

	public GameObject playerGameObject;

	public GameObject mainCameraObject;

	public GameObject miniMapPlayerGameObject;

	public GameObject[] gameLevelArray;

	public int lengthOfLevelChild;

	public bool enableSteeringVehicle;

	public bool volumeMuteStatus;
}
