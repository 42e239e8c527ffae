/*
 * Shows and hides the main-menu animation group and the return-button/money pair in response to
 * the static IM events. SetUp subscribes the handlers and puts everything in its hidden starting
 * state, and OnDestroy removes the same handlers. Hiding the group deactivates this object one
 * second later unless a show arrives first and cancels it.
 */
using UnityEngine;
using System.Collections.Generic;

public class InterfaceMenu : MonoBehaviour {
    public OptionsController controller;

    public ShowAndHideAnim returnButton;
    public ShowAndHideAnim money;

    public GameObject menuButtons;

    public List<ShowAndHideAnim> anims = new List<ShowAndHideAnim>();

	// Use this for initialization
	public void SetUp () 
    {
        // Each SetUp call adds these handlers again, and OnDestroy removes one subscription per
        // handler.
        IM.ShowMainMenu += EndAnim;
        IM.ShowMainMenu += HideMoneyReturn;
        IM.ShowCustomize += InitAnim;
        IM.ShowCustomize += ShowMoneyReturnS;
        IM.ShowTournamentList += ShowMoneyReturn;
        IM.ShowTournament += ShowMoneuReturnT;
        IM.ShowTournamentList += EndAnim;
        IM.ShowTournament += EndAnimT;

         // HideImd snaps every animated piece to its hidden pose before anything is shown.
         foreach (ShowAndHideAnim a in anims)
            {
                a.HideImd();
            }
            
         returnButton.HideImd();
         money.HideImd();

        menuButtons.SetActive(true);

        // The pair stays inactive until ShowMoneyReturn activates it.
        returnButton.gameObject.SetActive(false);
        money.gameObject.SetActive(false);

        controller.SetUp();

	}

    void OnDestroy()
    {
        IM.ShowMainMenu -= EndAnim;
        IM.ShowMainMenu -= HideMoneyReturn;
        IM.ShowCustomize -= InitAnim;
        IM.ShowCustomize -= ShowMoneyReturnS;
        IM.ShowTournamentList -= ShowMoneyReturn;
        IM.ShowTournament -= ShowMoneuReturnT;
        IM.ShowTournamentList -= EndAnim;
        IM.ShowTournament -= EndAnimT;
    }

    void InitAnim(OptionsController.CustomState state)
    {
        // Cancels a Die still pending from EndAnim, so a show within one second of a hide keeps
        // this object active.
        this.CancelInvoke("Die");
        gameObject.SetActive(true);
        foreach (ShowAndHideAnim a in anims)
        {
            a.Show();
        }
    }

    void EndAnimT(TournamentMode.TournamentDesc obj)
    {
        EndAnim();
    }

    void EndAnim()
    {
        foreach (ShowAndHideAnim a in anims)
            {
                a.Hide();
            }
        // The one-second delay gives the Hide calls time to play before the object is deactivated.
        Invoke("Die", 1f);
    }

    void Die()
    {
        gameObject.SetActive(false);
    }


    void ShowMoneyReturnS(OptionsController.CustomState hstate)
    {
        ShowMoneyReturn();
    }

    void ShowMoneuReturnT(TournamentMode.TournamentDesc obj)
    {
        ShowMoneyReturn();
    }



    void ShowMoneyReturn()
    {
        // The objects are activated before Show so they are visible while the show plays.
        returnButton.gameObject.SetActive(true);
        money.gameObject.SetActive(true);
        returnButton.Show();
        money.Show();
    }

     void HideMoneyReturn()
    {
        // Only hides; the objects stay active so the next Show can reuse them.
        returnButton.Hide();
        money.Hide();
    }
}
