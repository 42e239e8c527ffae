/*
 * Tests the 2D front end: the splash, the loading screen, the main menu and its settings, coin
 * store, pop-ups, tournament screen and localization. Each test registers the levels it needs with
 * Engine, loads one, advances time and taps BasicButtons through Host, then checks texts, active
 * objects, PlayerPrefs and the loaded level name. BuildMenu assembles StartGameScene in code and
 * wires its screens into an IM component, returning handles in a Menu record. Fresh resets the
 * shared statics before and after each test.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Prime31;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Splash and loading, main menu, settings, localization and the menu's joins.
public class MenuTests : IDisposable
{
	public MenuTests() { Fresh(); }
	/// <summary>
	/// After the reset, LocalizationManager.Init runs once more.
	/// </summary>
	public void Dispose() { Fresh(); LocalizationManager.Init(); }

	static void Fresh()
	{
		Host.Fresh();
		// Sets to null every public static field of IM whose type is a delegate, so no callback
		// hooked during an earlier test is kept.
		foreach (FieldInfo f in typeof(IM).GetFields(BindingFlags.Public | BindingFlags.Static))
			if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
		// The menu opens at Menu unless a test sets another start point; the garage part type
		// starts at Chasis.
		IM.startsIn = IM.StartPoint.Menu;
		OptionsController.canInteractuate = true;
		CustomPart.PartType = CustomPart.TypeOf.Chasis;
		// TournamentController's private static Exist flag goes back to false through reflection.
		typeof(TournamentController).GetField("Exist", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
	}

	static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		// Unlike the 3D tests' helper, x and y here are local to the parent.
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static T Add<T>(string name, Transform parent = null) where T : Component { return Go(name, parent).AddComponent<T>(); }
	static TextMesh Text(string name, Transform parent, string text = "") { TextMesh t = Add<TextMesh>(name, parent); t.text = text; return t; }
	/// <summary>
	/// Adds a Renderer, so the object's renderer can be read, enabled and coloured.
	/// </summary>
	static Transform Shown(string name, Transform parent) { GameObject go = Go(name, parent); go.AddComponent<Renderer>(); return go.transform; }

	// A button on the GUI camera's screen at (x, y); off screen unless placed.
	static BasicButton Btn(string name, Transform parent, float x = 0, float y = -20)
	{
		// The default y of -20 lies outside the GUI camera's view, which at orthographic size 5
		// around y 0 spans -5 to 5 when the parents sit at the origin, so an unplaced button
		// cannot be hit by a screen tap.
		GameObject go = Go(name, parent, x, y);
		go.AddComponent<BoxCollider>();
		go.AddComponent<Renderer>();
		return go.AddComponent<BasicButton>();
	}

	/// <summary>
	/// Handles into the built menu. The level builder writes them on every load, so after a reload
	/// they point at the new objects.
	/// </summary>
	class Menu { public IM im; public MainMenu main; public ConfigManager config; public BuyPopUpManager buy; public PopUpBasic popUp; public OptionsController options; public InterfaceMenu face; public Transform bike; }

	// The menu scene (level "StartGameScene") with the objects IM and its screens look up.
	static Menu BuildMenu(params TournamentMode.TournamentDesc[] tours)
	{
		// Prefabs and an empty LoadCircuit level, so the quick race and circuit selection can load
		// it.
		RaceScene.RegisterPrefabs();
		Engine.RegisterLevel("LoadCircuit", () => { });
		Menu m = new Menu();
		// This builder runs on each load of StartGameScene, so reloading the level makes fresh
		// objects and rewrites the fields of m.
		Engine.RegisterLevel("StartGameScene", () =>
		{
			Add<LanguagesTest>("Languages");
			Camera gui = Add<Camera>("GUI Camera");
			// GUI camera at z -10 with orthographic size 5, seeing y -5 to 5; the buttons are
			// placed inside that range.
			gui.transform.position = new Vector3(0, 0, -10);
			gui.orthographic = true;
			gui.orthographicSize = 5;

			MainMenu main = m.main = Add<MainMenu>("MainMenu");
			Transform mt = main.transform;
			main.logo = Go("Logo", mt, 0, 3);
			main.QuickRaceButton = Btn("QuickRace", mt, 0, -4);
			main.buttonApp = Btn("App", mt, -5, 4); main.buttonGP = Btn("GP", mt, -3, 4); main.buttonBB = Btn("BB", mt, -1, 4);
			main.buttonCoins = Btn("Coins", mt, 3, 4); main.buttonConfig = Btn("Config", mt, 5, 4);

			ConfigManager c = m.config = Add<ConfigManager>("Config");
			Transform ct = c.transform;
			c.buttonClose = Btn("Close", ct, -5, 2); c.buttonBack = Btn("Back", ct, -3, 2);
			c.buttonCredits = Btn("Credits", ct, -1, 2); c.buttonGameCenter = Btn("GameCenter", ct, 1, 2);
			// The tutorial switch is only a BoxCollider, which Host.Tap taps directly.
			c.backTutorial = Go("Tutorial", ct, 3, 2).AddComponent<BoxCollider>();
			// The credits, their text and their renderer are one object.
			c.configs = Go("Configs", ct); c.credits = c.textCredits = c.rendererCredits = Go("Credits", ct);
			c.upperCredits = Go("Upper", ct, 0, 10).transform; c.downCredit = Go("Down", ct, 0, -10).transform;
			c.cameraCredits = Go("CreditsCamera");
			// The switch handle moves between A and B: the settings test finds it on B with the
			// tutorial on, and on A after switching it off.
			c.handler = Go("Handler", ct); c.handlerA = Go("A", ct, 2.5f, 1).transform; c.handlerB = Go("B", ct, 3.5f, 1).transform;
			c.textOn = Shown("On", ct).gameObject; c.textOff = Shown("Off", ct).gameObject;
			c.selectedColor = Color.green;

			BuyPopUpManager b = m.buy = Add<BuyPopUpManager>("BuyCoins");
			b.buttonClose = Btn("Close", b.transform, -5, 0);
			b.buttonPK01 = Btn("PK01", b.transform, -3, 0); b.buttonPK02 = Btn("PK02", b.transform, -1, 0); b.buttonPK03 = Btn("PK03", b.transform, 1, 0);
			b.moneyText = Text("Money", b.transform); b.myMoneyText = Text("MyMoney", b.transform);

			PopUpBasic p = m.popUp = Add<PopUpBasic>("PopUp");
			p.iconNoMoney = Shown("NoMoney", p.transform).renderer; p.iconOK = Shown("OK", p.transform).renderer;
			p.popupMessage = Text("Message", p.transform); p.popupMessageShadow = Text("Shadow", p.transform);
			p.back = Shown("Back", p.transform).gameObject; p.popUpAnchor = Go("Anchor", p.transform);

			// The tournament screen: a list slot per given tournament (the list left inactive if none) and one 3-circuit frame.
			CameraMovement camMove = Add<CameraMovement>("CameraMovement");
			TournamentControl tc = Add<TournamentControl>("Tournaments");
			Transform tt = tc.transform;
			GameObject list = Go("TournamentContainer", tt);
			// The list starts inactive, and each tournament adds a child named after it with a
			// Locked child.
			list.SetActive(false);
			foreach (TournamentMode.TournamentDesc t in tours) Go("Locked", Go(t.name, list.transform).transform);
			Swipe swipe = list.AddComponent<Swipe>();
			swipe.cam = gui;
			swipe.ColliderDetection = true;
			// The SwipeCol button also serves as the list's SwipeControl mouse collider.
			tc.SwipeCol = Btn("SwipeCol", Go("List", tt).transform);
			list.GetComponent<SwipeControl>().mouseColl = tc.SwipeCol.collider;
			tc.ModeTournaments = tc.TournamentName = Go("Screens", tt);
			// With no tournaments, SwipeTournaments falls back to the screens object instead of
			// the empty list.
			tc.SwipeTournaments = tours.Length > 0 ? list : tc.ModeTournaments;
			tc.stars = Text("Stars", tt); tc.tournamentTitle = Text("Title", tt); tc.startLevel = Text("Level", tt); tc.buttonTitle = Text("Name", tt);
			(tc.tournamentMode = swipe.GetComponent<TournamentMode>()).tournaments = tours;
			tc.returnBtn = Btn("Return", tt);
			tc.badge = Add<TutorialBadge>("Badge", tt);
			ShowAndHideAnim fa = Add<ShowAndHideAnim>("Frame", tt);
			// The frame's hidden position is y 20: the tournament test finds frame3 at y 20 on a
			// plain menu load and at 0 after a tournament race.
			fa.dest = new Vector3(0, 20, 0);
			// One frame object stands for frame3 to frame6. Its three circuit buttons use the same
			// Marks renderer for position and all three stars.
			TournamentFrame f = tc.frame3 = tc.frame4 = tc.frame5 = tc.frame6 = fa.gameObject.AddComponent<TournamentFrame>();
			f.frames = new TournamentFrame.Frame[3];
			for (int i = 0; i < 3; i++)
			{
				BasicButton cb = Btn("Circuit" + i, f.transform);
				Renderer r = Shown("Marks", cb.transform).renderer;
				f.frames[i] = new TournamentFrame.Frame { buttonFrame = cb, frame = cb.renderer, position = r, star1 = r, star2 = r, star3 = r };
			}
			// Empty arrays, so there are no list or tournament animations to run.
			tc.tournamentListAnims = tc.tournamentAnims = new ShowAndHideAnim[0];

			OptionsController o = m.options = Add<OptionsController>("Garage");
			Transform ot = o.transform;
			// The custom, stats and rider menus share one object, and all tab and part buttons
			// below share one collider.
			o.menuCustom = o.menuStats = o.menuCharacters = Go("Menus", ot);
			o.partChasis = Go("Chasis", ot); o.partWheels = Go("Wheels", ot); o.partEscape = Go("Escape", ot);
			o.MainCameraControl = camMove; o.ControlTorneo = tc; o.MyCam = gui;
			o.Return = Btn("Return", ot, -5, -2);
			o.ToRun = Btn("ToRun", ot, 0, -2);
			o.ToRun.gameObject.AddComponent<ShowAndHideAnim>();
			Text("text", o.ToRun.transform); Text("textShadow", o.ToRun.transform);
			o.buttonCustomize = o.buttonStats = o.buttonCharacter = o.CustomWheels = o.CustomChasis = o.CustomEscape = Btn("Tabs", ot);
			o.UpgradeAcc = o.UpgradeSpeed = o.UpgradeTurbo = Btn("Upgrade", ot);
			o.collMoto = o.collItens = Add<BoxCollider>("Colls", ot);

			InterfaceMenu face = m.face = Add<InterfaceMenu>("Interface");
			face.controller = o;
			face.returnButton = Add<ShowAndHideAnim>("Return", face.transform); face.money = Add<ShowAndHideAnim>("Money", face.transform);
			face.menuButtons = Go("MenuButtons", face.transform);

			// Inactive upgrades with one level marker for all three kinds and one price text of
			// 100.
			GameObject up = Go("Upgrades");
			up.SetActive(false);
			BuyUpgrade u = up.AddComponent<BuyUpgrade>();
			u.uSpeed = u.uAcc = u.uTurbo = new[] { Shown("Level1", up.transform) };
			u.UpgradeAcc = u.UpgradeSpeed = u.UpgradeTurbo = Go("Prices", up.transform).transform;
			Text("Price", u.UpgradeAcc, "100");

			// A bike with six named pivots; its children carry the part tags that the saved-game
			// test reads.
			m.bike = Go("BasicMoto").transform;
			foreach (string part in new[] { "pivot_master", "manubrio", "pivot_rueda_DI", "pivot_rueda_DR", "pivot_rueda_TI", "pivot_rueda_TD" }) Go(part, m.bike);

			// IM is added last, once every screen it is given exists; its coin text is a root
			// TextMesh.
			IM im = m.im = Add<IM>("IM");
			im.popUp = p; im.mainMenu = main; im.interfaceMenu = face; im.tournamentControl = tc; im.camMove = camMove;
			im.configManager = c; im.buyManager = b; im.upgrades = u; im.basicMoto = m.bike; im.money = Text("Coins", null);
		});
		Engine.LoadLevel("StartGameScene");
		return m;
	}

	// Logos fade, the second logo shows, the menu loads; "Loading..." animates and a tap loads the level.
	[Fact]
	public void SplashFadesIntoTheMenuAndLoadingLoadsTheChosenLevel()
	{
		// Filled by the level builders when their levels load.
		GameObject second = null, button = null;
		TextMesh text = null;
		Engine.RegisterLevel("Logos", () =>
		{
			Add<LogosManager>("Logos").logoCN = second = Go("LogoCN");
			Add<OmnitureiOS>("Omniture");
			Add<TournamentController>("TournamentController");
		});
		// StartGameScene carries its own TournamentController, yet after it loads only the one
		// from Logos is found.
		Engine.RegisterLevel("StartGameScene", () => Add<TournamentController>("TournamentController"));
		Engine.RegisterLevel("LoadCircuit", () =>
		{
			LoadCircuit lc = Add<LoadCircuit>("LoadCircuit");
			lc.button = button = Go("Button");
			text = lc.text = Text("Text", lc.transform, "Loading");
		});
		Engine.RegisterLevel("Circuit7", () => { });

		Engine.LoadLevel("Logos");
		TournamentController first = Object.FindObjectOfType<TournamentController>();
		// At 3.9 s the fade alpha is between 0.6 and 1, the second logo is hidden, and the second
		// component added to Logos has already been destroyed.
		Engine.Run(3.9f);
		iTween.CameraFade fade = iTween.CameraFadeAdd().GetComponent<iTween.CameraFade>();
		Assert.InRange(fade.alpha, 0.6f, 1f);
		Assert.False(second.activeSelf);
		Assert.Null(Object.FindObjectOfType<OmnitureiOS>());
		// One second later, the second logo shows and the fade alpha is 0.
		Engine.Run(1f);
		Assert.True(second.activeSelf);
		Assert.Equal(0f, fade.alpha);
		// The menu level loads within 5 more seconds, at about 9 s of game time.
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "StartGameScene", 5f));
		Assert.InRange(Time.time, 8.9f, 9.2f);
		Engine.Frame();
		Assert.Equal(new[] { first }, Object.FindObjectsOfType<TournamentController>());

		// Loading the LoadCircuit level clears GM.EndRace.
		LoadCircuit.levelName = "Circuit7";
		GM.EndRace = () => { };
		Engine.LoadLevel("LoadCircuit");
		Assert.Null(GM.EndRace);
		Engine.Run(0.25f);
		Assert.True(button.activeSelf);
		// The text gains a dot every 0.5 s, up to three, and then starts over.
		List<string> texts = new List<string> { text.text };
		for (int i = 0; i < 4; i++) { Engine.Run(0.5f); texts.Add(text.text); }
		Assert.Equal(new[] { "Loading", "Loading.", "Loading..", "Loading...", "Loading" }, texts);
		// Space is pressed for one frame: 0.15 s later the loading level is still shown, and 0.1 s
		// after that Circuit7 is loaded.
		Input.SetKey(KeyCode.Space, true);
		Engine.Frame();
		Input.SetKey(KeyCode.Space, false);
		Engine.Run(0.15f);
		Assert.Equal("LoadCircuit", Application.loadedLevelName);
		Engine.Run(0.1f);
		Assert.Equal("Circuit7", Application.loadedLevelName);
		Assert.Equal(0, Engine.errors);
	}

	// Only a tap of 0.1 to 0.5 s skips the logos.
	[Fact]
	public void SplashSkipsOnlyOnAShortTap()
	{
		Engine.RegisterLevel("Logos", () => Add<LogosManager>("Logos").logoCN = Go("LogoCN"));
		Engine.RegisterLevel("StartGameScene", () => { });
		// A Spanish device; 0.2 s after the logos load, LocalizationManager uses Spanish.
		Application.systemLanguage = SystemLanguage.Spanish;
		Engine.LoadLevel("Logos");
		Engine.Run(0.2f);
		Assert.Equal(SystemLanguage.Spanish, LocalizationManager.UseLanguage);
		// Each press is held for held + 0.01 s, then followed by 0.3 s. A 0.01 s tap and a 0.61 s
		// hold leave the logos up, and the 0.21 s tap skips them. Time adds up to 0.2 + 0.31 +
		// 0.91 + 0.51 = 1.93 s, within the checked 1.4 to 2.1 s.
		foreach (float held in new[] { 0f, 0.6f, 0.2f })
		{
			Assert.Equal("Logos", Application.loadedLevelName);
			Input.SetMouse(new Vector3(500, 400, 0), true);
			Engine.Run(held + 0.01f);
			Input.SetMouse(new Vector3(500, 400, 0), false);
			Engine.Run(0.3f);
		}
		Assert.Equal("StartGameScene", Application.loadedLevelName);
		Assert.InRange(Time.time, 1.4f, 2.1f);
	}

	// IM sets the menu up from the saved game; the store buttons and the quick race.
	[Fact]
	public void MenuShowsTheSavedGameAndQuickRaceLoadsCircuit43()
	{
		// A saved game with 1234 coins, the CHS-002 chasis and a chosen rider; inTournament is set
		// so the quick race can be seen clearing it.
		PlayerPrefs.SetInt("Money", 1234);
		PlayerPrefs.SetString("MyChasis", "CHS-002");
		PlayerPrefs.SetString("SelectedChar", "Penny");
		GM.inTournament = true;
		Menu m = BuildMenu();
		Engine.Run(2.5f);

		// Money is padded to seven digits: 1234 shows as 0001234.
		Assert.Equal("0001234", m.im.money.text);
		// The three saved ints ANDed together must give 1, as they do when each is saved as 1.
		Assert.Equal(1, PlayerPrefs.GetInt("WHL-003") & PlayerPrefs.GetInt("ESC-004") & PlayerPrefs.GetInt("Skips"));
		Assert.Equal("Penny", RaceCharracterSelection.CharracterName);
		List<string> parts = new List<string>();
		// The bike's children carry the tags of the fitted parts: the saved chasis, ESC-001 and,
		// on pivot_rueda_DI, WHL-001_FR.
		foreach (Transform t in m.bike) parts.Add(t.tag);
		Assert.Contains("CHS-002", parts);
		Assert.Contains("ESC-001", parts);
		Assert.Equal("WHL-001_FR", m.bike.FindChild("pivot_rueda_DI").GetChild(0).tag);
		Assert.False(m.face.gameObject.activeSelf);

		Host.Tap(m.main.buttonApp);
		Assert.Equal("https://apps.example/ios/racing-game", Application.lastURL);
		// Quick race: 0.4 s after the tap the menu is still loaded; 0.2 s later LoadCircuit is
		// loaded for Circuit43, with inTournament cleared.
		Host.Tap(m.main.QuickRaceButton);
		Engine.Run(0.4f);
		Assert.Equal("StartGameScene", Application.loadedLevelName);
		Assert.Equal(0, Engine.errors);
		Engine.Run(0.2f);
		Assert.Equal("LoadCircuit", Application.loadedLevelName);
		Assert.Equal("Circuit43", LoadCircuit.levelName);
		Assert.False(GM.inTournament);
	}

	// After a race the menu goes back to the tournament only if the race was one (else to the main menu).
	[Fact]
	public void MenuOpensTheTournamentOnlyAfterATournamentRace()
	{
		IM.startsIn = IM.StartPoint.Tournament;
		// Two tournaments, Cup0 and Cup1, each with three circuits, starting at Circuit4 and
		// Circuit5.
		TournamentMode.TournamentDesc[] tours = new TournamentMode.TournamentDesc[2];
		for (int i = 0; i < 2; i++)
			tours[i] = new TournamentMode.TournamentDesc { name = "Cup" + i, id = "Cup" + i, circuits = new[] { new TournamentMode.CircuitDesc { name = "Circuit" + (4 + i) }, new TournamentMode.CircuitDesc { name = "Circuit7" }, new TournamentMode.CircuitDesc { name = "Circuit8" } } };
		TournamentControl.lastTournament = new TournamentMode.TournamentDesc { name = "Cup1" }; // the last menu's own copy, as after a scene load
		Menu m = BuildMenu(tours);
		// Started at Tournament but with inTournament false: the interface stays hidden, the title
		// is empty and frame3 stays at its hidden y of 20.
		Engine.Run(1.5f);
		Assert.False(m.face.gameObject.activeSelf);
		TournamentControl tc = m.im.tournamentControl;
		Assert.Equal("", tc.tournamentTitle.text);
		Assert.Equal(20f, tc.frame3.transform.localPosition.y);

		GM.inTournament = true;
		// After a tournament race, the reload shows the last tournament: the title is Cup1, frame3
		// is at y 0 and its first frame is textured with Cup1's first circuit, Circuit5.
		Engine.LoadLevel("StartGameScene");
		Engine.Run(2f);
		// The reload rebuilt the scene, so tc is read again.
		tc = m.im.tournamentControl;
		Assert.Equal("Cup1", tc.tournamentTitle.text);
		Assert.Equal("0/9", tc.startLevel.text);
		Assert.Equal(0f, tc.frame3.transform.localPosition.y);
		Assert.Equal("Circuit5", tc.frame3.frames[0].frame.material.mainTexture.name);
		Assert.True(m.face.money.gameObject.activeSelf);
		Assert.Equal(0, Engine.errors);
	}

	// A message shows its text, broken into lines, and icon, then hides and gives the input back.
	[Fact]
	public void PopUpShowsTheMessageThenHidesAndGivesInputBack()
	{
		Menu m = BuildMenu();
		Engine.Run(2f);
		Assert.False(m.popUp.gameObject.activeSelf);
		// Input is blocked before the message so that its return can be checked.
		OptionsController.canInteractuate = false;
		IM.ShowPopUp(PopUpBasic.PredefMessage.BuyFailed);
		Engine.Frame();
		Assert.True(m.popUp.gameObject.activeSelf);
		Assert.Equal("Sorry, your purchase\nfailed!", m.popUp.popupMessage.text);
		Assert.True(m.popUp.iconNoMoney.enabled && !m.popUp.iconOK.enabled);
		// The pop-up is still up at 1.4 s and gone by 1.9 s, and input is allowed again.
		Engine.Run(1.4f);
		Assert.True(m.popUp.gameObject.activeSelf);
		Engine.Run(0.5f);
		Assert.False(m.popUp.gameObject.activeSelf);
		Assert.True(OptionsController.canInteractuate);

		IM.ShowPopUp(PopUpBasic.PredefMessage.Congratulations);
		Assert.Equal("Congratulations on\nyour purchase!", m.popUp.popupMessageShadow.text);
		Assert.True(m.popUp.iconOK.enabled && !m.popUp.iconNoMoney.enabled);
		Assert.Equal(0, Engine.errors);
	}

	// The tutorial switch is saved; credits scroll, back returns, close hides.
	[Fact]
	public void SettingsSwitchTheTutorialAndShowTheCredits()
	{
		Menu m = BuildMenu();
		Engine.Run(2.5f);
		ConfigManager c = m.config;
		// A fresh menu saves the tutorial as on (1), with the handle at B.
		Assert.Equal(1, PlayerPrefs.GetInt("ShowTutorial"));
		Host.Tap(m.main.buttonConfig);
		Engine.Run(0.3f);
		Assert.True(c.gameObject.activeSelf && c.configs.activeSelf);
		Assert.Equal(c.handlerB.position, c.handler.transform.position);

		// Tapping the switch saves 0, moves the handle to A and colours the Off text with
		// selectedColor.
		Host.Tap(c.backTutorial);
		Engine.Run(0.3f);
		Assert.Equal(0, PlayerPrefs.GetInt("ShowTutorial"));
		Assert.Equal(c.handlerA.position, c.handler.transform.position);
		Assert.Equal(c.selectedColor, c.textOff.renderer.material.color);

		// The credits replace the settings and show Back; after 1.3 s the credits camera is
		// between y 10 and 12.4.
		Host.Tap(c.buttonCredits);
		Engine.Run(1.3f);
		Assert.True(c.credits.activeSelf && c.buttonBack.gameObject.activeSelf && !c.configs.activeSelf);
		Assert.InRange(c.cameraCredits.transform.position.y, 10f, 12.4f);
		Host.Tap(c.buttonBack);
		Engine.Run(0.3f);
		Assert.True(c.configs.activeSelf && !c.credits.activeSelf && !c.buttonBack.gameObject.activeSelf);
		Host.Tap(c.buttonClose);
		Engine.Run(0.3f);
		Assert.False(c.gameObject.activeSelf);

		// The 0 survives a reload of the menu.
		Engine.LoadLevel("StartGameScene");
		Engine.Frame();
		Assert.Equal(0, PlayerPrefs.GetInt("ShowTutorial"));
		Assert.Equal(0, Engine.errors);
	}

	// A Spanish device gets the Spanish texts and store link; messages break into lines.
	[Fact]
	public void SpanishDeviceGetsSpanishTextsLinksAndBrokenMessages()
	{
		Application.systemLanguage = SystemLanguage.Spanish;
		// Starting at Configure shows the interface's return button.
		IM.startsIn = IM.StartPoint.Configure;
		Menu m = BuildMenu();
		Engine.Run(2.5f);
		Assert.True(m.face.returnButton.gameObject.activeSelf);
		TextMesh run = m.options.ToRun.transform.FindChild("text").GetComponent<TextMesh>();
		// The garage's next button reads Siguiente and becomes Listo once tapped.
		Assert.Equal("Siguiente", run.text);
		Host.Tap(m.options.ToRun);
		Assert.Equal("Listo", run.text);
		// Each store button sets Application.lastURL to a link of its own.
		Host.Tap(m.main.buttonGP);
		Assert.Equal("https://links.example/racing-game-android", Application.lastURL);
		Host.Tap(m.main.buttonBB);
		Assert.Equal("https://apps.example/blackberry/racing-game", Application.lastURL);
		// The no-money message is in Spanish and broken into three lines.
		IM.ShowPopUp(PopUpBasic.PredefMessage.NoMoney);
		Assert.Equal("¡No tienes\nsuficiente dinero\npara comprar esto!", m.popUp.popupMessage.text);
		Assert.Equal(0, Engine.errors);
	}

	// The menu's buttons open the settings and the coin packs.
	[Fact]
	public void MenuButtonsOpenTheSettingsAndTheCoinPacks()
	{
		// 300 coins show as 0000300.
		PlayerPrefs.SetInt("Money", 300);
		Menu m = BuildMenu();
		Engine.Run(2.5f);
		Assert.False(m.config.gameObject.activeSelf || m.buy.gameObject.activeSelf);
		// Both screens open: the settings tap does not block the coin tap.
		Host.Tap(m.main.buttonConfig);
		Host.Tap(m.main.buttonCoins);
		Assert.True(m.config.gameObject.activeSelf);
		Assert.True(m.buy.gameObject.activeSelf);
		Assert.Equal("0000300", m.buy.myMoneyText.text);
		// A pack purchase fails here: the failure message shows and the 300 coins stay.
		Host.Tap(m.buy.buttonPK01);
		Assert.Equal("Sorry, your purchase\nfailed!", m.popUp.popupMessage.text);
		Assert.Equal(300, PlayerPrefs.GetInt("Money"));
		Host.Tap(m.buy.buttonClose);
		Engine.Run(0.3f);
		Assert.False(m.buy.gameObject.activeSelf);
		Assert.Equal(0, Engine.errors);
	}

	// The 10000-coin achievement and the Game Center button reach the sign-in stand-in.
	[Fact]
	public void AchievementAndGameCenterButtonReachGameCenter()
	{
		// Both failure events add their message to one list; finally removes the handlers even
		// when a step throws.
		List<string> failures = new List<string>();
		Action<string> failed = failures.Add;
		GameCenterManager.reportAchievementFailedEvent += failed;
		GameCenterManager.playerFailedToAuthenticateEvent += failed;
		try
		{
			// The achievement is reported before the menu is built, and the sign-in is started
			// from the settings button.
			Money.MoneyAchievement();
			Menu m = BuildMenu();
			Engine.Run(2.5f);
			Host.Tap(m.main.buttonConfig);
			Host.Tap(m.config.buttonGameCenter);
		}
		finally
		{
			GameCenterManager.reportAchievementFailedEvent -= failed;
			GameCenterManager.playerFailedToAuthenticateEvent -= failed;
		}
		// Two failures in this order: the achievement's, naming Money.BigBank, then the sign-in's.
		Assert.Equal(2, failures.Count);
		Assert.Contains(Money.BigBank, failures[0]);
		Assert.Contains("signed in", failures[1]);
		Assert.Equal(0, Engine.errors);
	}
}
