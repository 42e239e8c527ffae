// The first 3D menu (job 23): a camera flying between points and 3D buttons, built in code with the children and
// fields its scripts look up; the GUI buttons sit before an orthographic camera at (0,-1000,-10).
using System;
using UnityEngine;
using Xunit;
using P = CameraBehaviour.Phase;

public class Menu3DTests : IDisposable
{
	Camera cam2D;
	CameraNavigation nav;
	InterfaceController ic;
	InterfaceButtons ib;
	CameraBehaviour cb;
	ConfirmItem confirm;
	Transform moto, custom, charModule, circModule;

	public Menu3DTests()
	{
		Host.Fresh();
		Dispose();
		RaceScene.RegisterPrefabs();
		Engine.Prefab("Moto/Parts/Escape/ESC-009", go => go.tag = "ESC-009");
		Engine.RegisterLevel("LoadCircuit", () => { });
		Engine.Build(Scene);
		Engine.Frame();
	}

	public void Dispose()
	{
		CameraNavigation.StartFromTournament = false;
		CameraBehaviour.State = P.SelectMoto;
		ConfirmItem.MyType = ConfirmItem.NextType.None;
		CustomPart.CustomizedPart = null;
		CustomPart.PresentItem = null;
		OptionsController.canInteractuate = true;
		typeof(CustomPart).GetField("initSetup", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, false);
	}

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
		GameObject go = Go(name, parent, x, y - 1000);
		BoxCollider c = go.AddComponent<BoxCollider>();
		c.size = new Vector3(0.8f, 0.8f, 0.1f);
		return c;
	}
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
		g.transform.position = new Vector3(0, -1000, -10);
		cam2D = g.AddComponent<Camera>();
		cam2D.orthographic = true;
		cam2D.orthographicSize = 5;
		cam2D.depth = 1;
		Transform gui = g.transform;

		GameObject c3 = new GameObject("MenuCam");
		c3.tag = "MainCamera";
		c3.AddComponent<Camera>();
		nav = c3.AddComponent<CameraNavigation>();
		nav.Points = Points("Point", 0);
		nav.Looks = Points("Look", 10);
		nav.Cup = Go("Cup", null);
		nav.ArrowLeft = Go("NavLeft", null);
		nav.ArrowRight = Go("NavRight", null);
		nav.MyMoney = Go("Money", gui, 4, -996).AddComponent<TextMesh>();
		GameObject home = Go("MainMenu", gui, 0, -1000);
		home.AddComponent<Swipe>();
		nav.MainMenu = home.transform;
		Collider store = Btn("Store", home.transform, -2, 0), mult = Btn("Mult", home.transform, 0, 0), race = Btn("Race", home.transform, 2, 0);

		// The garage: two bikes, the part carousels and the customize module's buttons.
		GameObject vehicles = nav.Vehicles = Go("Vehicles", null, 40, 0);
		Transform motos = Go("Motos", vehicles.transform, 40, 0).transform;
		for (int i = 0; i < 2; i++)
		{
			Transform m = RaceScene.Child("BasicMoto", Go("Moto", motos, 40, 0).transform, Vector3.zero).transform;
			foreach (string p in new[] { "pivot_master", "manubrio", "Armason", "amortiguadores", "motor", "pivot_rueda_DI", "pivot_rueda_DR", "pivot_rueda_TI", "pivot_rueda_TD" })
				RaceScene.Child(p, m, Vector3.zero);
			RaceScene.Child("MOTO-humo", m, Vector3.zero).AddComponent<AudioSource>();
			if (i == 0) moto = m;
		}
		custom = Go("CustomizeModule", gui, 0, -1000, false).transform;
		Transform cur = Go("CurrentCustomInterface", custom).transform;
		Transform points = Go("CustomPoints", custom).transform;
		Collider select = Btn("Select", Go("pvt_Select", cur).transform, 3, -3), customize = Btn("Customize", Go("pvt_Customize", cur).transform, 3, -2);
		Collider upSpeed = Btn("UpSpeed", cur, -4, -4);
		foreach (string p in new[] { "customWheels", "customChasis", "customEscape" }) Btn(p, points, -3 + points.childCount * 1.5f, -2).enabled = false;

		cb = c3.AddComponent<CameraBehaviour>();
		RotateCameraVehicle rot = c3.AddComponent<RotateCameraVehicle>();
		rot.enabled = false;
		rot.target = rot.Element = moto;
		rot.RayCamera = cam2D;
		cb.NavCam = nav;
		cb.Target = motos;
		cb.MoveSpace = 3;
		cb.CurrentPos = nav.Points[2];
		cb.CustomPoints = points;
		cb.InterfaceCamera = cam2D;
		cb.ArrowLeft = Go("MotoLeft", null);
		cb.ArrowRight = Go("MotoRight", null);
		cb.CustomSound = c3.AddComponent<AudioSource>();
		string[] carousels = { "WheelsContainer", "ChasisContainer", "EscapesContainer" };
		GameObject[] cs = new GameObject[3];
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
		nav.Charracters = Go("Charracters", null, 60, 0, false);
		RaceScene.Child("chr_Jake", nav.Charracters.transform, Vector3.zero);
		circModule = Go("CircuitModule", gui, 0, -1000, false).transform;
		Collider circSelect = Btn("CircSelect", circModule, 3, -3);
		GameObject storeModule = Go("StoreModule", gui, 0, -1000, false);
		Go("Items", storeModule.transform);
		GameObject multModule = Go("MultiplayerModule", gui, 0, -1000, false);
		multModule.AddComponent<MultiplayerConnection>();
		Go("TypeConnection", multModule.transform);

		ic = g.AddComponent<InterfaceController>();
		ic.CameraControl = nav;
		ic.CameraRotationControl = rot;
		ic.ReturnButton = Btn("Return", gui, -4, 4).gameObject;
		ic.Header = Go("Header", gui, 0, -996);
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
		be.CloseButton = be.BuyItemButton = be.BuyMinButton = be.BuyMedButton = be.BuyMaxButton = Btn("BuyButton", buy.transform, 4, 2);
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
		ib.UpgradeSpeed = ib.UpgradeAcc = ib.UpgradeTurbo = upSpeed;
		ib.CustomizeSelect = select; ib.CustomizeVehicle = customize;
		ib.CharracterSelect = charSelect; ib.CircuitSelect = circSelect;
		ib.ConfirmPopUp = confirmPop;
		ib.BuyPopUp = buy;
		ib.BuyUpgradePopUp = Go("BuyUpgradePopUp", gui, 0, -1000, false);
		cb.InterfaceControl = ic;
		cb.ButtonsBehaviour = ib;

		SlideVehicle sv = Go("SlideVehicle", null).AddComponent<SlideVehicle>();
		sv.MyCamera = cb; sv.MyControl = nav; sv.btnSelect = select; sv.btnReturn = ib.ReturnButton; sv.CustomPoints = points;
		ib.CustomPropieties = sv;

		confirm.ButtonsBehaviour = ib;
		confirm.ModulesChanger = cb;
		confirm.RotationCamera = rot;
		confirm.BuyPopUp = buy;
		confirm.MyCam = cam2D;
		confirm.Acept = Btn("Acept", confirmPop.transform, -1, 0);
		confirm.Cancel = Btn("Cancel", confirmPop.transform, 1, 0);
	}

	string Header { get { return ic.Header.transform.GetChild(0).GetComponent<TextMesh>().text; } }
	Collider Point(string name) { return custom.FindChild("CustomPoints").FindChild(name).collider; }
	string WheelTag { get { return moto.FindChild("pivot_rueda_DR").GetChild(0).tag; } }

	void ToCustom()
	{
		Engine.Run(4f);
		Host.Tap(ib.RaceButton);
		Assert.Equal(CameraNavigation.Module.Custom, nav.CameraPoint);
		Engine.Run(3.2f);
		Assert.Equal(nav.Points[2].position, nav.transform.position);
		Assert.True(custom.gameObject.activeSelf);
	}

	[Fact]
	public void HomeToCircuitLoadThroughTaps()
	{
		Assert.Equal(nav.Points[0].position, nav.transform.position);
		ToCustom();
		Assert.Equal("SELECT\nVEHICLE", Header);
		Host.Tap(ib.CustomizeSelect);
		Engine.Run(3.2f);
		Assert.Equal(CameraNavigation.Module.Char, nav.CameraPoint);
		Assert.True(charModule.gameObject.activeSelf);
		Assert.Equal("SELECT\nCHARACTER", Header);
		SelectCharracter.MyCharracter = nav.Charracters.transform.GetChild(0).gameObject;
		Host.Tap(ib.CharracterSelect);
		Assert.Equal("Jake", RaceCharracterSelection.CharracterName);
		Engine.Run(3.2f);
		Assert.Equal(CameraNavigation.Module.Circ, nav.CameraPoint);
		Assert.True(circModule.gameObject.activeSelf);
		SelectLevelScript.LevelName = "Circuit7";
		Host.Tap(ib.CircuitSelect);
		Assert.Equal("Circuit7", LoadCircuit.levelName);
		Engine.Run(2.1f);
		Assert.Equal("LoadCircuit", Application.loadedLevelName);
	}

	// The carousel's pick (CustomPart, the garage's tests) stood in for by equipping the part as it does.
	void Pick(string part)
	{
		CustomPart.CustomizedPart = part;
		CustomPart.PresentItem = new GameObject("4_" + part + "_Name").transform;
		if (part.StartsWith("WHL")) CustomizeVehicle.Wheels(moto, part, false);
		else if (part.StartsWith("CHS")) CustomizeVehicle.Chasis(moto, part, false);
		else CustomizeVehicle.Escape(moto, part, false);
		Engine.Frame();
	}

	void Answer(Collider button)
	{
		Engine.Run(0.3f);
		Host.Tap(button);
		Engine.Run(0.3f);
	}

	[Fact]
	public void CustomizeConfirmCancelAndBuy()
	{
		ToCustom();
		Host.Tap(ib.CustomizeVehicle);
		Assert.Equal(P.CustomMoto, CameraBehaviour.State);
		Engine.Run(0.3f);
		Host.Tap(Point("customWheels"));
		Engine.Run(0.3f);
		Assert.Equal(P.CustomWheels, CameraBehaviour.State);
		Assert.True(cb.Wheels.GetComponent<CustomPart>().enabled);
		Assert.Equal("WHL-001_FR", WheelTag);

		// Cancel puts the old wheels back, then the chasis carousel asked for opens.
		Pick("WHL-002");
		Host.Tap(Point("customChasis"));
		Assert.Equal(P.ConfirmWheels, CameraBehaviour.State);
		Assert.True(ib.ConfirmPopUp.activeSelf);
		Answer(confirm.Cancel);
		Assert.Equal("WHL-001_FR", WheelTag);
		Assert.Equal(P.CustomChasis, CameraBehaviour.State);
		Assert.False(ib.ConfirmPopUp.activeSelf);

		// An owned chasis is equipped and saved.
		Pick("CHS-002");
		Host.Tap(Point("customEscape"));
		Assert.Equal(P.ConfirmChasis, CameraBehaviour.State);
		Answer(confirm.Acept);
		Assert.Equal("CHS-002", CustomizeVehicle.MyChasis);
		Assert.Equal("CHS-002", PlayerPrefs.GetString("MyChasis"));
		Assert.Equal(P.CustomEscape, CameraBehaviour.State);

		// A locked escape, confirmed from the return button, opens the buy pop-up.
		Pick("ESC-009");
		Host.Tap(ib.ReturnButton);
		Assert.Equal(P.ConfirmEscape, CameraBehaviour.State);
		Answer(confirm.Acept);
		Assert.Equal(P.BuyEscape, CameraBehaviour.State);
		Assert.True(ib.BuyPopUp.activeSelf);
		Assert.Equal(BuyElement.BuyPart.ESC, ib.BuyPopUp.GetComponent<BuyElement>().ThisPart);
	}
}
