/*
 * Wires the end-screen buttons when the scene starts. Continue loads the start-game scene and
 * Again reloads the current level through the LoadCircuit scene. Three more buttons open store
 * links, and two of those links change with the current language.
 */
using UnityEngine;
using System.Collections;

public class MovieTexturePlay : MonoBehaviour
{
    public BasicButton buttonContinue;
    public BasicButton buttonAgain;

    public BasicButton buttonApp;
    public BasicButton buttonGP;
    public BasicButton buttonBB;

	IEnumerator Start() 
	{
        buttonContinue.onClick += OnClick;
        buttonAgain.onClick += OnAgain;

        // The three store-link buttons are subscribed one frame later than the first two.
        yield return 0;
        
        buttonApp.onClick += AppStore;
        buttonGP.onClick += GooglePlay;
        buttonBB.onClick += BB;
	}

    void AppStore()
    {
        // English gets one link and every other language gets the other.
        Application.OpenURL(LocalizationManager.UseLanguage == SystemLanguage.English ? 
            "https://apps.example/ios/formula-cartoon" :
            "https://links.example/FormulaCartooniOS"
        );
    }

    void GooglePlay()
    {
        Application.OpenURL(LocalizationManager.UseLanguage == SystemLanguage.English ?
            "https://apps.example/android/formula-cartoon" :
            "https://links.example/FormulaCartoonAndroid"
        );
    }

    void BB()
    {
        Application.OpenURL("https://apps.example/blackberry/formula-cartoon");
    }

    void OnClick()
    {
        Application.LoadLevel("StartGameScene");
    }

    void OnAgain()
    {
        // The current scene's name goes into a static field of LoadCircuit before that loading
        // scene is opened.
        LoadCircuit.levelName = Application.loadedLevelName;
        Application.LoadLevel("LoadCircuit");
    }
}
