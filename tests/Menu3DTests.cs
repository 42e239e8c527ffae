// The first 3D menu: a camera flying between points and 3D buttons, built in code with the children and
// fields its scripts look up; the GUI buttons sit before an orthographic camera at (0,-1000,-10).
using System;
using UnityEngine;
using Xunit;
using P = CameraBehaviour.Phase;

/// <summary>
/// Drives the 3D menu end to end. The constructor resets shared statics, registers prefabs and an
/// empty LoadCircuit level, builds the scene through Scene and runs one frame. Each test then taps
/// colliders through Host, drags the mouse or sets touches, and advances Engine time before
/// checking camera points, active modules, static selections and PlayerPrefs. Scene fills every
/// script field by hand, and the tests also find objects by child name (CustomPoints,
/// pivot_rueda_DR, btnCancel, JoinCharracters), so those names must stay as built. Dispose runs
/// inside the constructor and after each test, so the statics it lists start alike every time.
/// </summary>
public class Menu3DTests : IDisposable
{
	Camera cam2D;
	CameraNavigation nav;
	InterfaceController ic;
	InterfaceButtons ib;
	CameraBehaviour cb;
	ConfirmItem confirm;
	SelectCharracter chars;
	MultiplayerConnection multi;
	/// <summary>
	/// Handles kept from Scene for the tests: moto is the first bike's BasicMoto, custom,
	/// charModule and circModule are the GUI modules, levels is the circuit list and items is the
	/// store's row of items.
	/// </summary>
	Transform moto, custom, charModule, circModule, levels, items;

	public Menu3DTests()
	{
		// Host.Fresh comes first, then Dispose resets the statics the menu scripts share, so
		// values left by an earlier test cannot steer this build.
		Host.Fresh();
		Dispose();
		RaceScene.RegisterPrefabs();
		// ESC-009 is the escape that Pick fits and that CustomizeConfirmCancelAndBuy then buys;
		// its prefab gets the part name as its tag.
		Engine.Prefab("Moto/Parts/Escape/ESC-009", go => go.tag = "ESC-009");
		// An empty LoadCircuit level, so selecting a circuit can load it and the first test can
		// check Application.loadedLevelName.
		Engine.RegisterLevel("LoadCircuit", () => { });
		Engine.Build(Scene);
		Engine.Frame();
	}

	/// <summary>
	/// Returns each static the menu scripts share to its starting value; CustomPart's initSetup is
	/// non-public, so it is reset through reflection.
	/// </summary>
	public void Dispose()
	{
		CameraNavigation.StartFromTournament = false;
		CameraBehaviour.State = P.SelectMoto;
		ConfirmItem.MyType = ConfirmItem.NextType.None;
		SelectCharracter.MyCharracter = null;
		SelectLevelScript.LevelName = null;
		TournamentMode.AllStars = -1;
		CustomPart.CustomizedPart = null;
		CustomPart.PresentItem = null;
		OptionsController.canInteractuate = true;
		typeof(CustomPart).GetField("initSetup", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, false);
	}

	/// <summary>
	/// Creates a named child through RaceScene.Child, then sets its world position to (x, y, 0)
	/// after parenting, so x and y are world coordinates whatever the parent. The added Renderer
	/// lets tests and scripts read and toggle renderer.enabled, and active false leaves the object
	/// inactive.
	/// </summary>
	static GameObject Go(string name, Transform parent, float x = 0, float y = 0, bool active = true)
	{
		GameObject go = RaceScene.Child(name, parent, Vector3.zero);
		go.transform.position = new Vector3(x, y, 0);
		go.AddComponent<Renderer>();
		go.SetActive(active);
		return go;
	}
	// A 3D button before the GUI camera.
	static Collider Btn(string name, Transform parent, float x, float y)
	{
		// y is moved by -1000, so callers place buttons in the GUI camera's frame: Btn(name,
		// parent, 3, -3) lands at (3, -1003, 0), inside the orthographic view of half-height 5
		// centred on y -1000, which spans y -1005 to -995.
		GameObject go = Go(name, parent, x, y - 1000);
		BoxCollider c = go.AddComponent<BoxCollider>();
		// A thin 0.8 by 0.8 box, so buttons 1.5 apart, like the custom points, do not overlap.
		c.size = new Vector3(0.8f, 0.8f, 0.1f);
		return c;
	}
	/// <summary>
	/// Six root transforms at x = 0, 20, 40, 60, 80 and 100, then all moved by z along +z; Scene
	/// builds the look points with z 10, each 10 units ahead of its camera point. The tests expect
	/// index 0 at home, 2 in the garage and 5 in the store.
	/// </summary>
	static Transform[] Points(string name, float z)
	{
		Transform[] t = new Transform[6];
		for (int i = 0; i < 6; i++) t[i] = Go(name + i, null, i * 20, 0).transform;
		foreach (Transform p in t) p.position += Vector3.forward * z;
		return t;
	}

