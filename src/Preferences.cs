using UnityEngine;

/// <summary>
/// Lazily created singleton over the saved progress.
/// </summary>
public class Preferences
{
	private Preferences()
	{
	}

	public static Preferences Instance
	{
		get
		{
			if (Preferences.instance == null)
			{
				Preferences.instance = new Preferences();
			}
			return Preferences.instance;
		}
	}

	private static Preferences instance;

	/// <summary>
	/// The highest level unlocked, 1 at first.
	/// </summary>
	public int Level
	{
		get
		{
			return PlayerPrefs.GetInt("Level", 1);
		}
		set
		{
			PlayerPrefs.SetInt("Level", value);
		}
	}
}
