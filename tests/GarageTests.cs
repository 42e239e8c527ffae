// The garage of the menu scene and the coin purchases of its pop-ups, built in code with the children
// and fields its scripts look up; IM.Awake's set-ups are called here in IM's order while the level loads, and the
// garage opens with no frame run before it, as IM.Start opens it after a race.
using System;
using System.Collections.Generic;
using System.Reflection;
using Prime31;
using UnityEngine;
using Xunit;
using S = OptionsController.CustomState;
using M = PopUpBasic.PredefMessage;

/// <summary>
/// xUnit builds a new instance for each test and calls Dispose after it; the constructor also calls
/// Dispose, so static state is reset before each test and after it.
/// </summary>
public class GarageTests : IDisposable
{
	Camera cam;
	OptionsController oc;
	CameraMovement camMove;
	BuyUpgrade upgrade;
	BuyElement buyElement;
	BuyCharracter buyChar;
	CharracterSelection chars;
	Transform moto, partList;
	/// <summary>
	/// Every message IM.ShowPopUp sends, in order; the tests compare the whole list.
	/// </summary>
	List<M> popUps = new List<M>();
	/// <summary>
	/// Counts IM.ShowMainMenu calls, that is, how often Return led out of the garage.
	/// </summary>
	int mainMenus;

	public GarageTests()
	{
		Host.Fresh();
		Dispose();
	}

