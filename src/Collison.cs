/*
 * Runs the player vehicle's gauge and its stop logic. Each physics step drains the MainSlider
 * fill, and the level is lost when the fill empties. Entering a pick or drop trigger starts a
 * coroutine that fills BusProgressBar by one unit per second. Leaving a trigger cancels that hold.
 * Finishing a hold calls enableDisableSubLevel, which moves to the level's next sub-stage and
 * reports to GameManager, which in turn calls the LevelManager.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Collison : MonoBehaviour
{
	public Image MainSlider;

	public Slider BusProgressBar;

	/// <summary>
	/// Set by OnTriggerExit and read, then cleared, by the hold coroutines; a true value ends the
	/// current hold and resets the bar.
	/// </summary>
	private bool onProgressExit;

	/// <summary>
	/// Index of the active child of the current level object; it starts at 0 and only grows, up to
	/// GameManager.lengthOfLevelChild.
	/// </summary>
	private int countLevel;

	private bool complete;

	public GameObject Siren;

	private void Start()
	{
		this.countLevel = 0;
		this.onProgressExit = false;
	}

	private void FixedUpdate()
	{
		// Unity clamps fillAmount to 0..1, so the drain stops at exactly 0. At a 0.02 s fixed
		// step, a full bar lasts 10000 steps, about 200 seconds. FixedUpdate stops while time
		// scale is 0, so pauses also freeze the drain.
		this.MainSlider.fillAmount -= 0.0001f;
		// The status check makes the loss fire once, not again on every later step at zero.
		if (this.MainSlider.fillAmount == 0f && GameManager.Instance.GameStatus != "Loose")
		{
			GameManager.Instance.GameStatus = "Loose";
			GameManager.Instance.LevelCheck();
		}
	}

	public void ToggleSiren()
	{
		if (!this.Siren.GetComponent<PoliceLights>().activeLight)
		{
			this.Siren.GetComponent<PoliceLights>().activeLight = true;
		}
		else
		{
			this.Siren.GetComponent<PoliceLights>().activeLight = false;
		}
	}

	private void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.CompareTag("pickspot"))
		{
			Debug.Log("pick spot entered");
			this.BusProgressBar.gameObject.SetActive(true);
			// The coroutine keeps running after this call, so the next log prints at once, before
			// the hold ends.
			base.StartCoroutine(this.wait(col.gameObject));
			Debug.Log("pick spot left");
		}
		else if (col.gameObject.CompareTag("dropspot"))
		{
			Debug.Log("Drop spot entered");
			this.BusProgressBar.gameObject.SetActive(true);
			base.StartCoroutine(this.waitdrop(col.gameObject));
		}
	}

	private void OnTriggerExit()
	{
		// Any trigger exit during a hold (while the bar shows), not only the spot's, sets this flag.
		// It cancels the running hold at its next check.
		this.onProgressExit = this.BusProgressBar.gameObject.activeSelf;
	}

	private IEnumerator waitdrop(GameObject spot)
	{
		// Each pass checks for a cancel first, then for completion, and otherwise adds 1 and waits
		// a second. From 0 the bar reads 1, 2, 3 over three seconds, and the next pass, about 3 s
		// after entry, completes the drop.
		while (true)
		{
			if (this.onProgressExit)
			{
				Debug.Log("BusProgressBar.value now is going to set: " + this.BusProgressBar.value);
				this.BusProgressBar.value = 0f;
				this.BusProgressBar.gameObject.SetActive(false);
				Debug.Log("BusProgressBar.value now is going to set: " + this.BusProgressBar.value);
				this.onProgressExit = false;
				break;
			}
			else if (this.BusProgressBar.value == 3f)
			{
				Debug.Log("BusProgressBar.value: " + this.BusProgressBar.value);
				this.BusProgressBar.gameObject.SetActive(false);
				this.enableDisableSubLevel();
				// Hides only the spot's minimap marker; the drop spot object itself is left
				// active.
				spot.GetComponent<bl_MiniMapItem>().HideItem();
				// Reset after finishing so the next hold counts from 0 again.
				this.BusProgressBar.value = 0f;
				break;
			}
			else
			{
				this.BusProgressBar.value += 1f;
				Debug.Log("BusProgressBar.value now is: " + this.BusProgressBar.value);
				yield return new WaitForSeconds(1f);
			}
		}
		yield break;
	}

	private IEnumerator wait(GameObject spot)
	{
		// Same timing as waitdrop. On completion it also deactivates the first objects found with
		// the tags pickspot and people, which are looked up by tag rather than taken from the spot
		// passed in.
		while (true)
		{
			if (this.onProgressExit)
			{
				Debug.Log("BusProgressBar.value now is going to set: " + this.BusProgressBar.value);
				this.BusProgressBar.value = 0f;
				this.BusProgressBar.gameObject.SetActive(false);
				Debug.Log("BusProgressBar.value now is going to set: " + this.BusProgressBar.value);
				this.onProgressExit = false;
				break;
			}
			else if (this.BusProgressBar.value == 3f)
			{
				Debug.Log("BusProgressBar.value: " + this.BusProgressBar.value);
				GameObject.FindGameObjectWithTag("pickspot").SetActive(false);
				GameObject.FindGameObjectWithTag("people").SetActive(false);
				this.BusProgressBar.gameObject.SetActive(false);
				this.enableDisableSubLevel();
				spot.GetComponent<bl_MiniMapItem>().HideItem();
				this.BusProgressBar.value = 0f;
				break;
			}
			else
			{
				this.BusProgressBar.value += 1f;
				Debug.Log("BusProgressBar.value now is: " + this.BusProgressBar.value);
				yield return new WaitForSeconds(1f);
			}
		}
		yield break;
	}

	public void enableDisableSubLevel()
	{
		// lengthOfLevelChild is the last child index, so with three children the calls step 0→1,
		// then 1→2, then stop switching. Objectives still drops on every call.
		if (GameManager.Instance.lengthOfLevelChild > this.countLevel)
		{
			this.countLevel++;
			Debug.Log("Value of Count is: " + this.countLevel);
			Debug.Log("Length of Level Child is: " + GameManager.Instance.lengthOfLevelChild);
			// Shows the next sub-stage before hiding the one just finished.
			GameManager.Instance.gameLevelArray[GameManager.Instance.CurrentLevel - 1].transform.GetChild(this.countLevel).gameObject.SetActive(true);
			GameManager.Instance.gameLevelArray[GameManager.Instance.CurrentLevel - 1].transform.GetChild(this.countLevel - 1).gameObject.SetActive(false);
		}
		GameManager.Instance.Objectives--;
		// LevelCheck ends the level once Objectives reaches 0.
		GameManager.Instance.LevelCheck();
	}
}
