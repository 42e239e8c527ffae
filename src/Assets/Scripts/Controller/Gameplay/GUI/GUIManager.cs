/*
 * Runs the race overlay buttons and the end-of-race screen. Awake records the starting money,
 * wires the pause, menu, retry and share buttons, and moves the three end buttons 2 units down.
 * When GM.EndRace fires, Endrace blocks input and starts StartEndScreen. That coroutine stores the
 * best place for this circuit, updates the star total, and animates the panel, place, stars, cup
 * and coins in. ShowCup then raises the buttons, and PlusAnim pays the prize. Every button handler
 * sets LoadCircuit.levelName before loading the LoadCircuit scene.
 */
using UnityEngine;
using System.Collections;

public class GUIManager : MonoBehaviour
{

    public GameObject endGUI;

    public Collider[] collToDisable;

    public BasicButton buttonMenu;
    /// <summary>
    /// Original positions of the menu, retry and share buttons, saved before Awake lowers them;
    /// ShowCup tweens each one back to its saved y.
    /// </summary>
    Vector3 oPosBM;
    public BasicButton buttonAgain;
    Vector3 oPosBA;
    public BasicButton buttonShare;
    Vector3 oPosBS;

    /// <summary>
    /// Texture given to the share button when the race is not part of a tournament.
    /// </summary>
    public Texture buttonMenuText;
    public WheelRound wheelRound;
    public Renderer positions;

    /// <summary>
    /// Money before the race; the end coin counter starts from it, and the coin event reports the
    /// difference.
    /// </summary>
    private int startMoney;

    /* pause */
    public BasicButton buttomPause;
    public PauseMenu pauseMenu;

    public Renderer star1;
    public Renderer star2;
    public Renderer star3;

    public TextMesh coinsStart;
    public TextMesh time;
    public TextMesh timeBack;

    public GameObject backEndGame;
    public GameObject cupBack;
    private Texture cup;

    public AudioClip starSound;

    /// <summary>
    /// Folder under Resources with the place textures "1" to "6" and the "gold", "silver", "bronze"
    /// and "blank" cup textures.
    /// </summary>
    private static readonly string pathToPositionTextures = "Textures/Positions/";

    public PopupInGame popup;

    public ShowAndHideAnim[] guiEndAnimation;

    public GameObject miniMap;
    public GameObject gameGui;
    public GameObject trailer;
    // Use this for initialization
    void Awake()
    {
        GM.EndRace += Endrace;
        GM.startCircuitMoney = startMoney = Money.GameMoney;
        pauseMenu.Setup();
        buttomPause.onClick += OnPause;
        buttonMenu.onClick += OnMenuClick;
        buttonAgain.onClick += OnAgainClick;
        buttonShare.onClick += OnShareClick;

        oPosBM = buttonMenu.transform.position;
        // Each end button starts 2 units lower, so it can rise into place when the cup appears.
        buttonMenu.transform.position += Vector3.down * 2;

        oPosBS = buttonShare.transform.position;
        buttonShare.transform.position += Vector3.down * 2;

        oPosBA = buttonAgain.transform.position;
        buttonAgain.transform.position += Vector3.down * 2;
        popup.SetUp();
    }
    void OnDestroy()
    {
        GM.EndRace -= Endrace;
        buttomPause.onClick -= OnPause;
        buttonMenu.onClick -= OnMenuClick;
        buttonAgain.onClick -= OnAgainClick;
        buttonShare.onClick -= OnShareClick;
    }
    // Use this for initialization
    void Start()
    {
        endGUI.SetActive(false);

        // Outside a tournament the share button takes buttonMenuText, and OnShareClick then sets
        // the Menu start point instead of Tournament.
        if (!GM.inTournament)
        {
            buttonShare.renderer.material.mainTexture = buttonMenuText;
        }
    }

    void OnPause()
    {
        // Pause may have no handlers, so it is only invoked when it is not null.
        if (GM.Pause != null)
            GM.Pause();
    }