	void Scene()
	{
		GameObject g = new GameObject("Cam2D");
		// The GUI camera sits at (0, -1000, -10) with orthographic size 5 and depth 1, so it draws
		// after the menu camera and sees y from -1005 to -995, where Btn places every 3D button.
		g.transform.position = new Vector3(0, -1000, -10);
		cam2D = g.AddComponent<Camera>();
		cam2D.orthographic = true;
		cam2D.orthographicSize = 5;
		cam2D.depth = 1;
		Transform gui = g.transform;

		GameObject c3 = new GameObject("MenuCam");
		// Tagged MainCamera, so Camera.main finds it; the store test checks that Camera.main moves
		// to the GUI camera in the store and back to this camera at home.
		c3.tag = "MainCamera";
		c3.AddComponent<Camera>();
		nav = c3.AddComponent<CameraNavigation>();
		nav.Points = Points("Point", 0);
		nav.Looks = Points("Look", 10);
		nav.Cup = Go("Cup", null);
		nav.ArrowLeft = Go("NavLeft", null);
		nav.ArrowRight = Go("NavRight", null);
		// Money uses Go, not Btn, so -996 is already a world y, near the top of the GUI view.
		nav.MyMoney = Go("Money", gui, 4, -996).AddComponent<TextMesh>();
		GameObject home = Go("MainMenu", gui, 0, -1000);
		home.AddComponent<Swipe>();
		// The TournamentMode read here is expected on the object once Swipe is added; an empty
		// tournaments array gives it nothing to lay out.
		home.GetComponent<TournamentMode>().tournaments = new TournamentMode.TournamentDesc[0];
		nav.MainMenu = home.transform;
		Collider store = Btn("Store", home.transform, -2, 0), mult = Btn("Mult", home.transform, 0, 0), race = Btn("Race", home.transform, 2, 0);

		// The garage: two bikes, the part carousels and the customize module's buttons.
		GameObject vehicles = nav.Vehicles = Go("Vehicles", null, 40, 0);
		// Two bikes under Motos, each a BasicMoto with named pivots (WheelTag reads
		// pivot_rueda_DR) and a MOTO-humo child with an AudioSource; only the first is kept as
		// moto.
		Transform motos = Go("Motos", vehicles.transform, 40, 0).transform;
		for (int i = 0; i < 2; i++)
		{
			Transform m = RaceScene.Child("BasicMoto", Go("Moto", motos, 40, 0).transform, Vector3.zero).transform;
			foreach (string p in new[] { "pivot_master", "manubrio", "Armason", "amortiguadores", "motor", "pivot_rueda_DI", "pivot_rueda_DR", "pivot_rueda_TI", "pivot_rueda_TD" })
				RaceScene.Child(p, m, Vector3.zero);
			RaceScene.Child("MOTO-humo", m, Vector3.zero).AddComponent<AudioSource>();
			if (i == 0) moto = m;
		}
		// Inactive until the camera reaches the garage; ToCustom asserts that it turns active.
		custom = Go("CustomizeModule", gui, 0, -1000, false).transform;
		Transform cur = Go("CurrentCustomInterface", custom).transform;
		Transform points = Go("CustomPoints", custom).transform;
		Collider select = Btn("Select", Go("pvt_Select", cur).transform, 3, -3), customize = Btn("Customize", Go("pvt_Customize", cur).transform, 3, -2);
		// Each point's x comes from the count of points already added: customWheels at -3,
		// customChasis at -1.5, customEscape at 0. Their colliders start disabled, and the tests
		// tap them only after Customize.
		foreach (string p in new[] { "customWheels", "customChasis", "customEscape" }) Btn(p, points, -3 + points.childCount * 1.5f, -2).enabled = false;

		cb = c3.AddComponent<CameraBehaviour>();
		RotateCameraVehicle rot = c3.AddComponent<RotateCameraVehicle>();
		// Starts disabled and targets the first bike; its Element child is placed at (0, 1, -3)
		// from that bike.
		rot.enabled = false;
		rot.target = moto;
		rot.Element = RaceScene.Child("Element", moto, new Vector3(0, 1, -3)).transform;
		rot.RayCamera = cam2D;
		cb.NavCam = nav;
		cb.Target = motos;
		// The step the bike row moves per swipe: after one swipe to the second bike, the customize
		// test reads Target z as -3.
		cb.MoveSpace = 3;
		// Points[2] is the garage point that ToCustom expects the camera to reach.
		cb.CurrentPos = nav.Points[2];
		cb.CustomPoints = points;
		cb.InterfaceCamera = cam2D;
		cb.ArrowLeft = Go("MotoLeft", null);
		cb.ArrowRight = Go("MotoRight", null);
		cb.CustomSound = c3.AddComponent<AudioSource>();
		string[] carousels = { "WheelsContainer", "ChasisContainer", "EscapesContainer" };
		GameObject[] cs = new GameObject[3];
		// One carousel per part kind, each a CustomPart pointed at the first bike and the GUI
		// camera; the array order gives cb its wheels, chasis and escapes.
		for (int i = 0; i < 3; i++)
		{
			CustomPart cp = (cs[i] = Go(carousels[i], null)).AddComponent<CustomPart>();
			cp.parent = cs[i].transform;
			cp.MyMoto = moto;
			cp.SlideCam = cam2D;
			cp.PartSound = cs[i].AddComponent<AudioSource>();
		}
		cb.Wheels = cs[0]; cb.Chasiss = cs[1]; cb.Escapes = cs[2];

		// The riders, the circuits, the store and multiplayer modules.
		charModule = Go("CharracterModule", gui, 0, -1000, false).transform;
		Collider charSelect = Btn("CharSelect", charModule, 3, -3);
		// Inactive container of two riders. Only the second has a child named Price-3000, and the
		// test expects that rider to show price 3000 with its buy button and lock visible, while
		// the first is free.
		nav.Charracters = Go("Charracters", null, 60, 0, false);
		RaceScene.Child("chr_Jake", nav.Charracters.transform, Vector3.zero);
		RaceScene.Child("Price-3000", RaceScene.Child("chr_Marco", nav.Charracters.transform, Vector3.zero).transform, Vector3.zero);
		chars = nav.Charracters.AddComponent<SelectCharracter>();
		// ModulePosition is Points[3], the rider point.
		chars.CameraNav = nav; chars.RayCamera = cam2D; chars.ModulePosition = nav.Points[3]; chars.DivisorSpace = 2;
		chars.CharIcon = Go("CharIcon", charModule).renderer;
		// One texture per rider.
		chars.RendererCharacters = new Texture2D[2];
		chars.ArrowLeft = Go("CharLeft", charModule, -5, -1000); chars.ArrowRight = Go("CharRight", charModule, 5, -1000);
		chars.BuyButton = Btn("btnBuy", charModule, 0, -3).gameObject;
		chars.BuyPopUp = Go("BuyCharPopUp", gui, 0, -1000, false);
		chars.CharracterName = Go("CharName", charModule).AddComponent<TextMesh>();
		chars.CharracterPrice = Go("CharPrice", charModule).AddComponent<TextMesh>();
		chars.LockSpell = Go("Lock", charModule);
		circModule = Go("CircuitModule", gui, 0, -1000, false).transform;
		Collider circSelect = Btn("CircSelect", circModule, 3, -3);
		levels = Btn("Levels", circModule, -3, 1).transform;
		// Five entries, Lvl-Circuit1 to Lvl-Circuit5, each with a LevelName TextMesh child, under
		// the Levels collider that the circuit swipe is dragged on.
		for (int i = 1; i <= 5; i++) RaceScene.Child("LevelName", Go("Lvl-Circuit" + i, levels, -3, -999).transform, Vector3.zero).AddComponent<TextMesh>();
		SelectLevelScript sl = levels.gameObject.AddComponent<SelectLevelScript>();
		sl.DivisorLine = 0.2f; sl.SlideCam = cam2D; sl.SlideSound = levels.gameObject.AddComponent<AudioSource>();

		// The store's items with their buy and cancel buttons; the multiplayer steps.
		GameObject storeModule = Go("StoreModule", gui, 0, -1000, false);
		items = Go("Items", storeModule.transform, 0, -1000).transform;
		Swipe sw = items.gameObject.AddComponent<Swipe>();
		sw.direction = Vector3.right * 3;
		items.GetComponent<TournamentMode>().tournaments = new TournamentMode.TournamentDesc[0];
		for (int i = 0; i < 2; i++)
		{
			// Two items, each a tappable collider with btnBuy and btnCancel below it; the store
			// test taps the first item and then its btnCancel.
			Transform it = Btn("Item" + i, items, 0, 1).transform;
			Btn("btnBuy", it, -1, -1); Btn("btnCancel", it, 1, -1);
		}
		ItemStore st = storeModule.AddComponent<ItemStore>();
		// The SwipeControl read here is expected on the same object as the Swipe.
		st.MySwipe = sw; st.MySwipeControl = sw.GetComponent<SwipeControl>();
		GameObject multModule = Go("MultiplayerModule", gui, 0, -1000, false);
		multi = multModule.AddComponent<MultiplayerConnection>();
		multi.IfaceCam = cam2D;
		// TypeGame starts inactive, so only the connection choice shows; the multiplayer test taps
		// WiFi and then Join in TypeGame.
		Transform tc = Go("TypeConnection", multModule.transform).transform, tg = Go("TypeGame", multModule.transform, 0, 0, false).transform;
		multi.btnWiFi = Btn("WiFi", tc, -1, 0); multi.btnBluetooth = Btn("Bluetooth", tc, 1, 0);
		multi.btnJoinGame = Btn("Join", tg, -1, 0); multi.btnCreateGame = Btn("Create", tg, 1, 0);
		// JoinCharracters starts inactive with one Slot; the test expects it active after Join.
		Go("Slot", Go("JoinCharracters", multModule.transform, 0, 0, false).transform);

		ic = g.AddComponent<InterfaceController>();
		ic.CameraControl = nav;
		ic.CameraRotationControl = rot;
		ic.ReturnButton = Btn("Return", gui, -4, 4).gameObject;
		ic.Header = Go("Header", gui, 0, -996);
		// HeaderText is the header's only child, and the Header property reads it.
		RaceScene.Child("HeaderText", ic.Header.transform, Vector3.zero).AddComponent<TextMesh>();
		ic.CustomizeModule = custom.gameObject;
		ic.CharracterModule = charModule.gameObject;
		ic.CircuitModule = circModule.gameObject;
		ic.StoreModule = storeModule;
		ic.MultiplayerModule = multModule;

		// The pop-ups: confirm, buy a part, buy an upgrade.
		GameObject buy = Go("BuyPopUp", gui, 0, -1000, false);
		Go("BG", buy.transform);
		BuyElement be = buy.AddComponent<BuyElement>();
		be.MyCam = cam2D;
		// One collider serves as the close button and as all three buy buttons.
		be.CloseButton = be.BuyMinButton = be.BuyMedButton = be.BuyMaxButton = Btn("BuyButton", buy.transform, 4, 2);
		be.BuyItemButton = Btn("BuyItem", buy.transform, 0, -2);
		be.HeaderMoney = nav.MyMoney;
		GameObject pop = Go("PopUp", gui, 0, -1000, false);
		ic.PopUp = pop.AddComponent<PopUpBasic>();
		ic.PopUp.iconNoMoney = Go("NoMoney", pop.transform).renderer; ic.PopUp.iconOK = Go("OK", pop.transform).renderer;
		// The message and its shadow share one TextMesh, and back and the anchor share one object.
		ic.PopUp.popupMessage = ic.PopUp.popupMessageShadow = Go("Message", pop.transform).AddComponent<TextMesh>();
		ic.PopUp.back = ic.PopUp.popUpAnchor = Go("Back", pop.transform);
		cb.BuyPopUp = buy;
		GameObject confirmPop = Go("ConfirmPopUp", gui, 0, -1000, false);
		confirm = confirmPop.AddComponent<ConfirmItem>();

		ib = Go("Buttons", null).AddComponent<InterfaceButtons>();
		ib.CameraControl = nav;
		ib.InterfaceControl = ic;
		ib.RotationCamera = rot;
		ib.Camera3D = c3.camera;
		ib.Camera2D = cam2D;
		ib.ButtonSound = ib.gameObject.AddComponent<AudioSource>();
		ib.ReturnButton = ic.ReturnButton.collider;
		ib.StoreButton = store; ib.MultButton = mult; ib.RaceButton = race;
		// Speed and acceleration share one collider; the first test taps UpgradeTurbo, which opens
		// BuyUpgradePopUp.
		ib.UpgradeSpeed = ib.UpgradeAcc = Btn("UpSpeed", cur, -4, -4); ib.UpgradeTurbo = Btn("UpTurbo", cur, -2, -4);
		ib.CustomizeSelect = select; ib.CustomizeVehicle = customize;
		ib.CharracterSelect = charSelect; ib.CircuitSelect = circSelect;
		ib.ConfirmPopUp = confirmPop;
		ib.BuyPopUp = buy;
		ib.BuyUpgradePopUp = Go("BuyUpgradePopUp", gui, 0, -1000, false);
		cb.InterfaceControl = ic;
		cb.ButtonsBehaviour = ib;

		// SlideVehicle raycasts through its own camera: a second interface camera.
		GameObject svCam = new GameObject("SlideVehicle");
		// Shares the GUI camera's position and is orthographic too.
		svCam.transform.position = g.transform.position;
		svCam.AddComponent<Camera>().orthographic = true;
		SlideVehicle sv = svCam.AddComponent<SlideVehicle>();
		sv.MyCamera = cb; sv.MyControl = nav; sv.btnSelect = select; sv.btnReturn = ib.ReturnButton; sv.CustomPoints = points;
		ib.CustomPropieties = sv;

		// ConfirmItem is wired last, once ib and the buy pop-up exist; Acept and Cancel sit 2
		// apart in the confirm pop-up.
		confirm.ButtonsBehaviour = ib;
		confirm.ModulesChanger = cb;
		confirm.RotationCamera = rot;
		confirm.BuyPopUp = buy;
		confirm.MyCam = cam2D;
		confirm.Acept = Btn("Acept", confirmPop.transform, -1, 0);
		confirm.Cancel = Btn("Cancel", confirmPop.transform, 1, 0);
	}

