/*
 * Drives the pause overlay: once Setup has hooked it to GM.Pause and to its four buttons, a pause
 * event shows the overlay, slows time almost to a stop and mutes audio. Every button handler first
 * restores volume and time scale. Continue hides the overlay and raises GM.Continue, while Menu,
 * Again and Tournament set LoadCircuit.levelName and load the LoadCircuit scene, with Menu and
 * Tournament also choosing IM.startsIn.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour {
	public BasicButton buttonMenu;
	public BasicButton buttonAgain;
	public BasicButton buttonContinue;
    public BasicButton buttonTournament;

	/// <summary>
	/// Must run once before a pause can show the overlay, since nothing here calls it from Awake; a
	/// second call would add every handler twice.
	/// </summary>
	public void Setup () {
		GM.Pause += Pause;
		buttonMenu.onClick += Menu;
		buttonAgain.onClick += Again;
		buttonContinue.onClick += Continue;
		buttonTournament.onClick += Tournament;

		gameObject.SetActive(false);
        // Outside a tournament the three remaining buttons are laid out at x = -2 (Again), 0
        // (Menu) and 2 (Continue), and the Tournament button is hidden.
        if (!GM.inTournament)
        {
            Vector3 p = buttonMenu.transform.localPosition;
            p.x = 0;
            buttonMenu.transform.localPosition = p;

            p = buttonAgain.transform.localPosition;
            p.x = -2;
            buttonAgain.transform.localPosition = p;

            p = buttonContinue.transform.localPosition;
            p.x = 2;
            buttonContinue.transform.localPosition = p;

            buttonTournament.gameObject.SetActive(false);
        }
        
	}

	void OnDestroy () {
		GM.Pause -= Pause;
		buttonMenu.onClick -= Menu;
		buttonAgain.onClick -= Again;
		buttonContinue.onClick -= Continue;
		buttonTournament.onClick -= Tournament;
	}

	void Pause () {
		gameObject.SetActive(true);
		// A tiny non-zero scale rather than 0; each button handler sets it back to 1.
		Time.timeScale = 0.0001f;
		AudioListener.volume = 0;
	}

    void Menu(){
        AudioListener.volume = 1;
		Time.timeScale = 1;
        // In a tournament, Menu returns to the configure start point instead of the main menu.
        if (!GM.inTournament)
        {
            IM.startsIn = IM.StartPoint.Menu;
        }
        else
        {
            IM.startsIn = IM.StartPoint.Configure;
        }
        LoadCircuit.levelName = "StartGameScene";
		Application.LoadLevel ("LoadCircuit");
	}

	void Again(){
		AudioListener.volume = 1;
		Time.timeScale = 1;
		// Reloads whichever level is currently loaded, going through the LoadCircuit scene.
		LoadCircuit.levelName = Application.loadedLevelName;
		Application.LoadLevel ("LoadCircuit");
	}

	void Continue(){
		AudioListener.volume = 1;
		Time.timeScale = 1;

		gameObject.SetActive(false);
		if(GM.Continue != null)
			GM.Continue();
	}

   void Tournament()
    {
        AudioListener.volume = 1;
        Time.timeScale = 1;

        IM.startsIn = IM.StartPoint.Tournament;
        LoadCircuit.levelName = "StartGameScene";
        Application.LoadLevel("LoadCircuit");
    }
}