	// The garage's static state and the store's listeners, as in a new process, for this test and the next.
	public void Dispose()
	{
		OptionsController.canInteractuate = true;
		CustomPart.PartType = CustomPart.TypeOf.Chasis;
		CustomPart.CustomizedPart = null;
		// initSetup is private and static, so it is reset through reflection; nothing else here
		// reaches it.
		typeof(CustomPart).GetField("initSetup", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		BuyUpgrade.Upgrade = BuyUpgrade.TypeUpgrade.Speed;
		// Clears every public static delegate on IM, so handlers that Garage added with += in an
		// earlier test do not fire twice.
		foreach (FieldInfo f in typeof(IM).GetFields(BindingFlags.Static | BindingFlags.Public))
			if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
		// The store's private static events are cleared the same way, so listeners from an earlier
		// purchase test are dropped.
		foreach (string e in new[] { "purchaseSuccessfulEvent", "purchaseFailedEvent" })
			typeof(StoreKitManager).GetField(e, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
	}

	/// <summary>
	/// Public instance fields only; a misspelt or non-public name makes GetField return null and
	/// the call throw.
	/// </summary>
	static void Set(object o, string field, object v) { o.GetType().GetField(field).SetValue(o, v); }
	static Texture2D Tex(string name) { return new Texture2D(8, 8) { name = name }; }
	static GameObject Child(string name, Transform parent, float x = 0, float y = 0, float z = 0) { return RaceScene.Child(name, parent, new Vector3(x, y, z)); }
	static TextMesh Text(string name, Transform parent, string text = "") { TextMesh t = Child(name, parent).AddComponent<TextMesh>(); t.text = text; return t; }
	static Texture Tx(Component c) { return c.renderer.material.mainTexture; }
	/// <summary>
	/// Throws if the child does not exist, since FindChild then returns null.
	/// </summary>
	static bool Shown(Transform t, string child) { return t.FindChild(child).gameObject.activeSelf; }
	static string Text(Component c, string child) { return c.transform.FindChild(child).GetComponent<TextMesh>().text; }
	/// <summary>
	/// Makes a thin box collider (depth 0.1) with a Renderer; when T is Collider it returns that
	/// BoxCollider instead of adding another component.
	/// </summary>
	static T Box<T>(string name, Transform parent, float x, float y, float z, float w = 0.8f, float h = 0.8f) where T : Component
	{
		GameObject go = RaceScene.Box<BoxCollider>(name, parent, new Vector3(x, y, z), new Vector3(w, h, 0.1f), false).gameObject;
		go.AddComponent<Renderer>();
		return typeof(T) == typeof(Collider) ? go.GetComponent<T>() : go.AddComponent<T>();
	}

	// The menu's bike: the race's BasicMoto children and the pieces the part animations move.
	static Transform Moto(Transform parent)
	{
		Transform m = Child("BasicMoto", parent, -1, 0, 15).transform;
		foreach (string c in new[] { "pivot_master", "manubrio", "Armason", "amortiguadores", "motor", "pivot_rueda_DI", "pivot_rueda_DR", "pivot_rueda_TI", "pivot_rueda_TD" })
			Child(c, m);
		return m;
	}

	T PopUp<T>(Transform root, string image, TextMesh header) where T : MonoBehaviour
	{
		// Named after the pop-up type and inactive, so the garage has to open it.
		GameObject go = Child(typeof(T).Name, root, 0, 0, 5);
		go.SetActive(false);
		foreach (string c in new[] { "BG", image }) Child(c, go.transform).AddComponent<Renderer>();
		Text("Money", Child("MyMoney", go.transform).transform);
		Text("Price", go.transform);
		T p = go.AddComponent<T>();
		Set(p, "MyCam", cam);
		Set(p, "HeaderMoney", header);
		// Each name must match a public field of T; for example BuyItemButton sits at (0, -3, 5)
		// and CloseButton at (5.5, 3.5, 5), each 1.5 wide.
		string[] buttons = { "CloseButton", "BuyItemButton", "BuyMinButton", "BuyMedButton", "BuyMaxButton" };
		float[] x = { 5.5f, 0, -3, 0, 3 }, y = { 3.5f, -3, -1.5f, -1.5f, -1.5f };
		for (int i = 0; i < 5; i++) Set(p, buttons[i], Box<Collider>(buttons[i], go.transform, x[i], y[i], 5, 1.5f));
		return p;
	}

	GameObject Panel(string name, Transform root, List<ShowAndHideAnim> anims)
	{
		ShowAndHideAnim a = Child(name, root).AddComponent<ShowAndHideAnim>();
		// The ShowAndHideAnim goes into the given list, so the controller's animCustom, animStats
		// or animChar lists reach it.
		a.dest = Vector3.up * 20;
		anims.Add(a);
		return a.gameObject;
	}

	// An upgrade row of the stats panel: its price, its 15 level bars and its button.
	void Row(string kind, float y)
	{
		Transform row = Child(kind, oc.menuStats.transform, 4, y, 10).transform;
		// "100" is only a starting text; upgrade.SetUp writes the price for the saved level, which
		// is why the upgrade test sees "300".
		Text("Price", row, "100");
		Child("ButtonColor", row);
		// For kind "Speed" this fills oc.UpgradeSpeed, upgrade.UpgradeSpeed and upgrade.uSpeed;
		// the field names are built from kind.
		Set(oc, "Upgrade" + kind, Box<BasicButton>("Button", row, 4, y, 10));
		Transform[] bars = new Transform[15];
		// 15 bars, one per level; the level-15 test expects no pop-up at the top.
		for (int i = 0; i < 15; i++) bars[i] = Child("Bar" + i, row).AddComponent<Renderer>().transform;
		Set(upgrade, "Upgrade" + kind, row);
		Set(upgrade, "u" + kind, bars);
	}

	void Garage()
	{
		RaceScene.RegisterPrefabs();
		// Marks two chassis, an exhaust, a wheel set and two riders as owned; CHS-003 and Jake
		// stay locked for the purchase tests.
		foreach (string owned in new[] { "CHS-001", "CHS-002", "ESC-001", "WHL-001", "Kevin", "Penny" }) PlayerPrefs.SetInt(owned, 1);
		RaceCharracterSelection.CharracterName = PlayerPrefs.GetString("SelectedChar", "Kevin");
		// This builder runs when StartGameScene loads, so every field here is set from inside the
		// load.
		Engine.RegisterLevel("StartGameScene", () =>
		{
			GameObject root = new GameObject("GUI Camera");
			cam = root.AddComponent<Camera>();
			cam.orthographic = true;
			Transform r = root.transform;
			TextMesh header = Text("Header", r);
			oc = Child("Options", r).AddComponent<OptionsController>();
			oc.MyCam = cam;
			oc.Return = Box<BasicButton>("Return", r, -6, 4.3f, 10);
			oc.ToRun = Box<BasicButton>("ToRun", r, 6, -4.3f, 10);
			oc.ToRun.gameObject.AddComponent<ShowAndHideAnim>();
			Text("text", oc.ToRun.transform);
			Text("textShadow", oc.ToRun.transform);
			oc.buttonCustomize = Box<BasicButton>("TabCustom", r, -3, 4.3f, 10);
			oc.buttonCustomizeText = Tex("custom");
			oc.buttonStats = Box<BasicButton>("TabStats", r, -1.5f, 4.3f, 10);
			oc.buttonStatsText = Tex("stats");
			oc.buttonCharacter = Box<BasicButton>("TabChar", r, 0, 4.3f, 10);
			GameObject tournaments = Child("Tournaments", r);
			// Inactive so the tournament list does not run until the garage reaches it.
			tournaments.SetActive(false);
			oc.ControlTorneo = tournaments.AddComponent<TournamentControl>();
			Child("TournamentContainer", tournaments.transform).AddComponent<Swipe>();
			oc.MainCameraControl = camMove = Child("Camera Control", r).AddComponent<CameraMovement>();

			oc.menuCustom = Panel("Custom", r, oc.animCustom);
			oc.CustomChasis = Box<BasicButton>("Chasis", oc.menuCustom.transform, -6, 2, 10);
			oc.CustomWheels = Box<BasicButton>("Wheels", oc.menuCustom.transform, -6, 1, 10);
			oc.CustomEscape = Box<BasicButton>("Escape", oc.menuCustom.transform, -6, 0, 10);
			// The tall collider takes the vertical drag that scrolls the part list; the one below
			// takes the horizontal drag that turns the bike.
			oc.collItens = Box<Collider>("Items", r, -4, 0, 12, 2, 8);
			oc.collMoto = Box<Collider>("MotoColl", r, -1, 0, 12, 3, 3);
			moto = Moto(r);
			oc.partWheels = Child("PartWheels", r);
			oc.partEscape = Child("PartEscape", r);
			oc.partChasis = Child("PartChasis", r, -4, 2.5f, 10);
			// Parts start hidden; opening a tab shows its own list.
			foreach (GameObject part in new[] { oc.partChasis, oc.partWheels, oc.partEscape }) part.SetActive(false);
			partList = Child("cntChasis", oc.partChasis.transform).transform;
			for (int i = 1; i <= 3; i++)
			{
				// For i = 2 the name is "2_CHS-002_Model2", which Item(i) rebuilds to find it.
				Transform item = Box<Collider>(i + "_CHS-00" + i + "_Model" + i, partList, -4, 2.5f, 10, 1.6f, 1).transform;
				item.renderer.material.mainTexture = Tex("bw" + i);
				Text("PriceTextChar", Box<Collider>("PriceBoxItems", item, -3.5f, 2.5f, 9.5f, 0.6f, 0.6f).transform, "500");
			}
			buyElement = PopUp<BuyElement>(r, "ItemIMG", header);
			CustomPart list = partList.gameObject.AddComponent<CustomPart>();
			list.BuyPopUp = buyElement.gameObject;
			list.MyMoto = moto;
			list.SlideCam = cam;
			list.PartSound = partList.gameObject.AddComponent<AudioSource>();
			list.StaticCollider = oc.collItens;
			list.MotoCollider = oc.collMoto;
			// The tests expect the fitted part's item to show the color texture and the others the
			// bw one, e.g. Item(1) shows "color1" at first.
			list.backBW = new Texture[] { Tex("bw1"), Tex("bw2"), Tex("bw3") };
			list.backColor = new Texture[] { Tex("color1"), Tex("color2"), Tex("color3") };
			list.parent = oc.partChasis.transform;
			list.DivisorLine = 0.2f;

			oc.menuStats = Panel("Stats", r, oc.animStats);
			oc.BuyPopUp = (upgrade = PopUp<BuyUpgrade>(r, "Icon", header)).gameObject;
			upgrade.icon = upgrade.transform.FindChild("Icon").renderer;
			upgrade.velIcon = Tex("velIcon");
			upgrade.LevelFillSpeed = Tex("speedFill");
			Row("Speed", 2);
			Row("Acc", 0.5f);
			Row("Turbo", -1);

			oc.menuCharacters = Panel("Characters", r, oc.animChar);
			chars = oc.menuCharacters.AddComponent<CharracterSelection>();
			chars.MyCam = cam;
			string[] riders = { "Kevin", "Penny", "Jake" };
			for (int i = 0; i < 3; i++)
			{
				// Named "1_Kevin", "2_Penny", "3_Jake"; Rider finds them by the end of the name.
				GameObject rider = Box<Collider>((i + 1) + "_" + riders[i], chars.transform, 1.5f + i * 1.5f, 3.2f, 12, 1.2f, 1.2f).gameObject;
				rider.layer = 10;
				rider.renderer.material.mainTexture = Tex(riders[i] + "_1");
				Text("PriceTextChar", Child("PriceBoxChar", rider.transform).transform, "800");
			}
			chars.BuyPopUp = (buyChar = PopUp<BuyCharracter>(r, "CharIMG", header)).gameObject;
			buyChar.CharSelect = chars;

			GameObject pop = Child("PopUp", r, 0, 0, 4);
			pop.SetActive(false);
			PopUpBasic popUp = pop.AddComponent<PopUpBasic>();
			popUp.iconNoMoney = Child("NoMoney", pop.transform).AddComponent<Renderer>();
			popUp.iconOK = Child("OK", pop.transform).AddComponent<Renderer>();
			popUp.popupMessage = Text("Message", pop.transform);
			popUp.popupMessageShadow = Text("Shadow", pop.transform);
			(popUp.back = Child("Back", pop.transform)).AddComponent<Renderer>();
			popUp.popUpAnchor = Child("Anchor", pop.transform);
			popUp.SetUp();
			oc.SetUp();
			camMove.SetUp();
			CustomizeVehicle.LoadCustom(moto, false);
			upgrade.SetUp();
		});
		// Subscribed after the level is registered but before it loads, so messages sent during
		// the load are recorded.
		IM.ShowPopUp += m => popUps.Add(m);
		IM.ShowMainMenu += () => mainMenus++;
		Engine.LoadLevel("StartGameScene");
	}

	void Open(OptionsController.CustomState state)
	{
		IM.ShowCustomize(state);
		// The Custom view gets 2.5 seconds to settle, the other views 1.1.
		Engine.Run(state == S.Custom ? 2.5f : 1.1f);
	}

	// A finger (with the mouse it drives) down on a collider for a frame, moved by a delta if given, and up.
	static void Tap(Component c, float dx = 0, float dy = 0)
	{
		// Mouse and touch are both set so whichever input the script reads sees the same press.
		Vector3 p = Host.ScreenPoint(c.GetComponent<Collider>());
		Input.SetMouse(p, true);
		Input.SetTouches(new Touch { position = p, phase = TouchPhase.Began });
		Engine.Frame();
		// Only a non-zero delta adds a Moved frame; a plain tap is a down frame and an up frame.
		if (dx != 0 || dy != 0)
		{
			Input.SetTouches(new Touch { position = p, phase = TouchPhase.Moved, deltaPosition = new Vector2(dx, dy) });
			Engine.Frame();
		}
		Input.SetMouse(p, false);
		Input.SetTouches(new Touch { position = p, phase = TouchPhase.Ended });
		Engine.Frame();
		// Clears the touches without running a frame, so the next frame sees no finger.
		Input.SetTouches();
	}

	/// <summary>
	/// Saved at once, so the assertions on PlayerPrefs "Money" start from this amount.
	/// </summary>
	static void Coins(int n) { Money.GameMoney = n; Money.SaveMoney(); }
	/// <summary>
	/// True only when every named event was sent; with no names it is true.
	/// </summary>
	static bool Sent(params string[] names) { return Array.TrueForAll(names, n => GA.API.Design.Events.Exists(e => e.Name == n)); }
	Transform Item(int i) { return partList.FindChild(i + "_CHS-00" + i + "_Model" + i); }
	Transform Rider(string name) { foreach (Transform t in chars.transform) if (t.name.EndsWith(name)) return t; return null; }
	/// <summary>
	/// The first child whose tag starts with "CHS", or null when the bike has no chassis.
	/// </summary>
	static string Chasis(Transform bike) { foreach (Transform t in bike) if (t.tag.StartsWith("CHS")) return t.tag; return null; }

	[Fact]
	public void NavigationGoesCustomizeStatsCharactersTournamentListAndBack()
	{
		Garage();
		Open(S.Custom);
		Assert.Same(oc.buttonCustomizeText, Tx(oc.buttonCustomize));
		Assert.Equal(oc.animCustom[0].oPos, oc.animCustom[0].transform.localPosition);
		// Opening Custom shows the chassis list and turns on its scroll collider.
		Assert.True(oc.partChasis.activeSelf && oc.collItens.enabled);
		Tap(oc.ToRun);
		Assert.Same(oc.buttonStatsText, Tx(oc.buttonStats));
		Assert.Equal("Next", Text(oc.ToRun, "text"));
		Tap(oc.ToRun);
		Assert.Equal("Ready", Text(oc.ToRun, "textShadow"));
		Engine.Run(1.1f);
		Assert.Equal(oc.animChar[0].oPos, oc.animChar[0].transform.localPosition);
		Tap(oc.ToRun);
		Assert.Equal(CameraMovement.CameraState.TournamentList, camMove.ThatState);
		// Inside a tournament, Return goes back to the list and only the second Return leaves it.
		IM.ShowTournament(null);
		Tap(oc.Return);
		Assert.Equal(CameraMovement.CameraState.TournamentList, camMove.ThatState);
		Tap(oc.Return);
		Assert.Equal(CameraMovement.CameraState.Customize, camMove.ThatState);
		Engine.Run(1.1f);
		Tap(oc.CustomWheels);
		Assert.True(oc.partWheels.activeSelf && !oc.partChasis.activeSelf);
		Tap(oc.Return);
		// Leaving the Customize view with Return shows the main menu once.
		Assert.Equal(1, mainMenus);
		Assert.True(Sent("Torneo:Stats", "Torneo:Personajes", "Torneo:Avanzar", "Torneo:Atras:TorneoLista", "Torneo:Atras:Customizar", "Torneo:Customizar:Ruedas", "Torneo:Atras:Menu"));

		// An upgrade button opens its pop-up; while it is open the garage's buttons do nothing.
		Open(S.Stats);
		Tap(oc.UpgradeTurbo);
		Assert.True(upgrade.gameObject.activeSelf);
		Tap(oc.ToRun);
		// The Stats tab keeps its texture: with the pop-up open, ToRun did not move on.
		Assert.Same(oc.buttonStatsText, Tx(oc.buttonStats));
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void PartsEquipAndAreRememberedAndALockedOneIsBought()
	{
		Coins(1000);
		Garage();
		Open(S.Custom);
		Assert.Equal("color1", Tx(Item(1)).name);
		Assert.True(Item(2).collider.enabled && !Shown(Item(2), "PriceBoxItems"));
		Assert.True(!Item(3).collider.enabled && Shown(Item(3), "PriceBoxItems"));
		Tap(oc.collMoto, dx: 20);
		// A 20-pixel drag to the right turns the bike to 340 degrees, that is 20 degrees back from
		// 0.
		Assert.Equal(340, moto.eulerAngles.y, 2);
		float y = partList.position.y;
		Tap(oc.collItens, dy: 20);
		// A 20-pixel upward drag moves the list up by one unit.
		Assert.Equal(y + 1, partList.position.y, 3);

		Tap(Item(2));
		Engine.Run(0.2f);
		Assert.Equal("CHS-002", Chasis(moto));
		// The newly fitted chassis is expected to carry an iTween component, as its fit-on
		// animation.
		Assert.NotNull(moto.FindChild("CHS-002(Clone)").GetComponent<iTween>());
		Assert.Equal("CHS-002", PlayerPrefs.GetString("MyChasis"));
		Assert.Equal("color2", Tx(Item(2)).name);

		Tap(Item(3).FindChild("PriceBoxItems"));
		Engine.Run(0.5f);
		Assert.Equal("500", Text(buyElement, "Price"));
		Assert.Equal("CHS-003", Tx(buyElement.transform.FindChild("ItemIMG")).name);
		Tap(buyElement.BuyItemButton);
		Engine.Run(2);
		// 1000 coins less the price of 500.
		Assert.Equal(500, PlayerPrefs.GetInt("Money"));
		Assert.Equal(1, PlayerPrefs.GetInt("CHS-003"));
		Assert.False(Shown(Item(3), "PriceBoxItems") || buyElement.gameObject.activeSelf);
		Assert.Equal("CHS-003", Chasis(moto));
		Assert.Equal("CHS-003", PlayerPrefs.GetString("MyChasis"));
		Assert.Equal(new[] { M.Congratulations }, popUps);
		Assert.True(Sent("Torneo:Customizar:Chasis:Model2", "Torneo:Customizar:Chasis:Model3:AbrioCompra", "Torneo:Customizar:Chasis:Model3:Compro"));

		// Another scene's bike is built from what was saved, with its rider.
		Transform bike = null;
		// A fresh bike with no parent and a LoadCustomizations pointing at it, built the way
		// another scene builds one.
		Engine.Build(() => (bike = Moto(null)).gameObject.AddComponent<LoadCustomizations>().car = bike);
		Engine.Frame();
		Assert.Equal("CHS-003", Chasis(bike));
		Assert.NotNull(bike.FindChild("pivot_rueda_DI").FindChild("WHL-001_FR(Clone)"));
		// No rider was chosen, so Kevin, the default for SelectedChar, rides.
		Assert.NotNull(bike.FindChild("Charracter_Kevin(Clone)"));
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void CustomizedPartIsTheLastTriedOn()
	{
		Garage();
		PlayerPrefs.SetString("MyChasis", "CHS-009"); // fitted elsewhere: none of the list is the fitted one
		Open(S.Custom);
		Tap(Item(2));
		Engine.Run(0.2f);
		Assert.Equal("CHS-002", CustomPart.CustomizedPart);
		Assert.Equal("CHS-002", Chasis(moto));
		Tap(Item(1));
		Engine.Run(0.2f);
		Assert.Equal("CHS-001", CustomPart.CustomizedPart);
		Assert.Equal("CHS-001", Chasis(moto));
	}

	[Fact]
	public void UpgradeRaisesTheLevelAndItsPriceAndSpendsTheCoins()
	{
		Coins(1000);
		PlayerPrefs.SetInt("Speed", 3);
		Garage();
		// At level 3 the price already reads 300 before any tap, set during the load, and bar
		// index 3 is still empty.
		Assert.Equal("300", Text(upgrade.UpgradeSpeed, "Price"));
		Assert.Null(Tx(upgrade.uSpeed[3]));
		Open(S.Stats);
		Tap(oc.UpgradeSpeed);
		Engine.Run(1);
		Assert.Same(upgrade.velIcon, upgrade.icon.material.mainTexture);
		Assert.Equal("300", Text(upgrade, "Price"));
		Tap(upgrade.BuyItemButton);
		Engine.Run(0.6f);
		Assert.Equal(700, PlayerPrefs.GetInt("Money"));
		Assert.Equal(4, PlayerPrefs.GetInt("Speed"));
		// Level 4 fills bar index 3, so the filled bars are one fewer than the level.
		Assert.Same(upgrade.LevelFillSpeed, Tx(upgrade.uSpeed[3]));
		// The price is 100 per level: level 3 costs 300 and level 4 costs 400.
		Assert.Equal("400", Text(upgrade.UpgradeSpeed, "Price"));
		Assert.False(upgrade.gameObject.activeSelf);
		Assert.Equal(new[] { M.Congratulations }, popUps);
		Assert.Contains(GA.API.Design.Events, e => e.Name == "Torneo:Stats:Velocidad:Compro" && e.Value == 4);
		Engine.RegisterLevel("Circuit43", () => RaceScene.Build());
		Engine.LoadLevel("Circuit43");
		// Level 4 gives three steps over the base: 1 + speedAdd * 3.
		Assert.Equal(1 + BuyUpgrade.speedAdd * 3, GM.mainPlayerProperties.speed, 5);
		Assert.Equal(4, PlayerPrefs.GetInt("Speed"));
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void UpgradeAtLevel15DoesNotOpen()
	{
		PlayerPrefs.SetInt("Acceleration", 15);
		Garage();
		Open(S.Stats);
		Tap(oc.UpgradeAcc);
		Assert.False(upgrade.gameObject.activeSelf);
		// No pop-up opened, so interaction is never locked.
		Assert.True(OptionsController.canInteractuate);
	}

	[Fact]
	public void CharactersSelectOwnedAndBuyLockedAndTheChosenRides()
	{
		Coins(1000);
		PlayerPrefs.SetString("SelectedChar", "Penny");
		Garage();
		Assert.False(Shown(Rider("Kevin"), "PriceBoxChar"));
		Assert.True(Shown(Rider("Jake"), "PriceBoxChar"));
		// The selected rider shows texture "_2", other owned ones "_1", and the buy pop-up "_3",
		// as for Jake below.
		Assert.Equal("Penny_2", Tx(Rider("Penny")).name);
		Open(S.Charr);
		Tap(Rider("Kevin"));
		Assert.Equal("Kevin_2", Tx(Rider("Kevin")).name);
		Assert.Equal("Penny_1", Tx(Rider("Penny")).name);
		Assert.Equal("Kevin", PlayerPrefs.GetString("SelectedChar"));

		Tap(Rider("Jake"));
		Engine.Run(0.5f);
		Assert.Equal("800", Text(buyChar, "Price"));
		Assert.Equal("Jake_3", Tx(buyChar.transform.FindChild("CharIMG")).name);
		Tap(buyChar.BuyItemButton);
		Engine.Run(0.6f);
		// 1000 coins less 800 for Jake.
		Assert.Equal(200, PlayerPrefs.GetInt("Money"));
		Assert.Equal(1, PlayerPrefs.GetInt("Jake"));
		Assert.False(Shown(Rider("Jake"), "PriceBoxChar") || buyChar.gameObject.activeSelf);
		// A bought rider is selected at once, so Jake rides in the race loaded below.
		Assert.Equal("Jake", PlayerPrefs.GetString("SelectedChar"));
		Assert.True(Sent("Torneo:Personajes:Kevin", "Torneo:Personajes:Kevin:AbrioCompra", "Torneo:Personajes:Jake:Compro"));

		Engine.RegisterLevel("Circuit43", () => RaceScene.Build());
		Engine.LoadLevel("Circuit43");
		Engine.Frame();
		Assert.NotNull(GM.mainCar.transform.FindChild("BasicMoto").FindChild("Charracter_Jake(Clone)"));
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void BuyingWithoutEnoughCoinsShowsNoMoney()
	{
		Coins(50);
		Garage();
		Open(S.Custom);
		Tap(Item(3).FindChild("PriceBoxItems"));
		Engine.Run(0.5f);
		Tap(buyElement.BuyItemButton);
		Engine.Run(2);
		Tap(buyElement.CloseButton);
		Open(S.Stats);
		Tap(oc.UpgradeSpeed);
		Engine.Run(1);
		Tap(upgrade.BuyItemButton);
		Engine.Run(2);
		Tap(upgrade.CloseButton);
		Open(S.Charr);
		Tap(Rider("Jake"));
		Engine.Run(0.5f);
		Tap(buyChar.BuyItemButton);
		// One NoMoney for each of the three attempts, in the order tried: part, upgrade, rider.
		Assert.Equal(new[] { M.NoMoney, M.NoMoney, M.NoMoney }, popUps);
		// GetInt with default 1 reads an unset Speed as level 1, so the failed upgrade left the
		// level unsaved.
		Assert.True(PlayerPrefs.GetInt("CHS-003") == 0 && PlayerPrefs.GetInt("Speed", 1) == 1 && PlayerPrefs.GetInt("Jake") == 0);
		Assert.Equal(50, PlayerPrefs.GetInt("Money"));
		Assert.True(Sent("Torneo:Customizar:Chasis:Model3:Cerrar", "Torneo:Stats:Velocidad:Cerrar"));
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void CoinPackFailsUnpaidAndAddsItsCoinsWhenPaid()
	{
		Coins(100);
		Garage();
		Open(S.Charr);
		Tap(Rider("Jake"));
		Engine.Run(0.5f);
		Tap(buyChar.BuyMinButton);
		Assert.Equal(new[] { M.BuyFailed }, popUps);
		Assert.Equal(100, PlayerPrefs.GetInt("Money"));
		// The finally resets the static flag even if the tap throws, so later taps and tests run
		// unpaid again.
		StoreKitBinding.paying = true;
		try { Tap(buyChar.BuyMaxButton); }
		finally { StoreKitBinding.paying = false; }
		// The largest pack adds 25000 coins to the 100 held.
		Assert.Equal(25100, PlayerPrefs.GetInt("Money"));
		Engine.Run(2);
		Tap(buyChar.CloseButton);
		Engine.Run(1);
		Assert.False(buyChar.gameObject.activeSelf);
		Money.BuyMoreCoins(2);
		// Still only the BuyFailed entry: neither the paid pack nor this direct call added a
		// pop-up message.
		Assert.Single(popUps);
		Assert.Equal(0, Engine.errors);
	}
}
