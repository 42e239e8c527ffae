/*
 * Runs a settings panel with a credits view and a tutorial on/off toggle. SetUp wires the events
 * and hides everything; OnShow opens the panel in Config state, and the buttons switch views or
 * close it after a short delay. The tutorial setting is a 0/1 PlayerPrefs value that
 * ChangeTutorialState flips and shows by moving a handle and recoloring two labels.
 */
using UnityEngine;

public class ConfigManager : MonoBehaviour 
{
	private enum State { Config, Credits };	
	/// <summary>
	/// Only OnClickBack reads this, and it acts only while credits are showing.
	/// </summary>
	private State state;
	
	public BasicButton buttonClose;
	public BasicButton buttonBack;
	public BasicButton buttonCredits;
	public BasicButton buttonGameCenter;
	
	public GameObject configs;
	public GameObject credits;
	public GameObject textCredits;
	public GameObject rendererCredits;
	
	public Transform upperCredits;
	public Transform downCredit;
	public GameObject cameraCredits;
	public Collider backTutorial;
	public GameObject handler;
	public Transform handlerA;
	public Transform handlerB;
	public GameObject textOn;
	public GameObject textOff;
	
	public Color selectedColor;
	/// <summary>
	/// Read from textOn in SetUp before any recolor, so it holds the unhighlighted label color.
	/// </summary>
	Color normalColor;
	
	public void SetUp ()
	{
		IM.ShowConfiguration += OnShow;
		buttonClose.onClick += OnClickClose;
		buttonBack.onClick += OnClickBack;
		buttonCredits.onClick += OnClickCredits;
		buttonGameCenter.onClick += OnClickGameCenter;
		gameObject.SetActive(false);
		configs.SetActive(false);
		credits.SetActive(false);
		textCredits.SetActive(false);
		buttonBack.gameObject.SetActive(false);
		rendererCredits.SetActive(false);
		
		normalColor = textOn.renderer.material.color;
		
		// If the key already exists, it is flipped here and flipped back by ChangeTutorialState,
		// so the stored value ends unchanged. An absent key is seeded with 0 and ends as 1.
		if (!PlayerPrefs.HasKey("ShowTutorial"))
		{
			PlayerPrefs.SetInt("ShowTutorial", 0);
		}
		else
		{
			int nextValue = (PlayerPrefs.GetInt("ShowTutorial", 0) == 0)? 1 : 0;
			PlayerPrefs.SetInt("ShowTutorial", nextValue);
		}
		
		ChangeTutorialState();
	}
	
	void OnClickClose ()
	{
		// The guard stops repeated taps within the 0.25 s delay from queuing a second call; the
		// other buttons use the same pattern.
		if (!IsInvoking("OnHide"))
			Invoke("OnHide", 0.25f);
	}
	
	void OnClickBack ()
	{
		switch (state)
		{
		case State.Credits:
			if (!IsInvoking("ShowConfig"))
				Invoke("ShowConfig", 0.25f);
			break;
		}
	}
	
	void OnClickCredits ()
	{
		if (!IsInvoking("ShowCredits"))
			Invoke("ShowCredits", 0.25f);
	}
	
	void OnClickGameCenter()
	{
		// Shows achievements once the player is signed in; otherwise it starts sign-in.
		if (Prime31.GameCenterBinding.isPlayerAuthenticated())
			Prime31.GameCenterBinding.showAchievements();
		else
			Prime31.GameCenterBinding.authenticateLocalPlayer();
	}
	
	void OnShow ()
	{
		gameObject.SetActive(true);
		state = State.Config;
		ShowConfig();
	}
	
	void OnHide ()
	{
		gameObject.SetActive(false);
		textCredits.SetActive(false);
		// Stops the credits scroll, which otherwise ping-pongs with no end.
		iTween.Stop(cameraCredits);
	}
	
	void ShowConfig ()
	{
		state = State.Config;
		configs.SetActive(true);
		credits.SetActive(false);
		textCredits.SetActive(false);
		buttonBack.gameObject.SetActive(false);
		rendererCredits.SetActive(false);
	}
	
	void ShowCredits ()
	{
		state = State.Credits;
		configs.SetActive(false);
		credits.SetActive(true);
		textCredits.SetActive(true);
		buttonBack.gameObject.SetActive(true);
		rendererCredits.SetActive(true);
		// The camera starts 2.5 units above the top credits marker and one unit back along -Z. It
		// then runs linearly to 2.5 units below the lower marker over 30 s, and back again.
		cameraCredits.transform.position = (upperCredits.transform.position + (Vector3.up * 2.5f)) - Vector3.forward;
		
		iTween.MoveTo(cameraCredits, iTween.Hash("position", (downCredit.transform.position - (Vector3.up * 2.5f)) - Vector3.forward,
			                                          "easetype", iTween.EaseType.linear, 
			                                          "looptype", iTween.LoopType.pingPong,
			                                          "time", 30));
	}
	
	void Update ()
	{
		if (Mouse.GetTouch.state == TouchPhase.Ended && Mouse.GetTouch.endColl == backTutorial)
		{
			ChangeTutorialState();
		}
	}
	
	void ChangeTutorialState ()
	{
		int nextValue = (PlayerPrefs.GetInt("ShowTutorial", 0) == 0)? 1 : 0;
        PlayerPrefs.SetInt("ShowTutorial", nextValue);
        
        Vector3 position;
        Color onTextColor, offTextColor;
        // With 0, the handle goes to handlerA and the Off label is highlighted. With 1, it goes to
        // handlerB and On is highlighted, each over 0.2 s.
        if (nextValue == 0)
		{
			onTextColor = normalColor;
			offTextColor = selectedColor;
			position = handlerA.position;
		}
		else
		{
			onTextColor = selectedColor;
			offTextColor = normalColor;
			position = handlerB.position;
		}
		
		iTween.MoveTo(handler, position, 0.2f);
		iTween.ColorTo(textOn, onTextColor, 0.2f);
		iTween.ColorTo(textOff, offTextColor, 0.2f);
	}
}
