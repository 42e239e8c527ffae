/*
 * Builds a race scene in code with the GUI objects that GUIManager, the pause menu, the respawn
 * button and TutorialGame read, then drives the player's car frame by frame. The tests check
 * respawn and pause, the end screen with its stars, prize and saved best place, the
 * tournament-unlock message, and the tutorial tips. Race resets static state and hands Scene to
 * Host.Race as its builder, so the fields gui, respawn and tutorial are set inside that callback.
 * Drive, EndAt and Again are the steps the tests chain: drive until a condition, force the finish
 * at a zero-based place, and reload the circuit.
 */
using UnityEngine;
using Xunit;

// Respawn and pause, the end of the race, the in-race tutorial.
public class EndRaceTests
{
	/// <summary>
	/// Set by Scene; a test that calls Race again, or Again, goes on reading these fields
	/// afterwards.
	/// </summary>
	GUIManager gui;
	ButtonRespaw respawn;
	TutorialGame tutorial;

	// The race scene with its GUI: GUIManager (pause button, pause menu, end screen, pop-up), the respawn button and the tutorial.
	void Race(int laps = 3, bool tournament = false, bool tutorialCircuit = false)
	{
		// Static fields outlive a test, so each race starts from the same values; the unlock test
		// sets its own values only after Race returns.
		TournamentMode.AllStars = -1;
		TournamentMode.NextUnlock = 1000;
		TournamentMode.NexUnlockName = null;
		IM.startsIn = IM.StartPoint.Menu;
		LoadCircuit.levelName = "Circuit43";
		// Clearing these delegates drops the handlers earlier tests added with +=, which would
		// otherwise still count respawns here.
		GM.CarBoxCollider = null;
		GM.SetWheelRotation = null;
		// The lambda ignores its gm argument and only builds the GUI, with the flags captured from
		// this call.
		Host.Race(laps, gm => Scene(tournament, tutorialCircuit, laps));
	}

