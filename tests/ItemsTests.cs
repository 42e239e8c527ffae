// Coins, turbo items (with the pick-up join and the turbo button) and item segments.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ItemsTests
{
	/// <summary>
	/// Looked up by name on each use, so it finds the camera of the scene loaded at that moment.
	/// </summary>
	static Camera GuiCam { get { return GameObject.Find("GUI Camera").GetComponent<Camera>(); } }

	// The player holding the wheel until cond, at most max seconds.
	static bool Drive(System.Func<bool> cond, float max)
	{
		// Checks cond before each frame and once more after time runs out, so the result says
		// whether it held at the end; time advances by Engine.frameTime per frame.
		for (float t = 0; t < max; t += Engine.frameTime)
		{
			if (cond()) return true;
			RaceScene.HoldWheelTowardAhead();
			Engine.Frame();
		}
		return cond();
	}

	// The race HUD's coin animation and the in-game pop-up.
	static PopupInGame Hud()
	{
		GameObject hud = RaceScene.Child("CoinAnimation", GuiCam.transform, new Vector3(4, 3, 9));
		CoinAnimation ca = hud.AddComponent<CoinAnimation>();
		// The flying coin is a prefab registered as "HudCoin", so its copies are found as
		// "HudCoin(Clone)".
		ca.coin = Engine.Prefab("HudCoin", go => { });
		ca.dest = hud.transform;
		ca.interfaceCam = GuiCam;
		ca.audiosSources = hud.AddComponent<AudioSource>();
		ca.coinClip = new AudioClip("coin", 0.2f);
		// Three pick-up sounds, all the same clip here.
		ca.coins = new AudioClip[] { ca.coinClip, ca.coinClip, ca.coinClip };
		GameObject pop = RaceScene.Child("Popup", GuiCam.transform, new Vector3(0, 2, 9));
		ShowAndHideAnim anim = pop.AddComponent<ShowAndHideAnim>();
		anim.dest = Vector3.up * 3;
		anim.hideTime = 0.2f;
		PopupInGame p = pop.AddComponent<PopupInGame>();
		p.textMessage = RaceScene.Child("Text", pop.transform, Vector3.zero).AddComponent<TextMesh>();
		return p;
	}

	static GameObject Coin(Vector3 at)
	{
		// A one-unit trigger box tagged "C", the tag coins are found by.
		return RaceScene.Box<BoxCollider>("Coin", null, at, Vector3.one, true, "C").gameObject;
	}

	// A coin laid on a car: the car touches it on the next physics step.
	static GameObject Touch(Car car)
	{
		GameObject coin = Coin(car.transform.position);
		// Unity's bool conversion is false for a destroyed object, so this waits up to half a
		// second for the coin to be taken; the returned reference then tests false if it was.
		Engine.RunUntil(() => !coin, 0.5f);
		return coin;
	}

	static string Message(string id)
	{
		// Localized text broken at 30 characters, the form the pop-up is expected to show.
		return LocalizationManager.GetText(id).text.StringBreaker(30);
	}

	[Fact]
	public void PlayersCoinAddsOneSavesAndLeavesItsEffect()
	{
		Host.Race(1, gm => Hud());
		GameObject got = null;
		GM.GotCoin += o => got = o;

		GameObject coin = Touch(GM.mainCar);
		Assert.False(coin);

		// One coin adds one to the game money, and the same total is saved under "Money".
		Assert.Equal(1, Money.GameMoney);
		Assert.Equal(1, PlayerPrefs.GetInt("Money"));
		Assert.Same(coin, got);
		// The coin's leftover effect and the HUD's flying coin exist right after the touch; the
		// effect is gone 1.1 s later.
		Assert.NotNull(GameObject.Find("Coin(Clone)"));
		Assert.NotNull(GameObject.Find("HudCoin(Clone)"));
		Engine.Run(1.1f);
		Assert.Null(GameObject.Find("Coin(Clone)"));
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void MessagesPast200_600_900ShowOnceEachOneAfterAnother()
	{
		PopupInGame popup = null;
		Host.Race(1, gm => popup = Hud());
		Car car = GM.mainCar;
		// Each threshold is set just before a touch: 200 to 201, 201 to 202 with no new message,
		// 600 to 601, 900 to 901 and 10000 to 10001, the saved total.
		Money.GameMoney = 200;
		Touch(car);
		Touch(car);
		Money.GameMoney = 600;
		Touch(car);
		Money.GameMoney = 900;
		Touch(car);
		Money.GameMoney = 10000;
		Touch(car);

		Assert.Equal(10001, PlayerPrefs.GetInt("Money"));
		foreach (string m in new[] { "M200", "M600", "M900", "M10000" })
			Assert.Equal(1, PlayerPrefs.GetInt(m));
		// cong200 is long enough to be broken onto two lines.
		Assert.Contains("\n", Message("cong200"));
		List<string> shown = new List<string>();
		// Records each change of text while the pop-up is up, capped at twelve seconds of game
		// time; the three messages must come in order, each once, and the pop-up must then close.
		while (popup.gameObject.activeSelf && Time.time < 12)
		{
			if (shown.Count == 0 || shown[shown.Count - 1] != popup.textMessage.text)
				shown.Add(popup.textMessage.text);
			Engine.Frame();
		}
		Assert.Equal(new[] { Message("cong200"), Message("cong600"), Message("cong900") }, shown);
		Assert.False(popup.gameObject.activeSelf);
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void DoubleCountsTwoAndARivalTakesTheCoinForNothing()
	{
		Host.Race(1, gm => Hud());
		int got = 0;
		GM.GotCoin += o => got++;
		Car rival = System.Array.Find(GM.cars, c => c != GM.mainCar);
		// The rival's coin is destroyed too, but no money is added, no event is raised and no
		// "Money" key is saved.
		Assert.False(Touch(rival));
		Assert.Equal(0, Money.GameMoney);
		Assert.Equal(0, got);
		Assert.False(PlayerPrefs.HasKey("Money"));

		// With the double power-up on the player's car one coin counts two, yet GotCoin is raised
		// once.
		new GameObject("Double").AddComponent<DoubleActive>().InitPowerUp(GM.mainCar);
		Touch(GM.mainCar);
		Assert.Equal(2, Money.GameMoney);
		Assert.Equal(1, got);
		Assert.Equal(0, Engine.errors);
	}

	// The turbo item, its placement and the turbo button with its textures.
	static TurboIten turboItem;
	static ButtonTurbo turboButton;
	static Texture normal = new Texture2D(8, 8) { name = "normal" }, over = new Texture2D(8, 8) { name = "over" }, deac = new Texture2D(8, 8) { name = "deac" };

	static void TurboScene(GameplayManager gm)
	{
		Random.seed = 1; // the same drops every run: the first one falls away from the cars on the grid
		new GameObject("Itens").AddComponent<ItenPlacement>();
		// A 2-unit trigger tagged "T" at the origin; once placed, it is expected 20 units above
		// the nearest path point.
		turboItem = RaceScene.Box<BoxCollider>("Turbo", null, Vector3.zero, Vector3.one * 2, true, "T").gameObject.AddComponent<TurboIten>();
		GameObject b = RaceScene.Child("ButtonTurbo", GuiCam.transform, new Vector3(5, -3, 9));
		b.AddComponent<BoxCollider>();
		b.AddComponent<Renderer>().material.mainTexture = normal;
		b.AddComponent<BasicButton>();
		turboButton = b.AddComponent<ButtonTurbo>();
		turboButton.over = over;
		turboButton.deac = deac;
	}

	static Vector3 ClosestOnPath(Vector3 p)
	{
		// The main path point nearest p, found through AITarget's index search.
		return GM.mainPath[AITarget.FindClosestIndexOnMainPath(p)];
	}

	static bool Landed()
	{
		Vector3 p = turboItem.transform.position;
		// Landed means collidable and resting 0.3 above its path point, within a thousandth of a
		// unit.
		return turboItem.collider.enabled && Vector3.Distance(p, ClosestOnPath(p) + Vector3.up * 0.3f) < 1e-3f;
	}

	// The falling item, still far above the cars, moved over a car: it falls on that car only.
	static int PickTurbo(Car car)
	{
		Engine.Frame();
		// Waits up to 5 s for the item to be collidable and below height 5 while it falls.
		Engine.RunUntil(() => turboItem.collider.enabled && turboItem.transform.position.y < 5, 5);
		Vector3 p = car.transform.position;
		// Only x and z change, so the item keeps its height and falls onto that car's spot.
		turboItem.transform.position = new Vector3(p.x, turboItem.transform.position.y, p.z);
		int before = car.turbos;
		Engine.RunUntil(() => car.turbos > before, 1);
		Engine.Frame();
		return car.turbos - before;
	}

	[Fact]
	public void TurboFallsOnThePathIsPickedUpAndTheButtonBoostsTheCar()
	{
		Host.Race(1, TurboScene);
		Car car = GM.mainCar;
		GameObject fx = new GameObject("TurboEffect");
		fx.transform.parent = car.transform;
		ParticleSystem ps = RaceScene.Child("Flame", fx.transform, Vector3.zero).AddComponent<ParticleSystem>();
		car.turboEffect = fx.transform;
		Engine.Frame();
		Vector3 top = turboItem.transform.position;
		// After the first frame the item hangs 20 units above the closest path point.
		Assert.Equal(0f, Vector3.Distance(top, ClosestOnPath(top) + Vector3.up * 20), 3);
		Assert.True(Engine.RunUntil(Landed, 10));
		// The player has no turbos yet, so the button's collider is off.
		Assert.False(turboButton.collider.enabled);

		int raised = 0;
		GM.GotTurbo += (c, t) => { if (c == car && t == turboItem.transform) raised++; };
		Assert.Equal(1, PickTurbo(car));
		Assert.Equal(1, raised);
		Assert.True(turboButton.collider.enabled);
		Assert.Same(normal, turboButton.renderer.material.mainTexture);
		Assert.False(turboItem.collider.enabled);
		// Once taken, the item is back 20 above the path and not collidable.
		Assert.Equal(20f, turboItem.transform.position.y - ClosestOnPath(turboItem.transform.position).y, 3);

		// Drives until two seconds past the start, at most six; normal top speed is taken as the
		// speed property times GM.maxVel.
		Drive(() => GM.startTime > 0 && Time.time > GM.startTime + 2, 6);
		float normalTop = car.properties.speed * GM.maxVel;
		bool on = false, off = false;
		car.activateTurbo += () => on = true;
		car.deactivateTurbo += () => off = true;
		// Lifts the finger Drive left on the wheel, so the tap is a fresh press.
		Input.SetMouse(Vector3.zero, false);
		Engine.Frame();
		Host.Tap(turboButton);
		Assert.True(on && ps.isPlaying);
		Assert.Equal(0, car.turbos);
		Assert.Same(deac, turboButton.renderer.material.mainTexture);
		float fastest = 0;
		// Keeps the highest speed until the turbo ends, allowing turboTime plus a second; it must
		// beat normal top by 30%, and two seconds later speed must be back within 10% of it.
		Drive(() => { fastest = Mathf.Max(fastest, car.velMag); return off; }, car.properties.turboTime + 1);
		Assert.True(off);
		Assert.False(ps.isPlaying);
		Assert.True(fastest > normalTop * 1.3f, fastest + " vs " + normalTop);
		Drive(() => false, 2);
		Assert.InRange(car.velMag, normalTop * 0.9f, normalTop * 1.1f);
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void ButtonShowsOverThenNormalWhileTurbosAreLeftAndIgnoresRivals()
	{
		Host.Race(1, TurboScene);
		Car rival = System.Array.Find(GM.cars, c => c != GM.mainCar);
		// A rival's pick-up counts for that car but leaves the player's button disabled.
		Assert.Equal(1, PickTurbo(rival));
		Assert.False(turboButton.collider.enabled);

		Assert.Equal(1, PickTurbo(GM.mainCar));
		Assert.Equal(1, PickTurbo(GM.mainCar));
		Assert.Equal(2, GM.mainCar.turbos);
		// With two turbos a tap uses one and shows the over texture with the button disabled; 1.1
		// s later it is normal and enabled again, as one turbo remains.
		Host.Tap(turboButton);
		Assert.Equal(1, GM.mainCar.turbos);
		Assert.Same(over, turboButton.renderer.material.mainTexture);
		Assert.False(turboButton.collider.enabled);
		Engine.Run(1.1f);
		Assert.Same(normal, turboButton.renderer.material.mainTexture);
		Assert.True(turboButton.collider.enabled);
		Assert.Equal(0, Engine.errors);
	}

	// Segments around the circuit and the coin and power-up layouts they take.
	static List<ItenSegment> segments;
	static SegmentManager manager;

	static GameObject Layout(string name, string piece, params Vector3[] at)
	{
		// Each layout is a prefab under "Segments/" holding an ItenSegmentDefinition and one child
		// named piece per point.
		return Engine.Prefab("Segments/" + name, go =>
		{
			go.AddComponent<ItenSegmentDefinition>();
			foreach (Vector3 p in at) RaceScene.Child(piece, go.transform, p);
		});
	}

	static void SegmentScene(int count)
	{
		// SegmentManager keeps its segment list in a private static field, so it is nulled here to
		// start this scene without the list from an earlier race.
		typeof(SegmentManager).GetField("segments", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		segments = new List<ItenSegment>();
		Host.Race(1, gm =>
		{
			manager = new GameObject("Segments").AddComponent<SegmentManager>();
			manager.segmentCoins = new[] { Layout("Coins", "Coin", new Vector3(-1.5f, 0, -7.5f), new Vector3(0.3f, 0.2f, 2.2f), new Vector3(1.5f, 0, 7.5f)) };
			manager.segmentPower = new[] { Layout("Power", "Box", new Vector3(-0.5f, 0, 0.1f), new Vector3(0.5f, 0, 0.1f)) };
			for (int i = 0; i < count; i++)
			{
				// (i * (count - 1)) % count equals count - i for i > 0, so segments are made in
				// reverse order around the circle; with count 6, i = 1 takes slot 5, a = 2π × 5.5
				// / 6 = 330°.
				float a = Mathf.PI * 2f * ((i * (count - 1)) % count + 0.5f) / count;
				// On a circle of radius 14 at height 1; the facing (cos a, 0, sin a) is the
				// circle's tangent in the direction of growing a.
				GameObject s = RaceScene.Child("Segment" + i, null, new Vector3(Mathf.Sin(a) * 14, 1, -Mathf.Cos(a) * 14));
				s.transform.rotation = Quaternion.LookRotation(new Vector3(Mathf.Cos(a), 0, Mathf.Sin(a)));
				ItenSegment seg = s.AddComponent<ItenSegment>();
				seg.distX = 4;
				seg.distZ = 16;
				segments.Add(seg);
			}
		});
	}

	static ItenSegment[] Order()
	{
		// Reads the manager's private instance array seg, which the tests expect in path order.
		return (ItenSegment[])typeof(SegmentManager).GetField("seg", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
	}

	[Fact]
	public void SegmentsInPathOrderTakeALayoutAtEveryNewLap()
	{
		SegmentScene(6);
		Engine.Frame();
		ItenSegment[] order = Order();
		// Segments must come back sorted by closestPoint, although they were created in reverse
		// order.
		for (int i = 1; i < order.Length; i++)
			Assert.True(order[i - 1].closestPoint < order[i].closestPoint);
		Assert.Equal(6, order.Length);

		int laps = 0;
		GM.NewLap += () => laps++;
		// Up to eight seconds of driving to finish the first lap; the frame after lets the layouts
		// be placed.
		Assert.True(Drive(() => laps == 1, 8));
		Engine.Frame();
		List<Transform> first = new List<Transform>();
		foreach (ItenSegment s in segments)
			foreach (Transform t in s.transform)
			{
				first.Add(t);
				// Every piece is turned 90 degrees in yaw from its segment.
				Assert.Equal(90f, Mathf.DeltaAngle(s.transform.eulerAngles.y, t.eulerAngles.y), 3);
				// Layout points come out moved: (0.3, 0.2, 2.2) is expected at (0.5, 0, 2.5) and
				// the power boxes' z of 0.1 at 0.5, while the outer coin points keep their places.
				if (t.name.StartsWith("Coin"))
					Assert.Contains(t.localPosition, new[] { new Vector3(-1.5f, 0, -7.5f), new Vector3(0.5f, 0, 2.5f), new Vector3(1.5f, 0, 7.5f) });
				else
					Assert.Contains(t.localPosition, new[] { new Vector3(-0.5f, 0, 0.5f), new Vector3(0.5f, 0, 0.5f) });
			}
		Assert.NotEmpty(first);

		// A new lap removes every piece placed for the last one.
		GM.NewLap();
		Engine.Frame();
		Assert.True(first.TrueForAll(t => !t));
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void LayoutsHaveFewerCoinRowsAfterCoinRowsAndNoTwoPowerRowsInARow()
	{
		// Forty segments over 150 laps give 150 × 38 samples of what follows each run of coin
		// rows.
		SegmentScene(40);
		Engine.Frame();
		ItenSegment[] order = Order();
		int[] coinAfter = new int[3], rows = new int[3];
		for (int lap = 0; lap < 150; lap++)
		{
			GM.NewLap();
			Engine.Frame();
			string kinds = "";
			foreach (ItenSegment s in order)
				kinds += s.transform.childCount == 0 ? '-' : s.transform.GetChild(0).name.StartsWith("Coin") ? 'C' : 'P';
			Assert.DoesNotContain("PP", kinds);
			Assert.DoesNotContain("CCCCC", kinds);
			for (int i = 2; i < kinds.Length; i++)
			{
				// run counts the coin rows just before i, capped at 2: with "-C" before i, run is
				// 1; with "CC", run is 2.
				int run = kinds[i - 1] != 'C' ? 0 : kinds[i - 2] != 'C' ? 1 : 2;
				rows[run]++;
				if (kinds[i] == 'C') coinAfter[run]++;
			}
		}
		float afterOne = (float)coinAfter[1] / rows[1], afterTwo = (float)coinAfter[2] / rows[2];
		// After exactly one coin row the next is a coin row about half the time; after two or
		// more, about a quarter of the time.
		Assert.InRange(afterOne, 0.43f, 0.57f);
		Assert.InRange(afterTwo, 0.15f, 0.35f);
		Assert.Equal(0, Engine.errors);
	}
}
