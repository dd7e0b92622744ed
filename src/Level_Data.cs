/*
 * Plain serializable holders that the host fills in when it builds the scene and hands to the
 * LevelManager: settings for each level, the gameplay dialog panels with their texts, and the
 * sound objects. The host also reads the panel fields by reflection for its status line.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class Level_Data
{
	public bool isTimeBased;

	public Transform SpawnPoint;

	public GameObject LevelObject;

	public int Objective;

	public float LevelTime;

	public string Instruction;
}

[Serializable]
public class Game_Dialogues
{
	public GameObject Timer;

	public Text Timer_txt;

	public GameObject Instruction_Panel;

	public Text InstructionText;

	public GameObject GameExit;

	public GameObject LevelFailed;

	public GameObject LevelComplete;

	public GameObject FinalComplete;

	public GameObject LoadingScreen;
}

[Serializable]
public class SFX_Objects
{
	public GameObject Background_SFX;

	public GameObject CoundDownSFX;

	public AudioSource FXAudioSource;

	public AudioClip LevelCompleteSFX;

	public AudioClip LevelFailedSFX;
}
