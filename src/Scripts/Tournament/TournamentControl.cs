/*
 * Runs the tournament menu by switching between a swipeable tournament list and a detail view
 * built from one of four frames sized for three to six circuits. SetUp hooks the button and IM
 * events and snaps every animation to its hidden position. A click on an unlocked tournament
 * raises IM.ShowTournament, and its handler punches the current swipe image, turns swiping off and
 * calls TournamentSelected half a second later. The static tournamentSelected is shared with every
 * instance.
 */
using UnityEngine;

public class TournamentControl : MonoBehaviour {
    public GameObject SwipeTournaments;
    public GameObject ModeTournaments;
    public GameObject TournamentName;

    public BasicButton returnBtn;
    public BasicButton SwipeCol;

    public static TournamentMode.TournamentDesc lastTournament = null;
    public Texture underConstruction;
    public TournamentFrame frame3;
    public TournamentFrame frame4;
    public TournamentFrame frame5;
    public TournamentFrame frame6;
    public Texture[] positions;

    public TextMesh tournamentTitle;
    public TextMesh buttonTitle;

    public TournamentMode tournamentMode;

    public TutorialBadge badge;
    public TextMesh stars;
    public TextMesh startLevel;

    public ShowAndHideAnim[] tournamentListAnims;
    public ShowAndHideAnim[] tournamentAnims;

    static TournamentMode.TournamentDesc tournamentSelected = null;

    bool tournamentEnable = false;

    /// <summary>
    /// HideImd records each animation's resting position before moving it to the hidden one, so
    /// later Show calls return there.
    /// </summary>
    public void SetUp()
    {
        SwipeCol.onClick += SwipeClick;
        stars.text = tournamentMode.GetAllStars().ToString();

        IM.ShowCustomize += HideList;
        IM.ShowTournamentList += ShowList;
        IM.ShowTournament += invokingTournament;

        SwipeTournaments.SetActive(true);
        TournamentName.SetActive(true);

        
        foreach (ShowAndHideAnim anim in tournamentListAnims)
        {
            anim.HideImd();
        }

        SwipeCol.collider.enabled = false;

        ModeTournaments.SetActive(true);

        frame3.SetUp();
        frame4.SetUp();
        frame5.SetUp();
        frame6.SetUp();

       foreach (ShowAndHideAnim anim in tournamentAnims)
        {
            anim.HideImd();
        }


        gameObject.SetActive(true);
    }

    void OnDestroy()
    {
        // Removes exactly the handlers SetUp added, so a destroyed instance is no longer called.
        SwipeCol.onClick -= SwipeClick;
        IM.ShowCustomize -= HideList;
        IM.ShowTournamentList -= ShowList;
        IM.ShowTournament -= invokingTournament;
    }

    void SwipeClick()
    {
        if (tournamentEnable)
        {
            PlaySound.Play("MENU-training-cup");
            IM.ShowTournament(tournamentSelected);
        }
        else
        {
            PlaySound.Play("LevelLocked");
        }
    }

	void newTournament( TournamentMode.TournamentDesc obj)
	{
        tournamentSelected = obj;

        // A tournament unlocks when the star total is at least obj.starts, so 12 stars against a
        // requirement of 12 unlocks it.
        if (TournamentMode.AllStars < obj.starts)
        {
            tournamentEnable = false;
        }
        else
        {
            tournamentEnable = true;
        }

        buttonTitle.text = StringHelper.StringBreaker(obj.localizedName, 23);
	}

    void invokingTournament(TournamentMode.TournamentDesc tournament)
    {
        gameObject.SetActive(true);

        // returnBtn stays blocked until TournamentSelected unblocks it, which covers the 0.5 s
        // delay.
        returnBtn.block = true;

        Swipe swipe = SwipeCol.transform.parent.parent.FindChild("TournamentContainer").GetComponent<Swipe>();
        GameObject img = swipe.objs[swipe.swipeCtrl.currentValue].gameObject;

        iTween.PunchScale(img, iTween.Hash("x", 0.25, "y", 0.25));


        swipe.enabled = false;
        Invoke("TournamentSelected", 0.5f);
    }

	public void TournamentSelected()
	{

        if (tournamentSelected == null)               
            return;

        badge.tutorialDetection(tournamentSelected.name);


        TournamentMode.TournamentDesc Selected = tournamentSelected;

        lastTournament = Selected;


        TournamentMode.CircuitDesc[] circuits = Selected.circuits;
		
        tournamentTitle.text = StringHelper.StringBreaker(Selected.localizedName, 23);
        // Each circuit is worth three stars, so four circuits with 7 stars earned read "7/12".
        startLevel.text = tournamentMode.GetStartsTournament(Selected).ToString() + "/" + (circuits.Length * 3).ToString();
        
        // Only counts from 3 to 6 have a frame. Any other count shows no frame, but the shared
        // animations below still run.
        switch(circuits.Length)
        {
            case 3:
                frame3.Configure(circuits, underConstruction, positions);
                frame3.anim.Show();
                break;
            case 4:
                frame4.Configure(circuits, underConstruction, positions);
                frame4.anim.Show();
                break;
            case 5:
                frame5.Configure(circuits, underConstruction, positions);
                frame5.anim.Show();
                break;
            case 6:
                frame6.Configure(circuits, underConstruction, positions);
                frame6.anim.Show();
                break;
        }

        foreach (ShowAndHideAnim anim in tournamentAnims)
            anim.Show();

        foreach (ShowAndHideAnim anim in tournamentListAnims)
            anim.Hide();



        // The list stays untouchable while the detail view is shown, and ShowList enables it
        // again.
        SwipeCol.collider.enabled = false;

        GA.API.Design.NewEvent("Torneo:Torneos:" + Selected.name.Replace(" ", string.Empty));

        returnBtn.block = false;
	}


    void ShowList()
    {
        // Every frame is hidden because the code does not store which frame was shown.
        frame3.anim.Hide();
        frame4.anim.Hide();
        frame5.anim.Hide();
        frame6.anim.Hide();

        foreach (ShowAndHideAnim anim in tournamentAnims)
            anim.Hide();

        foreach (ShowAndHideAnim anim in tournamentListAnims)
            anim.Show();

        SwipeCol.collider.enabled = true;
    }

    void HideList(OptionsController.CustomState state)
    {
        // This hides the list and disables swiping whatever state is passed.
        foreach (ShowAndHideAnim anim in tournamentListAnims)
            anim.Hide();

        SwipeCol.collider.enabled = false;
    }
}