	string Header { get { return ic.Header.transform.GetChild(0).GetComponent<TextMesh>().text; } }
	/// <summary>
	/// Finds a custom point by name under CustomPoints and returns its collider for Host.Tap.
	/// </summary>
	Collider Point(string name) { return custom.FindChild("CustomPoints").FindChild(name).collider; }
	/// <summary>
	/// The tag of the object fitted under the first bike's pivot_rueda_DR, which names the wheels
	/// in use, such as WHL-001_FR.
	/// </summary>
	string WheelTag { get { return moto.FindChild("pivot_rueda_DR").GetChild(0).tag; } }

	/// <summary>
	/// Waits 4 s before tapping Race. Checks that the module switches to Custom at once, and that
	/// after a 3.2 s flight the camera stands on Points[2] with the customize module active.
	/// </summary>
	void ToCustom()
	{
		Engine.Run(4f);
		Host.Tap(ib.RaceButton);
		Assert.Equal(CameraNavigation.Module.Custom, nav.CameraPoint);
		Engine.Run(3.2f);
		Assert.Equal(nav.Points[2].position, nav.transform.position);
		Assert.True(custom.gameObject.activeSelf);
	}

	// A finger pressed at one screen point, dragged to another and lifted.
	static readonly Vector3 Left = new Vector3(300, 600), Right = new Vector3(700, 600);
	/// <summary>
	/// Press at from for one frame, move to to and hold for held frames (2 by default), then
	/// release on a further frame, so press, move and release each reach the scripts on a frame of
	/// their own.
	/// </summary>
	static void Drag(Vector3 from, Vector3 to, int held = 2)
	{
		Input.SetMouse(from, true);
		Engine.Frame();
		Input.SetMouse(to, true);
		for (int i = 0; i < held; i++) Engine.Frame();
		Input.SetMouse(to, false);
		Engine.Frame();
	}

