/*
 * Sets up the title menu. Awake writes a fixed set of PlayerPrefs flags, reads the selected
 * character, wires the buttons to store links, the configuration screen, the coin popup and a
 * quick race, then offsets the logo and quick-race button and animates them back. The quick race
 * loads the LoadCircuit scene for a fixed circuit half a second after the click.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour 
{	
	public BasicButton buttonApp;
	public BasicButton buttonGP;
	public BasicButton buttonBB;
	public BasicButton buttonConfig, buttonCoins;

	public BasicButton QuickRaceButton;

	private Vector3 qOPos;

	public GameObject logo;

	private Vector3 logoOPos;

	void Awake()
	{
		// Every Awake sets these keys to 1 again, so they hold 1 whenever the menu has loaded.
		PlayerPrefs.SetInt("WHL-001", 1);
		PlayerPrefs.SetInt("WHL-002", 1);
		PlayerPrefs.SetInt("WHL-003", 1);
		PlayerPrefs.SetInt("CHS-001", 1);
		PlayerPrefs.SetInt("CHS-002", 1);
		PlayerPrefs.SetInt("CHS-003", 1);
		PlayerPrefs.SetInt("ESC-001", 1);
		PlayerPrefs.SetInt("ESC-004", 1);
		PlayerPrefs.SetInt("Kevin", 1);
		PlayerPrefs.SetInt("Penny", 1);
		PlayerPrefs.SetInt("Marcelline", 1);
		PlayerPrefs.SetInt("Skips", 1);

		// Uses the default name when no SelectedChar key is stored.
		RaceCharracterSelection.CharracterName = PlayerPrefs.GetString("SelectedChar", "Rigby");
		QuickRaceButton.onClick += Tourment;

		// The positions must be saved before HideImd runs, because HideImd and InitAnim both treat
		// them as resting positions; saving them afterwards would store the offset positions.
		logoOPos = logo.transform.localPosition;
		qOPos = QuickRaceButton.transform.localPosition;

		buttonApp.onClick += AppStore;
		buttonGP.onClick += GooglePlay;
		buttonBB.onClick += BB;
		buttonConfig.onClick += () => IM.ShowConfiguration();
		buttonCoins.onClick += () => IM.ShowBuyPopUp();

		HideImd();
		InitAnim();
	}

	void AppStore()
	{
		// The chosen link depends only on whether the localization language is English.
		Application.OpenURL(LocalizationManager.UseLanguage == SystemLanguage.English ? "https://apps.example/ios/racing-game" : "https://links.example/racing-game-ios");
	}

	void GooglePlay()
	{
		Application.OpenURL(LocalizationManager.UseLanguage == SystemLanguage.English ? "https://apps.example/android/racing-game" : "https://links.example/racing-game-android");
	}

	void BB()
	{
		Application.OpenURL("https://apps.example/blackberry/racing-game");
	}

	void OnDestroy()
	{
		QuickRaceButton.onClick -= Tourment;
	}

	void Tourment()
	{
		// Each click schedules another LoadRandomRace after 0.5 s.
		Invoke("LoadRandomRace", 0.5f);
	}

	void LoadRandomRace()
	{
		// These static values are set before LoadLevel so they are already in place when the
		// LoadCircuit scene starts.
		GM.inTournament = false;
		LoadCircuit.levelName = "Circuit43";
		Application.LoadLevel("LoadCircuit");
	}

	void InitAnim()
	{
		// The logo is placed at local x 12 and eases back to its saved x over 1.5 s, starting
		// after 0.5 s.
		Vector3 OldPos = logo.transform.localPosition;
		OldPos.x = 12;
		logo.transform.localPosition = OldPos;

		iTween.MoveTo(logo, iTween.Hash("x",logoOPos.x, "time", 1.5f, "delay", 0.5f, "easetype", iTween.EaseType.easeOutElastic, "islocal",true));

		OldPos = QuickRaceButton.transform.localPosition;
		// The button starts at x 8.5 and slides to its saved x between 1.4 s and 1.9 s, while a
		// punch scale starts at 1.8 s.
		OldPos.x = 8.5f;
		QuickRaceButton.transform.localPosition = OldPos;

		iTween.MoveTo(QuickRaceButton.gameObject, iTween.Hash("x", qOPos.x, "time", 0.5f, "delay", 1.4f, "easetype", iTween.EaseType.easeOutExpo, "islocal", true));
		iTween.PunchScale(QuickRaceButton.gameObject, iTween.Hash("amount", Vector3.one, "time", 0.5f, "delay", 1.8f, "islocal", true));
	}

	void EndAnim(OptionsController.CustomState state)
	{
		iTween.MoveTo(logo, iTween.Hash("x", -3, "time", 0.25f, "easetype", iTween.EaseType.easeInQuad, "islocal", true));

		iTween.MoveTo(QuickRaceButton.gameObject, iTween.Hash("x", 8.5f, "time", 0.5f, "easetype", iTween.EaseType.easeInExpo, "islocal", true));
	}

	void HideImd()
	{
		// Offsets the logo 3 units left and the button 8.5 units right; InitAnim then overwrites
		// both x values with its own start points.
		logo.transform.localPosition = logoOPos + new Vector3(-3,0,0);

		QuickRaceButton.transform.localPosition = qOPos + new Vector3(8.5f,0,0);
	}
}
