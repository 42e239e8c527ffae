/*
 * Plays the startup logo sequence, then loads StartGameScene. Start adds a camera fade that closes
 * after 2.5 s; its completion shows logoCN, opens the fade, and after 3.5 s closes it again and
 * loads the next level. A tap held between 0.1 and 0.5 s skips ahead.
 */
using UnityEngine;

public class LogosManager : MonoBehaviour 
{
	public GameObject logoCN;
	private float startTime;
	// Use this for initialization
	void Start () 
	{
		LocalizationManager.Init();
		logoCN.SetActive(false);
		iTween.CameraFadeAdd();
		iTween.CameraFadeTo(iTween.Hash("amount", 1, "time", 1.5f, "delay", 2.5f, "oncomplete", "CompleteAnimation", "oncompletetarget", this.gameObject));
	}
	
	void CompleteAnimation()
	{
		logoCN.SetActive(true);
		iTween.CameraFadeTo(iTween.Hash("amount", 0, "time", 0.5f));
		iTween.CameraFadeTo(iTween.Hash("amount", 1, "time", 1.5f, "delay", 3.5f, "oncomplete", "LoadNextlevel", "oncompletetarget", this.gameObject));
	}
	
	void LoadNextlevel()
	{
		Application.LoadLevel("StartGameScene");	
	}
	
	void Update()
	{
		if (Input.GetMouseButtonDown(0))
			startTime = Time.time;
		else if (Input.GetMouseButtonUp(0) && Time.time - startTime < 0.5f && Time.time - startTime > 0.1f)
		{
			// Stops the pending fades before a quick 0.25 s fade that loads the level.
			iTween.Stop();
			iTween.CameraFadeTo(iTween.Hash("amount", 1, "time", 0.25f, "oncomplete", "LoadNextlevel", "oncompletetarget", this.gameObject));
		}
	}
}
