using UnityEngine;

public class LanguagesTest : MonoBehaviour
{
	// Use this for initialization
	void Start () {
        // This only initialises LocalizationManager when the scene starts.
        LocalizationManager.Init();
	}
}