    void OnMenuClick()
    {
        IM.startsIn = IM.StartPoint.Configure;
        LoadCircuit.levelName = "StartGameScene";
        Application.LoadLevel("LoadCircuit");

    }
    void OnAgainClick()
    {
        // Retry passes the current scene's own name through LoadCircuit.levelName.
        LoadCircuit.levelName = Application.loadedLevelName;
        Application.LoadLevel("LoadCircuit");

    }
    void OnShareClick()
    {
        if (!GM.inTournament)
            IM.startsIn = IM.StartPoint.Menu;
        else
            IM.startsIn = IM.StartPoint.Tournament;
        LoadCircuit.levelName = "VideoScene";
        Application.LoadLevel("LoadCircuit");

    }

    void Endrace()
    {
        buttomPause.block = true;
        foreach (Collider c in collToDisable)
            c.enabled = false;

        // FarCamZoom is also only invoked when it has handlers.
        if (GM.FarCamZoom != null)
            GM.FarCamZoom(Cam.Zoom.far);

        StartCoroutine(StartEndScreen());

    }

    IEnumerator StartEndScreen()
    {
        // Formats the time with two digits for the fraction. For 75.38 s, the fraction .38 times
        // 10 is 3.8, and the "00" format rounds it to 04, giving 01:15:04.
        float tim = GM.runningTime;
        int min = (int)(tim / 60);
        int seg = (int)(tim % 60);
        float mm = (tim - (int)tim);
        string st = time.text = timeBack.text = min.ToString("00") + ":" + seg.ToString("00") + ":" + (mm * 10).ToString("00");

        wheelRound.gameObject.SetActive(false);
        star1.enabled = false;
        star2.enabled = false;
        star3.enabled = false;

        // Key for the best place on this circuit, made of the tournament name, the scene name and
        // "P". Places are 0-based, and a missing key reads as 5.
        string savedStarsID = TournamentControl.lastTournament.name + Application.loadedLevelName + "P";
        int oldPos = PlayerPrefs.GetInt(savedStarsID, 5);

        int currentPos = GM.GetPosition(GM.mainCar);

        // The stored place only ever improves. For example, stored 2 and finishing 3 keeps 2.
        int finalPosGeneral = currentPos < oldPos ? currentPos : oldPos;

        PlayerPrefs.SetInt(savedStarsID, finalPosGeneral);

        // Stars are recounted only when TournamentMode.NextUnlock is positive and this race beat
        // the stored place.
        if (TournamentMode.NextUnlock > 0)
        {
            if (currentPos < oldPos)
            {
                int stars = TournamentMode.AllStars;

                // Swaps the old place's stars for the new ones: place 0 is worth 3, place 1 is
                // worth 2, place 2 is worth 1, and the rest are worth 0. For example, going from
                // place 2 to place 0 with AllStars 10 gives 10 - 1 + 3 = 12.
                switch (oldPos)
                {

                    case 0:
                        stars -= 3;
                        break;
                    case 1:
                        stars -= 2;
                        break;
                    case 2:
                        stars -= 1;
                        break;

                }

                switch (finalPosGeneral)
                {

                    case 0:
                        stars += 3;
                        break;
                    case 1:
                        stars += 2;
                        break;
                    case 2:
                        stars += 1;
                        break;

                }
            

                // The unlock message appears only when the total grew, reached NextUnlock, and
                // that tournament's unlock flag is still 0. The flag is then set to 1, so the
                // message shows once.
                if (TournamentMode.AllStars < stars && TournamentMode.NextUnlock <= stars && PlayerPrefs.GetInt("Tournament unlocked: " + TournamentMode.NexUnlockName, 0) == 0)
                {
                    LocationText lt = LocalizationManager.GetText("torUn");
                    // Falls back to fixed text when no localized "torUn" entry exists, and breaks
                    // it at 30 characters before adding the tournament name.
                    PopupInGame.AddMessage((lt == null?"Tournament unlocked:":lt.text).StringBreaker(30) + " " + TournamentMode.NexUnlockName);
                    PlayerPrefs.SetInt("Tournament unlocked: " + TournamentMode.NexUnlockName, 1);
                }
                TournamentMode.AllStars = stars;
            }
        }
        // Reports the 1-based place and the coins gained in this race. The keys use the tournament
        // name with spaces removed and the scene name.
        GA.API.Design.NewEvent("Torneo:Torneos:"+TournamentControl.lastTournament.name.Replace(" ", string.Empty)+":"+Application.loadedLevelName+":Pos",currentPos+1);
        GA.API.Design.NewEvent("Torneo:Torneos:"+TournamentControl.lastTournament.name.Replace(" ", string.Empty)+":"+Application.loadedLevelName+":Monedas",Money.GameMoney-startMoney);

        int plusMoney = 0;
        endGUI.SetActive(true);

        // The back panel is made fully transparent, then faded back to its original alpha over 1 s
        // after a 1 s delay.
        Color backOColor = backEndGame.renderer.material.color;
        Color col = backOColor;
        col.a = 0;
        backEndGame.renderer.material.color = col;

        iTween.ColorTo(backEndGame, iTween.Hash("a",backOColor.a, "time", 1,"delay",1));

        // The cup back, time and coin text are each shrunk to zero and scaled back to their saved
        // size. The cup back comes in at 1.5 s, and the time and coins together at 2 s.
        Vector3 scale = cupBack.transform.localScale;
        cupBack.transform.localScale = Vector3.zero;
        iTween.ScaleTo(cupBack, iTween.Hash("scale",scale, "time", .5f,"delay",1.5f,"easetype",iTween.EaseType.easeOutBack));

        scale = time.transform.localScale;
        time.transform.localScale = Vector3.zero;
        iTween.ScaleTo(time.gameObject, iTween.Hash("scale",scale, "time", .2f,"delay",2,"easetype",iTween.EaseType.easeOutBack));
        
        scale = coinsStart.transform.localScale;
        coinsStart.transform.localScale = Vector3.zero;
        iTween.ScaleTo(coinsStart.gameObject, iTween.Hash("scale",scale, "time", .15f,"delay",2, "easetype", iTween.EaseType.easeOutBack));


        positions.enabled = false;

        foreach (ShowAndHideAnim sh in guiEndAnimation)
            sh.Hide();

        // One second in, the minimap and race GUI are hidden; a second later the place display is
        // turned back on to show the result.
        yield return  new WaitForSeconds(1);

        miniMap.SetActive(false);
        gameGui.SetActive(false);

        yield return new WaitForSeconds(1);
    
        positions.enabled = true;


        Vector3 oScaleItem;
        // Places 0 to 2 earn 3, 2 or 1 stars, 50, 25 or 10 coins, and a gold, silver or bronze
        // cup. Lower places get a blank cup and no prize. ShowCup later puts the cup texture into
        // the same renderer as the place image, after a delay that grows with the star count: 2.1,
        // 1.8, 1.6 or 1.4 s.
        switch (currentPos)
        {
            case 0:
                positions.material.mainTexture = Resources.Load(pathToPositionTextures + "1", typeof(Texture)) as Texture;
                star1.enabled = true;
                star2.enabled = true;
                star3.enabled = true;
                plusMoney = 50;

                oScaleItem = positions.transform.localScale;
                positions.transform.localScale = Vector3.zero;
                iTween.ScaleTo(positions.gameObject, iTween.Hash("scale", oScaleItem, "easetype", iTween.EaseType.spring, "time", 1, "delay", .2f));

                cup = Resources.Load(pathToPositionTextures + "gold", typeof(Texture)) as Texture;



                oScaleItem = star1.transform.localScale;
               
                // All the stars reuse star1's original scale. Each onstart callback plays that
                // star's particles and sound as its tween begins, 0.25 s apart.
                star1.transform.localScale = star3.transform.localScale = star2.transform.localScale = Vector3.zero;
                iTween.ScaleTo(star1.gameObject, iTween.Hash("scale", oScaleItem,"onstart","Star1Complete","onstarttarget",gameObject, "easetype", iTween.EaseType.spring, "time", .5f, "delay", 1f));
                iTween.ScaleTo(star2.gameObject, iTween.Hash("scale", oScaleItem,"onstart","Star2Complete","onstarttarget",gameObject, "easetype", iTween.EaseType.spring, "time", .5f, "delay", 1.25f));
                iTween.ScaleTo(star3.gameObject, iTween.Hash("scale", oScaleItem,"onstart","Star3Complete","onstarttarget",gameObject, "easetype", iTween.EaseType.spring, "time", .5f, "delay", 1.5f));
                
                StartCoroutine(ShowCup(2.1f));
                break;
            case 1:
                positions.material.mainTexture = Resources.Load(pathToPositionTextures + "2", typeof(Texture)) as Texture;
                star1.enabled = true;
                star2.enabled = true;

                plusMoney = 25;

                oScaleItem = positions.transform.localScale;
                positions.transform.localScale = Vector3.zero;
                iTween.ScaleTo(positions.gameObject, iTween.Hash("scale", oScaleItem, "easetype", iTween.EaseType.spring, "time", 1,"delay",.2f));

                cup = Resources.Load(pathToPositionTextures + "silver", typeof(Texture)) as Texture;

                oScaleItem = star1.transform.localScale;
                
                star2.transform.localScale = star1.transform.localScale = Vector3.zero;
                iTween.ScaleTo(star1.gameObject, iTween.Hash("scale", oScaleItem,"onstart","Star1Complete","onstarttarget",gameObject, "easetype", iTween.EaseType.spring, "time", .5f, "delay", 1f));
                iTween.ScaleTo(star2.gameObject, iTween.Hash("scale", oScaleItem,"onstart","Star2Complete","onstarttarget",gameObject, "easetype", iTween.EaseType.spring, "time", .5f, "delay", 1.25f));
                
                StartCoroutine(ShowCup(1.8f));
                break;
            case 2:
                positions.material.mainTexture = Resources.Load(pathToPositionTextures + "3", typeof(Texture)) as Texture;
                star1.enabled = true;
                plusMoney = 10;
                cup = Resources.Load(pathToPositionTextures + "bronze", typeof(Texture)) as Texture;

                oScaleItem = positions.transform.localScale;
                positions.transform.localScale = Vector3.zero;
                iTween.ScaleTo(positions.gameObject, iTween.Hash("scale", oScaleItem, "easetype", iTween.EaseType.spring, "time", 1,"delay",.2f));


                oScaleItem = star1.transform.localScale;
                star1.transform.localScale = Vector3.zero;
                iTween.ScaleTo(star1.gameObject, iTween.Hash("scale", oScaleItem,"onstart","Star1Complete","onstarttarget",gameObject, "easetype", iTween.EaseType.spring, "time", .5f, "delay", 1f));
                
                StartCoroutine(ShowCup(1.6f));
                break;
            case 3:
                positions.material.mainTexture = Resources.Load(pathToPositionTextures + "4", typeof(Texture)) as Texture;
                cup = Resources.Load(pathToPositionTextures + "blank", typeof(Texture)) as Texture;

               
                oScaleItem = positions.transform.localScale;
                positions.transform.localScale = Vector3.zero;
                iTween.ScaleTo(positions.gameObject, iTween.Hash("scale", oScaleItem, "easetype", iTween.EaseType.spring, "time", 1,"delay",.2));

                StartCoroutine(ShowCup(1.4f));
                break;
            case 4:
                positions.material.mainTexture = Resources.Load(pathToPositionTextures + "5", typeof(Texture)) as Texture;
                cup = Resources.Load(pathToPositionTextures + "blank", typeof(Texture)) as Texture;

                oScaleItem = positions.transform.localScale;
                positions.transform.localScale = Vector3.zero;
                iTween.ScaleTo(positions.gameObject, iTween.Hash("scale", oScaleItem, "easetype", iTween.EaseType.spring, "time", 1,"delay",.2));

                StartCoroutine(ShowCup(1.4f));
                break;
            default:
                positions.material.mainTexture = Resources.Load(pathToPositionTextures + "6", typeof(Texture)) as Texture;
                cup = Resources.Load(pathToPositionTextures + "blank", typeof(Texture)) as Texture;


                oScaleItem = positions.transform.localScale;
                positions.transform.localScale = Vector3.zero;
                iTween.ScaleTo(positions.gameObject, iTween.Hash("scale", oScaleItem, "easetype", iTween.EaseType.spring, "time", 1,"delay",.2));

                StartCoroutine(ShowCup(1.4f));
                break;
        }

        // Counts the coins from startMoney to the current money over 2 s. This is read before
        // PlusAnim adds the prize.
        AnimIntText coinCount = coinsStart.GetComponent<AnimIntText>();
        coinCount.Animate(startMoney, Money.GameMoney, 2);

        if (plusMoney > 0)
        {
            // Delays the prize count-up by place: 3 s for first, 2 s for second and 1.5 s for
            // third.
            float delay = 4;

            switch (currentPos)
            {

                case 0:
                    delay = 3;
                    break;
                case 1:
                    delay = 2;
                    break;
                case 2:
                    delay = 1.5f;
                    break;

            }
            StartCoroutine(PlusAnim(plusMoney, delay));
        }
        if (currentPos < oldPos && GM.tournamentProperties != null)
        {
            int starsInThisTournament = 0;
            string circuitName = GM.tournamentProperties.name;
            foreach (TournamentMode.CircuitDesc c in GM.tournamentProperties.circuits)
            {
                string giveNameID = circuitName + c.name + "P";
                if (PlayerPrefs.GetInt(giveNameID, 5) == 0)
                {
                    starsInThisTournament++;
                }
            }
        }

    }

