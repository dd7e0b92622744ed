/*
 * Sets up the current level when the scene starts and settles its result. Start reads
 * GameManager.CurrentLevel, which is one-based, so Levels is read at Current - 1. It places the
 * player and enables the level object. It also passes the level's objective count and child layout
 * to GameManager. If the level is timed, it starts a once-a-second timer. Collison and the timer
 * call OnLevelCheck through GameManager; after two seconds the result panel appears and time
 * freezes. The navigation methods reload scenes and rely on the singleton keeping CurrentLevel.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour
{
	private void Start()
	{
		// Time.timeScale, AudioListener.pause and the singleton survive scene loads. They must be reset
		// here because a previous result or pause may have left time at 0, sound paused and the status
		// at "Loose".
		Time.timeScale = 1f;
		AudioListener.pause = false;
		GameManager.Instance.GameStatus = null;
		this.Current = GameManager.Instance.CurrentLevel;
		if (this.Levels[this.Current - 1].isTimeBased)
		{
			this.isTimerEnabled = true;
			this.Game_Elements.Timer.SetActive(true);
		}
		else
		{
			this.isTimerEnabled = false;
			this.Game_Elements.Timer.SetActive(false);
		}
		if (this.Current == 1)
		{
			// Only level 1 shows instructions. Time scale 0 holds the timer and physics until
			// HideInstruction runs.
			this.ShowInstruction();
		}
		this.SpawnPlayer();
		this.ChangeControl();
		this.ActivateLevel();
		if (this.isTimerEnabled)
		{
			// InvokeRepeating follows scaled time, so no tick arrives while time scale is 0.
			base.InvokeRepeating("GameTimer", 0f, 1f);
		}
	}

	private void Update()
	{
		// On Android, Escape is the back button; pressing it opens the exit dialog.
		if (Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape))
		{
			this.Game_Elements.GameExit.SetActive(true);
		}
	}

	private void ChangeControl()
	{
		this.PlayerMain.GetComponent<RCCCarControllerV2>().steeringWheelControl = GameManager.Instance.enableSteeringVehicle;
	}

	private void SpawnPlayer()
	{
		this.PlayerMain.transform.position = this.Levels[this.Current - 1].SpawnPoint.position;
		this.PlayerMain.transform.rotation = this.Levels[this.Current - 1].SpawnPoint.rotation;
	}

	private void ActivateLevel()
	{
		this.Levels[this.Current - 1].LevelObject.SetActive(true);
		GameManager.Instance.Objectives = this.Levels[this.Current - 1].Objective;
		this.LevelTime = this.Levels[this.Current - 1].LevelTime;
		// Collison reads this array at CurrentLevel - 1 to switch sub-stages.
		GameManager.Instance.gameLevelArray = Array.ConvertAll(this.Levels, (Level_Data level) => level.LevelObject);
		// Last child index, not the count: a level object with 4 children gives 3.
		GameManager.Instance.lengthOfLevelChild = this.Levels[this.Current - 1].LevelObject.transform.childCount - 1;
	}

	public void ShowInstruction()
	{
		AudioListener.pause = true;
		this.Game_Elements.InstructionText.text = this.Levels[this.Current - 1].Instruction;
		this.Game_Elements.Instruction_Panel.SetActive(true);
		Time.timeScale = 0f;
	}

	public void HideInstruction()
	{
		AudioListener.pause = false;
		Time.timeScale = 1f;
		this.Game_Elements.Instruction_Panel.SetActive(false);
	}

	private void GameTimer()
	{
		// Counting stops once the level is lost or every objective is done, which freezes the
		// display.
		if (this.LevelTime >= 0f && GameManager.Instance.GameStatus != "Loose" && GameManager.Instance.Objectives > 0)
		{
			this.LevelTime -= 1f;
		}
		// Example: 75 s gives minutes 1 and seconds 15, shown as "01:15".
		int minutes = (int)this.LevelTime / 60;
		int seconds = (int)this.LevelTime % 60;
		this.Game_Elements.Timer_txt.text = string.Format("{0:00}:{1:00}", minutes, seconds);
		// In the last 15 seconds the text turns red and the countdown sound starts.
		if (this.LevelTime <= 15f && this.LevelTime > 0f)
		{
			this.Game_Elements.Timer_txt.color = Color.red;
			this.SFX_Elements.CoundDownSFX.SetActive(true);
		}
		else if (this.LevelTime == 0f && GameManager.Instance.GameStatus != "Loose" && GameManager.Instance.Objectives > 0)
		{
			// Reaching 0 with objectives left is a loss. It is reported once, because the status
			// check fails after this.
			GameManager.Instance.GameStatus = "Loose";
			this.SFX_Elements.CoundDownSFX.SetActive(false);
			GameManager.Instance.LevelCheck();
		}
	}

	public void OnLevelCheck()
	{
		// An objective count of 0 takes priority over a Loose status, since it is checked first.
		if (GameManager.Instance.Objectives == 0)
		{
			this.SFX_Elements.Background_SFX.SetActive(false);
			this.SFX_Elements.FXAudioSource.PlayOneShot(this.SFX_Elements.LevelCompleteSFX);
			base.StartCoroutine(this.OnLevelStatus());
		}
		else if (GameManager.Instance.GameStatus == "Loose")
		{
			this.SFX_Elements.Background_SFX.SetActive(false);
			this.SFX_Elements.FXAudioSource.PlayOneShot(this.SFX_Elements.LevelFailedSFX);
			base.StartCoroutine(this.OnLevelStatus());
		}
	}

	private IEnumerator OnLevelStatus()
	{
		// The delay runs in scaled time and lets the result sound play; CancelInvoke then stops
		// GameTimer.
		yield return new WaitForSeconds(2f);
		base.CancelInvoke();
		this.SFX_Elements.CoundDownSFX.SetActive(false);
		if (GameManager.Instance.GameStatus == "Loose")
		{
			this.Game_Elements.LevelFailed.SetActive(true);
		}
		else
		{
			this.UpdateLevel();
			if (this.Current == this.Levels.Length)
			{
				this.Game_Elements.FinalComplete.SetActive(true);
			}
			else
			{
				this.Game_Elements.LevelComplete.SetActive(true);
			}
		}
		// Time stays frozen behind the result panel until a button loads a scene, where Start
		// resets it.
		Time.timeScale = 0f;
		this.ShowAds();
		yield break;
	}

	private void UpdateLevel()
	{
		// Unlocks a level only when the player is on the highest unlocked one and it is not the
		// last. With Preferences.Level 3 and Current 3 of 5, Level becomes 4; replaying level 2
		// changes nothing.
		if (this.Current == Preferences.Instance.Level && this.Current < this.Levels.Length)
		{
			Preferences.Instance.Level++;
		}
	}

	private void ShowAds()
	{
	}

	public void PauseGame()
	{
		this.ShowAds();
		Time.timeScale = 0f;
		AudioListener.pause = true;
	}

	public void ResumeGame()
	{
		Time.timeScale = 1f;
		AudioListener.pause = false;
	}

	public void RetryLevel()
	{
		this.Game_Elements.LoadingScreen.SetActive(true);
		// Reloads the same scene; the singleton still holds CurrentLevel, so the same level
		// starts.
		Application.LoadLevel(Application.loadedLevel);
	}

	public void NextLevel()
	{
		if (this.Current != this.Levels.Length)
		{
			// Start in the loaded scene reads this new value. On the last level, the method does
			// nothing.
			GameManager.Instance.CurrentLevel++;
			this.Game_Elements.LoadingScreen.SetActive(true);
			Application.LoadLevel(2);
		}
	}

	public void MainMenu()
	{
		this.Game_Elements.LoadingScreen.SetActive(true);
		AudioListener.pause = false;
		Application.LoadLevel(0);
	}

	[Header("Main Player", order = 1)]
	public GameObject PlayerMain;

	[Header("Game Dialogues")]
	public Game_Dialogues Game_Elements;

	[Header("SFX Objects")]
	public SFX_Objects SFX_Elements;

	[Header("Game Levels")]
	public Level_Data[] Levels;

	private int Current;

	private bool isTimerEnabled;

	/// <summary>
	/// Seconds left, set from the level data in ActivateLevel and counted down by GameTimer.
	/// </summary>
	public float LevelTime;

	[Header("Debug Values")]
	[Range(1f, 10f)]
	public int StartLevel = 1;
}