	/// <summary>
	/// Checks the shown rider name, and that the buy button and the lock are both visible for a
	/// locked rider and both hidden otherwise.
	/// </summary>
	void Rider(string name, bool locked)
	{
		Assert.Equal(name, chars.CharracterName.text);
		Assert.True(chars.BuyButton.activeSelf == locked && chars.LockSpell.activeSelf == locked);
	}

	[Fact]
	public void HomeToCircuitLoadThroughTaps()
	{
		Assert.Equal(nav.Points[0].position, nav.transform.position);
		ToCustom();
		Assert.Equal("SELECT\nVEHICLE", Header);
		// Tapping Turbo opens the upgrade pop-up and sets the static BuyUpgrade.Upgrade; the
		// pop-up is then closed by hand before the flow goes on.
		Host.Tap(ib.UpgradeTurbo);
		Assert.True(ib.BuyUpgradePopUp.activeSelf);
		Assert.Equal(BuyUpgrade.TypeUpgrade.Turbo, BuyUpgrade.Upgrade);
		ib.BuyUpgradePopUp.SetActive(false);
		Host.Tap(ib.CustomizeSelect);
		Engine.Run(3.2f);
		Assert.Equal(CameraNavigation.Module.Char, nav.CameraPoint);
		Assert.True(charModule.gameObject.activeSelf);
		Assert.Equal("SELECT\nCHARACTER", Header);
		Rider("Jake", false);
		Assert.False(chars.ArrowLeft.renderer.enabled);

		// Swiped left: the next rider, locked (select does nothing, buy opens the pop-up); right: back.
		Drag(Right, Left);
		Rider("Marco", true);
		Assert.Equal("3000", chars.CharracterPrice.text);
		Assert.True(chars.ArrowLeft.renderer.enabled && !chars.ArrowRight.renderer.enabled);
		// The 0.6 s wait lets the swipe end before select is tapped.
		Engine.Run(0.6f);
		Host.Tap(ib.CharracterSelect);
		Host.Tap(chars.BuyButton.transform);
		Assert.True(chars.BuyPopUp.activeSelf);
		Assert.Equal(CameraNavigation.Module.Char, nav.CameraPoint);
		chars.BuyPopUp.SetActive(false);
		Drag(Left, Right);
		Rider("Jake", false);
		Host.Tap(ib.CharracterSelect);
		// Selecting the free rider stores its name in RaceCharracterSelection before the 3.5 s
		// flight to the circuits.
		Assert.Equal("Jake", RaceCharracterSelection.CharracterName);
		Engine.Run(3.5f);
		Assert.Equal(CameraNavigation.Module.Circ, nav.CameraPoint);
		Assert.Equal("SELECT\nCIRCUIT", Header);

		// The middle circuit is chosen; a swipe up brings the next one there.
		Assert.Equal("Circuit4", SelectLevelScript.LevelName);
		// The drag starts on the levels collider's screen point and moves 100 px up; 0.4 s later,
		// the selected level is the next one.
		Vector3 p = Host.ScreenPoint(levels.collider);
		Drag(p, p + Vector3.up * 100);
		Engine.Run(0.4f);
		Assert.Equal("Circuit5", SelectLevelScript.LevelName);
		Host.Tap(ib.CircuitSelect);
		// Select copies the chosen level to LoadCircuit.levelName, and 2.1 s later the LoadCircuit
		// level is loaded.
		Assert.Equal("Circuit5", LoadCircuit.levelName);
		Engine.Run(2.1f);
		Assert.Equal("LoadCircuit", Application.loadedLevelName);
		Assert.Equal(0, Engine.errors);
	}