	void Scene(bool tournament, bool tutorialCircuit, int laps)
	{
		GM.inTournament = tournament;
		// A one-circuit tournament on Circuit43 with tutorial set to true is what makes
		// TutorialGame run; without it the tests expect the TutorialGame to be gone.
		if (tutorialCircuit)
			TournamentControl.lastTournament = new TournamentMode.TournamentDesc { name = "Training", circuits = new[] { new TournamentMode.CircuitDesc { name = "Circuit43", laps = laps, tutorial = true } } };
		Transform cam = GameObject.Find("GUI Camera").transform;
		GameObject go = new GameObject("GUIManager");
		go.AddComponent<AudioSource>();
		gui = go.AddComponent<GUIManager>();
		gui.wheelRound = cam.GetComponentInChildren<WheelRound>();
		gui.buttomPause = Button("Pause", cam, new Vector3(6, 4, 9));
		// The pause button's collider is the one the end-screen test expects to be disabled once
		// the race ends.
		gui.collToDisable = new Collider[] { gui.buttomPause.collider };
		gui.buttonMenu = Button("Menu", cam, new Vector3(-3, -3, 9));
		gui.buttonAgain = Button("Again", cam, new Vector3(0, -3, 9));
		gui.buttonShare = Button("Share", cam, new Vector3(3, -3, 9));
		gui.buttonMenuText = new Texture2D(8, 8) { name = "menu" };

		GameObject pause = RaceScene.Child("PauseMenu", cam, new Vector3(0, 0, 8));
		gui.pauseMenu = pause.AddComponent<PauseMenu>();
		gui.pauseMenu.buttonMenu = Button("PMenu", pause.transform, new Vector3(-3, 0, 0));
		gui.pauseMenu.buttonAgain = Button("PAgain", pause.transform, new Vector3(-1, 0, 0));
		gui.pauseMenu.buttonContinue = Button("PContinue", pause.transform, new Vector3(1, 0, 0));
		gui.pauseMenu.buttonTournament = Button("PTournament", pause.transform, new Vector3(3, 0, 0));

		gui.endGUI = RaceScene.Child("End", cam, new Vector3(0, 0, 9));
		gui.backEndGame = RaceScene.Child("Back", gui.endGUI.transform, Vector3.zero);
		gui.backEndGame.AddComponent<Renderer>();
		gui.cupBack = RaceScene.Child("CupBack", gui.endGUI.transform, Vector3.up);
		gui.positions = RaceScene.Child("Position", gui.cupBack.transform, Vector3.zero).AddComponent<Renderer>();
		gui.star1 = Star("Star1", gui.endGUI.transform);
		gui.star2 = Star("Star2", gui.endGUI.transform);
		gui.star3 = Star("Star3", gui.endGUI.transform);
		gui.time = RaceScene.Child("Time", gui.endGUI.transform, Vector3.left).AddComponent<TextMesh>();
		gui.timeBack = RaceScene.Child("TimeBack", gui.endGUI.transform, Vector3.left).AddComponent<TextMesh>();
		GameObject coins = RaceScene.Child("Coins", gui.endGUI.transform, Vector3.right);
		gui.coinsStart = coins.AddComponent<TextMesh>();
		coins.AddComponent<AnimIntText>();
		gui.starSound = new AudioClip("star", 0.5f);

		GameObject popup = RaceScene.Child("Popup", cam, new Vector3(0, 3, 9));
		popup.AddComponent<ShowAndHideAnim>().dest = Vector3.up * 3;
		gui.popup = popup.AddComponent<PopupInGame>();
		gui.popup.textMessage = RaceScene.Child("Text", popup.transform, Vector3.zero).AddComponent<TextMesh>();
		gui.guiEndAnimation = new ShowAndHideAnim[] { RaceScene.Child("Hud", cam, new Vector3(0, 4, 9)).AddComponent<ShowAndHideAnim>() };
		gui.miniMap = RaceScene.Child("MiniMap", cam, Vector3.zero);
		gui.gameGui = RaceScene.Child("GameGui", cam, Vector3.zero);
		gui.trailer = RaceScene.Child("Trailer", cam, Vector3.zero);
		// Starts inactive so the end-screen test can see it switched on.
		gui.trailer.SetActive(false);

		BasicButton rb = Button("Respawn", cam, new Vector3(5, 0, 9));
		rb.gameObject.AddComponent<ShowAndHideAnim>().dest = Vector3.right * 3;
		respawn = rb.gameObject.AddComponent<ButtonRespaw>();
		respawn.button = rb;

		GameObject tut = new GameObject("Tutorial");
		tutorial = tut.AddComponent<TutorialGame>();
		tutorial.tutorialBox = RaceScene.Child("TipBox", tut.transform, Vector3.zero);
		tutorial.tutorialCoins = RaceScene.Child("TipCoins", tut.transform, Vector3.zero);
		tutorial.tutorialControl = RaceScene.Child("TipControl", tut.transform, Vector3.zero);
		tutorial.tutorialPowerUps = RaceScene.Child("TipPowerUps", tut.transform, Vector3.zero);
		tutorial.tutorialTouch = RaceScene.Child("TipTouch", tut.transform, Vector3.zero);
		tutorial.back = RaceScene.Child("TipBack", tut.transform, Vector3.zero);
		tutorial.closeButton = Button("TipClose", cam, new Vector3(0, -1, 9));
		// The tutorial test expects this collider disabled while a tip is open and enabled again
		// after Close.
		tutorial.pauseCollider = gui.buttomPause.collider;
	}

	static BasicButton Button(string name, Transform parent, Vector3 local)
	{
		GameObject go = RaceScene.Child(name, parent, local);
		go.AddComponent<BoxCollider>();
		go.AddComponent<Renderer>();
		return go.AddComponent<BasicButton>();
	}