    /// <summary>
    /// Waits the given delay, swaps the place image for the cup with a punch, and raises the three
    /// buttons 0.2 s apart. One second later it activates the trailer object.
    /// </summary>
    IEnumerator ShowCup(float delay)
    {
        yield return new WaitForSeconds(delay);

        positions.material.mainTexture = cup;
        iTween.PunchScale(positions.gameObject, iTween.Hash("amount", Vector3.one * 2));
        iTween.MoveTo(buttonMenu.gameObject, iTween.Hash("y", oPosBM.y, "time", .5f, "delay", .5f, "easetype", iTween.EaseType.easeOutBack));
        iTween.MoveTo(buttonShare.gameObject, iTween.Hash("y", oPosBS.y, "time", .5f, "delay", .7f, "easetype", iTween.EaseType.easeOutBack));
        iTween.MoveTo(buttonAgain.gameObject, iTween.Hash("y", oPosBA.y, "time", .5f, "delay", .9f, "easetype", iTween.EaseType.easeOutBack));

        yield return new WaitForSeconds(1);
        trailer.SetActive(true);
    }

    /// <summary>
    /// Credits and stores the prize at once, and only the count-up waits. For example, with 120
    /// coins and a prize of 50, money becomes 170 and the counter later runs from 120 to 170.
    /// </summary>
    IEnumerator PlusAnim(int plus, float delay)
    {

        int money = Money.GameMoney;

        Money.GameMoney += plus;
        PlayerPrefs.SetInt("Money", Money.GameMoney);

        yield return new WaitForSeconds(delay);

        AnimIntText coinCount = coinsStart.GetComponent<AnimIntText>();
        coinCount.Animate(money, money + plus, 1);
    }


    /// <summary>
    /// Called by name through the onstart option of the star tweens.
    /// </summary>
    void Star1Complete() { star1.particleSystem.Play(); audio.PlayOneShot(starSound); }
    void Star2Complete() { star2.particleSystem.Play(); audio.PlayOneShot(starSound); }
    void Star3Complete() { star3.particleSystem.Play(); audio.PlayOneShot(starSound); }



}