	// The carousel's pick (CustomPart, the garage's tests) stood in for by equipping the part as it does.
	void Pick(string part)
	{
		// Sets the static selection as the carousel would. PresentItem is a root button named
		// 4_<part>_Name, with a PriceBoxItems child whose PriceTextChar reads 500, the price a
		// later buy charges. The part's prefix picks the fitting call: WHL parts go to Wheels, CHS
		// parts to Chasis and any other to Escape.
		CustomPart.CustomizedPart = part;
		CustomPart.PresentItem = Btn("4_" + part + "_Name", null, 0, 10).transform;
		Go("PriceTextChar", Btn("PriceBoxItems", CustomPart.PresentItem, 0, 10).transform).AddComponent<TextMesh>().text = "500";
		if (part.StartsWith("WHL")) CustomizeVehicle.Wheels(moto, part, false);
		else if (part.StartsWith("CHS")) CustomizeVehicle.Chasis(moto, part, false);
		else CustomizeVehicle.Escape(moto, part, false);
		Engine.Frame();
	}

	void Answer(Collider button)
	{
		// 0.3 s on each side of the tap gives the pop-up time to open before it and to act after
		// it.
		Engine.Run(0.3f);
		Host.Tap(button);
		Engine.Run(0.3f);
	}

	[Fact]
	public void CustomizeConfirmCancelAndBuy()
	{
		ToCustom();
		// Customize tapped while the next bike slides in stays open when the slide ends; Return, and back to the first bike.
		Drag(Right, Left);
		Host.Tap(ib.CustomizeVehicle);
		Engine.Run(0.6f);
		Assert.Equal(P.CustomMoto, CameraBehaviour.State);
		Host.Tap(ib.ReturnButton);
		// After Return, dragging back and waiting 0.6 s returns to the first bike before
		// customizing again.
		Drag(Left, Right);
		Engine.Run(0.6f);
		Host.Tap(ib.CustomizeVehicle);
		Assert.Equal(P.CustomMoto, CameraBehaviour.State);
		Engine.Run(0.3f);
		Host.Tap(Point("customWheels"));
		Engine.Run(0.3f);
		Assert.Equal(P.CustomWheels, CameraBehaviour.State);
		Assert.True(cb.Wheels.GetComponent<CustomPart>().enabled);
		Assert.Equal(CustomPart.TypeOf.Wheels, CustomPart.PartType);
		Assert.Equal("WHL-001_FR", WheelTag);

		// One finger orbits the camera around the bike; two moving apart zoom out, up to 4.
		Engine.Run(0.5f);
		// One finger with a 10 px horizontal delta for 0.2 s turns the camera 60 to 80 degrees
		// about the bike, while its distance, Orbit, stays between 3 and 3.4.
		float y = nav.transform.eulerAngles.y;
		Input.SetTouches(Finger(Left, 10));
		Engine.Run(0.2f);
		Input.SetTouches();
		Engine.Run(0.2f);
		Assert.InRange(Mathf.DeltaAngle(y, nav.transform.eulerAngles.y), 60, 80);
		Assert.InRange(Orbit, 3f, 3.4f);
		// Two fingers moving apart, at -20 and +20 px per touch, push Orbit out to about 4,
		// checked as 3.9 to 4.2.
		Input.SetTouches(Finger(Left, -20), Finger(Right, 20));
		Engine.Run(0.2f);
		Input.SetTouches();
		Engine.Run(0.2f);
		Assert.InRange(Orbit, 3.9f, 4.2f);

		// Cancel puts the old wheels back, then the chasis carousel asked for opens.
		Pick("WHL-002");
		// Pick fitted WHL-002 without saving it, so tapping another point first asks for
		// confirmation.
		Host.Tap(Point("customChasis"));
		Assert.Equal(P.ConfirmWheels, CameraBehaviour.State);
		Assert.True(ib.ConfirmPopUp.activeSelf);
		Answer(confirm.Cancel);
		Assert.Equal("WHL-001_FR", WheelTag);
		Assert.Equal(P.CustomChasis, CameraBehaviour.State);
		Assert.False(ib.ConfirmPopUp.activeSelf);

		// An owned chasis, confirmed from return, is saved; customizing ends, the camera goes back, the bikes show.
		Pick("CHS-002");
		Host.Tap(ib.ReturnButton);
		Assert.Equal(P.ConfirmChasis, CameraBehaviour.State);
		Answer(confirm.Acept);
		Assert.Equal("CHS-002", CustomizeVehicle.MyChasis);
		Assert.Equal("CHS-002", PlayerPrefs.GetString("MyChasis"));
		// After 1 s the customization has closed: the state is SelectMoto, the camera is on
		// Points[2] and the second bike is active again.
		Engine.Run(1f);
		Assert.Equal(P.SelectMoto, CameraBehaviour.State);
		Assert.Equal(nav.Points[2].position, nav.transform.position);
		Assert.True(cb.Target.GetChild(1).gameObject.activeSelf);

		// Swipes move between the bikes, not past the last; arrows point to the others.
		Drag(Right, Left);
		Engine.Run(0.6f);
		// The second swipe, made from the last bike, leaves the vehicle on the second one, with
		// the row at z -3 (one MoveSpace) and only the left arrow shown.
		Drag(Right, Left);
		Assert.Equal(cb.Target.GetChild(1), CameraBehaviour.Vehicle);
		Assert.Equal(-3, cb.Target.position.z, 3);
		Assert.True(cb.ArrowLeft.renderer.enabled && !cb.ArrowRight.renderer.enabled);
		Engine.Run(0.6f);
		Drag(Left, Right);
		Engine.Run(0.6f);
		Assert.Equal(cb.Target.GetChild(0), CameraBehaviour.Vehicle);
		Assert.True(!cb.ArrowLeft.renderer.enabled && cb.ArrowRight.renderer.enabled);

		// A locked escape, confirmed on the way to the wheels, opens the buy pop-up.
		Host.Tap(ib.CustomizeVehicle);
		Engine.Run(0.3f);
		Host.Tap(Point("customEscape"));
		Engine.Run(0.3f);
		Assert.Equal(CustomPart.TypeOf.Escape, CustomPart.PartType);
		Pick("ESC-009");
		Host.Tap(Point("customWheels"));
		Assert.Equal(P.ConfirmEscape, CameraBehaviour.State);
		Answer(confirm.Acept);
		// Accepting a locked escape leads to BuyEscape and opens the buy pop-up set to the ESC
		// part.
		Assert.Equal(P.BuyEscape, CameraBehaviour.State);
		Assert.True(ib.BuyPopUp.activeSelf);
		BuyElement be = ib.BuyPopUp.GetComponent<BuyElement>();
		Assert.Equal(BuyElement.BuyPart.ESC, be.ThisPart);

		// Short of coins: the message and nothing spent; then, with enough, the part is paid, owned and fitted, and the menu goes on.
		Money.GameMoney = 300;
		Answer(be.BuyItemButton);
		Assert.True(ic.PopUp.iconNoMoney.enabled && ic.PopUp.gameObject.activeSelf);
		Assert.Equal(300, Money.GameMoney);
		Engine.Run(2);
		Money.GameMoney = 600;
		Answer(be.BuyItemButton);
		Assert.True(ic.PopUp.iconOK.enabled && !ib.BuyPopUp.activeSelf);
		Assert.Equal(100, PlayerPrefs.GetInt("Money"));
		Assert.Equal(1, PlayerPrefs.GetInt("ESC-009"));
		Assert.Equal("ESC-009", PlayerPrefs.GetString("MyEscape"));
		Host.Tap(Point("customWheels"));
		Engine.Run(0.3f);
		Assert.Equal(P.CustomWheels, CameraBehaviour.State);
		Assert.Equal(0, Engine.errors);
	}

