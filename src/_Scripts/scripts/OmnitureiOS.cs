/*
 * Destroys its own game object as soon as it wakes. Its messages join a fixed page-name prefix
 * with the loaded scene name or a given element, and pass that to SetMessage along with the stored
 * account, code and server strings.
 */
using UnityEngine;

public class OmnitureiOS : MonoBehaviour
{
    public bool useThisSceneName = false;
    public static OmnitureiOS traveler;
    public bool invokeInAwake = true;

    void Awake()
    {
        Destroy(gameObject);
    }

    public static void SetMessage(string currentSection, string account, string currentCode, string trackingServer)
    {
    }

    string account =    "ANALYTICS_ACCOUNT_ID";
    string currentCode = "USD";
    string trackingServer = "tracking.example";
    string pageName = "game:formula-cartoon:app:iOS:";
    

    void OnLevelWasLoaded()
    {
        SetMessage(pageName + Application.loadedLevelName, account, currentCode, trackingServer);
    }


    public void SendData(string element)
    {
        SetMessage(pageName + element, account, currentCode, trackingServer);
    }
}
