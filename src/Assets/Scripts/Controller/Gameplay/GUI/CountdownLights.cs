/*
 * Runs the start-light panel. It is hidden at first and slides in when the start animation ends.
 * Each countdown step from 4 to 1 lights one more lamp. When the race starts it slides up and
 * destroys itself. The handlers are hooked in Awake, so they stay attached while Start keeps the
 * object inactive, and OnDestroy removes them.
 */
using UnityEngine;

public class CountdownLights : MonoBehaviour
{
    public Renderer red1;
    public Renderer red2;
    public Renderer orange;
    public Renderer green;
    public AudioClip pan;
    public AudioClip paan;
    public AudioSource countDown;
    
    void Awake()
    {
        GM.CountDown += CountDown;
        GM.Start += StartRace;
        GM.EndStartAnimation += InitCountDown;
        red1.enabled = false;
        red2.enabled = false;
        orange.enabled = false;
        green.enabled = false;
    }

    // Use this for initialization
    void Start()
    {
        // Stays inactive until InitCountDown reactivates it and moves it to local y 2.25.
        gameObject.SetActive(false);

    }

    void OnDestroy()
    {
        GM.CountDown -= CountDown;
        GM.Start -= StartRace;
        GM.EndStartAnimation -= InitCountDown;
    }

    void InitCountDown()
    {
        gameObject.SetActive(true);
        iTween.MoveTo(gameObject, iTween.Hash("y", 2.25f, "time", 1, "islocal", true, "easetype", iTween.EaseType.easeInOutSine));
    }

    void CountDown(int count)
    {

        // Each case sets every lamp, so the light state depends only on the count given. Only
        // count 4 starts the countdown sound, and any value outside 1 to 4 leaves the lamps as
        // they are.
        switch (count)
        {
            case 4:
                red1.enabled = true;
                red2.enabled = false;
                orange.enabled = false;
                green.enabled = false;
                
                countDown.Play();
                break;
            case 3:
                red1.enabled = true;
                red2.enabled = true;
                orange.enabled = false;
                green.enabled = false;
                
                break;
            case 2:
                red1.enabled = true;
                red2.enabled = true;
                orange.enabled = true;
                green.enabled = false;
                
                break;
            case 1:
                red1.enabled = true;
                red2.enabled = true;
                orange.enabled = true;
                green.enabled = true;
                
                break;
        }


        
    }

    void StartRace()
    {
        // iTween calls EndAnim by name on this object when the move finishes, which removes the
        // panel.
        iTween.MoveTo(gameObject, iTween.Hash("y", 4, "time", .5f, "oncomplete", "EndAnim", "islocal", true, "easetype", iTween.EaseType.linear));
    }

    void EndAnim()
    {
        Destroy(gameObject);
    }
}