	/// <summary>
	/// A single touch in the Moved phase at the given point, with a horizontal delta of dx pixels.
	/// </summary>
	static Touch Finger(Vector3 at, float dx) { return new Touch { position = at, deltaPosition = Vector2.right * dx, phase = TouchPhase.Moved }; }
	/// <summary>
	/// The camera's distance to the first bike.
	/// </summary>
	float Orbit { get { return Vector3.Distance(nav.transform.position, moto.position); } }

	[Fact]
	public void StoreAndMultiplayerFromHome()
	{
		Engine.Run(4f);
		Host.Tap(ib.StoreButton);
		Engine.Run(3.2f);
		// After the 3.2 s flight, the camera is on Points[5], the store point.
		Assert.Equal(nav.Points[5].position, nav.transform.position);
		Assert.Equal("STORE", Header);
		Assert.Same(cam2D, Camera.main);

		// A tap on the item shows its buy buttons and holds the swipe; cancel frees it.
		Swipe sw = items.GetComponent<Swipe>();
		// Tapping an item disables both the Swipe and its swipeCtrl, so the row cannot slide;
		// btnCancel enables both again.
		Host.Tap(items.GetChild(0));
		Assert.False(sw.enabled || sw.swipeCtrl.enabled);
		Host.Tap(items.GetChild(0).FindChild("btnCancel"));
		Assert.True(sw.enabled && sw.swipeCtrl.enabled);
		Host.Tap(ib.ReturnButton);
		Engine.Run(3.2f);
		Assert.Equal(CameraNavigation.Module.Home, nav.CameraPoint);
		Assert.Same(nav.camera, Camera.main);
		// items.parent is StoreModule, which is inactive again at home.
		Assert.False(items.parent.gameObject.activeSelf);
		Assert.True(nav.MainMenu.gameObject.activeSelf);

		// Multiplayer: connection type, game type, joining.
		Host.Tap(ib.MultButton);
		Engine.Run(3.2f);
		Assert.Equal("MULTIPLAYER", Header);
		Host.Tap(multi.btnWiFi);
		Engine.Run(0.3f);
		// Choosing WiFi hides the connection buttons; choosing Join hides the game buttons and
		// shows JoinCharracters.
		Assert.False(multi.btnWiFi.gameObject.activeInHierarchy);
		Host.Tap(multi.btnJoinGame);
		Engine.Run(0.3f);
		Assert.False(multi.btnJoinGame.gameObject.activeInHierarchy);
		Assert.True(multi.transform.FindChild("JoinCharracters").gameObject.activeSelf);
		// Return sets the Home point at once, and reopening multiplayer shows the connection
		// choice again.
		Host.Tap(ib.ReturnButton);
		Assert.Equal(CameraNavigation.Module.Home, nav.CameraPoint);
		Engine.Run(3.2f);
		Host.Tap(ib.MultButton);
		Engine.Run(3.2f);
		Assert.True(multi.btnWiFi.gameObject.activeInHierarchy && multi.btnBluetooth.gameObject.activeInHierarchy);
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void ZoomSwipeLaysItemsWithFadeAndZoom()
	{
		SwipeZoomHorizontal zoom = null;
		Engine.Build(() =>
		{
			// A scene of its own: three children under Father, a 10 by 10 mouse collider 5 units
			// ahead along +z, and dist 4.
			GameObject z = new GameObject("Zoom");
			zoom = z.AddComponent<SwipeZoomHorizontal>();
			zoom.fatherObj = Go("Father", z.transform).transform;
			for (int i = 0; i < 3; i++) Go("Z" + i, zoom.fatherObj);
			BoxCollider area = Go("ZoomArea", z.transform).AddComponent<BoxCollider>();
			area.transform.position = Vector3.forward * 5;
			area.size = new Vector3(10, 10, 0.1f);
			z.GetComponent<SwipeControl>().mouseColl = area;
			zoom.dist = 4;
		});
		// Reset as its filler calls it: 2 apart, fading past 2, biggest in the middle.
		zoom.Reset();
		Engine.Frame();
		// After Reset and one frame, the children lie at x 0, 2 and 4, with alpha 1, 1 and 0 and
		// scale 0.45, 0.3 and 0.15.
		Lay(zoom.fatherObj, 0, 1, 0.45f, 2, 1, 0.3f, 4, 0, 0.15f);
		// A 192 px drag to the left over six held frames, then 1 s to settle, shifts the row one
		// place: x -2, 0 and 2, with the second child now at 0 at the full 0.45 scale and the
		// third fully visible at x 2.
		Drag(new Vector3(600, 500), new Vector3(408, 500), 6);
		Engine.Run(1f);
		Lay(zoom.fatherObj, -2, 1, 0.3f, 0, 1, 0.45f, 2, 1, 0.3f);
	}

	/// <summary>
	/// v holds one triple per child, in child order: local x, material alpha and local x scale,
	/// compared to 1, 1 and 2 decimals.
	/// </summary>
	static void Lay(Transform father, params float[] v)
	{
		for (int i = 0; i < father.childCount; i++)
		{
			Transform t = father.GetChild(i);
			Assert.Equal(v[3 * i], t.localPosition.x, 1);
			Assert.Equal(v[3 * i + 1], t.renderer.material.color.a, 1);
			Assert.Equal(v[3 * i + 2], t.localScale.x, 2);
		}
	}
}