	static Renderer Star(string name, Transform parent)
	{
		GameObject go = RaceScene.Child(name, parent, Vector3.up * 2);
		go.AddComponent<ParticleSystem>();
		return go.AddComponent<Renderer>();
	}

	static void Drive(System.Func<bool> until, float maxSeconds)
	{
		// The condition is checked before each frame and time advances by Engine.frameTime, so a
		// condition already true runs no driving frame.
		for (float t = 0; !until() && t < maxSeconds; t += Engine.frameTime)
		{
			RaceScene.HoldWheelTowardAhead();
			Engine.Frame();
		}
		// Releases the wheel and runs one frame with the mouse up, so the next tap or assertion
		// does not see it still held.
		Input.SetMouse(Vector3.zero, false);
		Engine.Frame();
	}

	// The race ends with the player at the given place, and the end screen runs for the given seconds.
	void EndAt(int place, float seconds)
	{
		Engine.Frame();
		// Places are zero-based: 0 is first, which later shows the texture "1" and then "gold".
		GM.positionsDic[GM.mainCar] = place;
		// EndRace is a delegate field, so this invokes whatever handlers are subscribed, just as a
		// real finish does.
		GM.EndRace();
		Engine.Run(seconds);
	}

	// Again: the same circuit loads anew, with what was saved.
	static void Again()
	{
		// Passing through LoadCircuit and GM.Clean before reloading, so the circuit starts fresh
		// while PlayerPrefs keep money and the best place.
		Engine.LoadLevel("LoadCircuit");
		GM.Clean();
		Engine.LoadLevel("Circuit43");
	}

	[Fact]
	public void OffTheTrackTheCarGoesBackAndPauseStopsTheRaceUntilContinue()
	{
		Race();
		Car car = GM.mainCar;
		int back = 0, continued = 0;
		// Counts a respawn only when the car sits exactly on its last checkpoint's position and
		// rotation, at zero velocity, with the wheel turned to that checkpoint's forward.
		GM.SetWheelRotation += dir =>
		{
			if (car.lastCollider == null) return;
			Transform cp = car.lastCollider.transform;
			if (car.transform.position == cp.position && car.transform.rotation == cp.rotation && car.rigidbody.velocity == Vector3.zero && dir == cp.forward) back++;
		};
		GM.Continue += () => continued++;
		// The box sits on a circle of radius 14 at angle a, and its forward (cos a, 0, sin a) is
		// tangent there, since its dot product with (sin a, 0, -cos a) is zero, so its 10-unit
		// width lies across the circle.
		float a = Mathf.PI * 0.375f;
		RaceScene.Box<BoxCollider>("Out", null, new Vector3(Mathf.Sin(a) * 14, 1, -Mathf.Cos(a) * 14), new Vector3(10, 3, 1), true, "OUT")
			.transform.rotation = Quaternion.LookRotation(new Vector3(Mathf.Cos(a), 0, Mathf.Sin(a)));
		Drive(() => back > 0, 20);
		// Unity's == is true for a destroyed object, so this holds once TutorialGame has removed
		// itself on a circuit without a tutorial.
		Assert.True(tutorial == null); // not a tutorial circuit
		Assert.Equal(1, back);
		Assert.Equal("CP01", car.lastCollider.name);

		Host.Tap(gui.buttomPause);
		Assert.True(gui.pauseMenu.gameObject.activeSelf);
		// The pause slows time to 0.0001 rather than stopping it at zero.
		Assert.Equal(0.0001f, Time.timeScale);
		Assert.Equal(0f, AudioListener.volume);
		Assert.False(gui.wheelRound.gameObject.activeSelf);
		Host.Tap(gui.pauseMenu.buttonContinue);
		Assert.False(gui.pauseMenu.gameObject.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1f, AudioListener.volume);
		Assert.True(gui.wheelRound.gameObject.activeSelf);
		Assert.Equal(1, continued);

		// RunUntil returns false if the button's local x is not below 6 within 5 seconds.
		Assert.True(Engine.RunUntil(() => respawn.transform.localPosition.x < 6, 5));
		Host.Tap(respawn.button);
		Assert.Equal(2, back);
	}

	[Fact]
	public void ACarStuckUnderTwoMetresASecondForFourSecondsIsPutBack()
	{
		Race();
		// A wall across the path keeps the car pressed against it until the slow-car rule respawns
		// it.
		RaceScene.Box<BoxCollider>("Wall", null, new Vector3(3, 1, -14), new Vector3(1, 3, 12), false);
		Car car = GM.mainCar;
		float started = 0, back = 0;
		GM.Start += () => started = Time.time;
		GM.SetWheelRotation += dir => { if (back == 0 && car.lastCollider != null && car.transform.position == car.lastCollider.transform.position) back = Time.time; };
		Drive(() => back > 0, 15);
		// Time from the race start to the first respawn; anything under 4 seconds means the car
		// was put back too early.
		Assert.True(back - started > 4);
	}

	[Fact]
	public void PauseMenuLeavesForTheMenuAndShowsTheTournamentButtonOnlyInATournament()
	{
		Race();
		Engine.Frame();
		Host.Tap(gui.buttomPause);
		Assert.False(gui.pauseMenu.buttonTournament.gameObject.activeSelf);
		// Set to Configure first so the assertion below shows that the pause menu's Menu wrote
		// Menu.
		IM.startsIn = IM.StartPoint.Configure;
		Host.Tap(gui.pauseMenu.buttonMenu);
		Assert.Equal("LoadCircuit", Application.loadedLevelName);
		Assert.Equal("StartGameScene", LoadCircuit.levelName);
		Assert.Equal(IM.StartPoint.Menu, IM.startsIn);
		Assert.Equal(1f, Time.timeScale);

		// Each Race builds a new scene, so gui now refers to this race's pause menu.
		Race(tournament: true);
		Engine.Frame();
		Host.Tap(gui.buttomPause);
		Host.Tap(gui.pauseMenu.buttonTournament);
		Assert.Equal("StartGameScene", LoadCircuit.levelName);
		Assert.Equal(IM.StartPoint.Tournament, IM.startsIn);
		Assert.Equal(1f, AudioListener.volume);

		Race();
		Engine.Frame();
		Host.Tap(gui.buttomPause);
		// Cleared so the assertion shows that Again set the level name itself.
		LoadCircuit.levelName = null;
		Host.Tap(gui.pauseMenu.buttonAgain);
		Assert.Equal("Circuit43", LoadCircuit.levelName);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void TheEndScreenShowsTheRaceAndAgainLoadsTheCircuit()
	{
		// With 0 laps the race ends within the 10 seconds driven.
		Race(laps: 0);
		bool ended = false;
		GM.EndRace += () => ended = true;
		Drive(() => ended, 10);
		Assert.True(ended);
		int place = GM.GetPosition(GM.mainCar);
		Engine.Run(7);

		Assert.True(gui.buttomPause.block);
		Assert.InRange(Camera.main.transform.position.y - GM.mainCar.transform.position.y, 1.2f, 1.3f); // Cam at its far distance (2.5, half of it above)
		Assert.False(gui.buttomPause.collider.enabled);
		Assert.False(gui.wheelRound.gameObject.activeSelf);
		Assert.Matches(@"^\d\d:\d\d:\d\d$", gui.time.text);
		// The saved place uses the same zero-based numbering as GetPosition.
		Assert.Equal(place, PlayerPrefs.GetInt("NULLCircuit43P"));
		// Worked case: place 1 reads "silver"; places 3 to 5 read "blank".
		Assert.Equal(new[] { "gold", "silver", "bronze", "blank", "blank", "blank" }[place], gui.positions.material.mainTexture.name);
		Assert.Equal(Money.GameMoney.ToString(), gui.coinsStart.text);
		Assert.Equal(0f, SoundEffectsStatic.Volume);
		// The position event carries a one-based place, so place 0 is sent as 1.
		Assert.True(GA.API.Design.Events.Exists(e => e.Name == "Torneo:Torneos:NULL:Circuit43:Pos" && e.Value == place + 1));
		Assert.True(GA.API.Design.Events.Exists(e => e.Name == "Torneo:Torneos:NULL:Circuit43:Monedas" && e.HasValue));
		Assert.Equal(-3f, gui.buttonAgain.transform.localPosition.y, 2);
		Assert.True(gui.trailer.activeSelf);
		LoadCircuit.levelName = null;
		Host.Tap(gui.buttonAgain);
		Assert.Equal("LoadCircuit", Application.loadedLevelName);
		Assert.Equal("Circuit43", LoadCircuit.levelName);
		Assert.Equal(1f, SoundEffectsStatic.Volume);
	}

	[Fact]
	public void StarsAndPrizeGoByPlaceAndTheBestPlaceIsKept()
	{
		Race();
		// Place 2 gives 1 star and 10 coins, 1 gives 2 and 25, 3 gives none, and 0 gives 3 and 50;
		// best keeps the lowest place so far: 2, then 1, still 1 after the 3, then 0.
		int[] places = { 2, 1, 3, 0 }, stars = { 1, 2, 0, 3 }, prize = { 10, 25, 0, 50 }, best = { 2, 1, 1, 0 };
		for (int i = 0; i < places.Length; i++)
		{
			if (i > 0) Again();
			int money = Money.GameMoney;
			EndAt(places[i], 2.2f);
			Assert.Equal(stars[i], (gui.star1.enabled ? 1 : 0) + (gui.star2.enabled ? 1 : 0) + (gui.star3.enabled ? 1 : 0));
			// After 2.2 seconds the place shows as a one-based number; after 4.5 more seconds it
			// becomes a medal, as the line after the loop checks.
			Assert.Equal((places[i] + 1).ToString(), gui.positions.material.mainTexture.name);
			Assert.Equal(money + prize[i], Money.GameMoney);
			// Each prize is saved to PlayerPrefs at once, not only held in memory.
			Assert.Equal(Money.GameMoney, PlayerPrefs.GetInt("Money"));
			Assert.Equal(best[i], PlayerPrefs.GetInt("NULLCircuit43P"));
		}
		Engine.Run(4.5f);
		Assert.Equal("gold", gui.positions.material.mainTexture.name);
		Assert.Equal(Money.GameMoney.ToString(), gui.coinsStart.text);
		Host.Tap(gui.buttonShare);
		Assert.Equal("VideoScene", LoadCircuit.levelName);
	}

	[Fact]
	public void TheTournamentUnlockedMessageShowsOnceWhenTheNewStarsReachTheNextTournament()
	{
		Race();
		TournamentMode.AllStars = 0;
		TournamentMode.NextUnlock = 2;
		TournamentMode.NexUnlockName = "Desert";
		// Stars count only above the circuit's best: place 2 adds 1, place 1 raises 1 to 2, place
		// 0 raises 2 to 3, so AllStars goes 0 to 1 to 2 to 3.
		int[] allStars = { 1, 2, 3 }, places = { 2, 1, 0 };
		// The message shows only on the race where AllStars reaches NextUnlock (2), not again at
		// 3.
		bool[] shown = { false, true, false };
		for (int i = 0; i < places.Length; i++)
		{
			if (i > 0) Again();
			EndAt(places[i], 0);
			Assert.Equal(allStars[i], TournamentMode.AllStars);
			Assert.Equal(shown[i], gui.popup.gameObject.activeSelf);
			Assert.Equal(shown[i] ? "Tournament unlocked: Desert" : "", gui.popup.textMessage.text);
		}
		Engine.Run(6);
		Host.Tap(gui.buttonMenu);
		Assert.Equal("StartGameScene", LoadCircuit.levelName);
		// The end screen's Menu leads to Configure, unlike the pause menu's Menu, which leads to
		// Menu.
		Assert.Equal(IM.StartPoint.Configure, IM.startsIn);
	}

	[Fact]
	public void TheTutorialCircuitShowsItsTipsAndCloseResumes()
	{
		Race(tutorialCircuit: true);
		Engine.Frame();
		Assert.True(Engine.RunUntil(() => tutorial.tutorialTouch.activeSelf, 5));
		// A tip slows time to 0.001 and turns sound down to 0.1 instead of stopping them.
		Assert.Equal(0.001f, Time.timeScale);
		Assert.Equal(0.1f, AudioListener.volume);
		Assert.False(gui.buttomPause.collider.enabled);
		Host.Tap(tutorial.closeButton);
		Assert.False(tutorial.tutorialTouch.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1f, AudioListener.volume);
		Assert.True(gui.buttomPause.collider.enabled);

		Drive(() => tutorial.tutorialControl.activeSelf, 5);
		Assert.True(tutorial.back.activeSelf);
		Host.Tap(tutorial.closeButton);
		Transform car = GM.mainCar.transform;
		// A coin-sized trigger placed on the car so the next frames pick it up and raise the coin
		// tip.
		RaceScene.Box<BoxCollider>("Coin", null, car.position, new Vector3(0.4f, 1, 0.4f), true, "C").transform.rotation = car.rotation;
		Drive(() => tutorial.tutorialCoins.activeSelf, 2);
		// Exactly one coin: the one just picked up.
		Assert.Equal(1, Money.GameMoney);
		Host.Tap(tutorial.closeButton);
		// The first box, then the first effect the player's car takes (a turbo power-up, used).
		GM.powerUps = new[] { Engine.Prefab("PowerUps/Turbo", go => { go.AddComponent<PowerUpActive>(); go.AddComponent<TurboPUUser>(); }) };
		RaceScene.Box<BoxCollider>("Box", null, car.position, Vector3.one, true, "PU").gameObject.AddComponent<PowerUpIten>();
		Drive(() => tutorial.tutorialPowerUps.activeSelf, 2);
		Assert.True(tutorial.tutorialPowerUps.activeSelf);
		Host.Tap(tutorial.closeButton);
		Drive(() => GM.mainCar.HavePowerUp, 3);
		GM.mainCar.UsePowerUp();
		Assert.True(tutorial.tutorialBox.activeSelf && !tutorial.tutorialPowerUps.activeSelf);
		Host.Tap(tutorial.closeButton);
		Assert.False(tutorial.back.activeSelf);
		Assert.False(tutorial.tutorialTouch.activeSelf || tutorial.tutorialControl.activeSelf || tutorial.tutorialCoins.activeSelf || tutorial.tutorialBox.activeSelf);

		// The settings' tutorial switch off: no tip.
		Race(tutorialCircuit: true);
		// Set after Race but before the first frame, which is early enough for TutorialGame to
		// remove itself.
		PlayerPrefs.SetInt("ShowTutorial", 0);
		Engine.Frame();
		Assert.True(tutorial == null);
	}

	[Fact]
	public void TheTouchTipIsSkippedWhenThePlayerAlreadyTouchesTheWheel()
	{
		Race(tutorialCircuit: true);
		bool touchTip = false;
		Engine.Frame();
		// touchTip latches: |= keeps it true if the touch tip showed on any checked frame, even if
		// it is later closed.
		Drive(() => (touchTip |= tutorial.tutorialTouch.activeSelf) || tutorial.tutorialControl.activeSelf, 6);
		// Drive holds the wheel on every frame, so the player is touching it before the touch tip
		// would appear.
		Assert.False(touchTip);
		Assert.True(tutorial.tutorialControl.activeSelf);
	}
}
