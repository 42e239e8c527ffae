/*
 * Drives a race scene with a HUD built by hand on the GUI camera and checks what each HUD piece
 * shows as the race goes on. It also covers the wheel, the arrow keys, the camera button and the
 * zoom zones, and checks the chronometer's format on its own. Each test builds its objects in
 * Host.Race's extra callback, so they are made along with the level, then steps the engine frame
 * by frame and asserts on text, textures, active flags and positions. The class is IDisposable, so
 * xUnit resets the static camera index and steering axis after every test.
 */
using UnityEngine;
using Xunit;

public class HudTests : System.IDisposable
{
	// The statics a camera switch leaves behind (Host.Fresh does not reset them).
	public void Dispose()
	{
		// camIndex is private, so it is zeroed through reflection and the next test starts on the
		// first view, index 0.
		typeof(GM).GetField("camIndex", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 0);
		Car.axisHorizontal = 0;
	}

	/// <summary>
	/// Makes a child of parent at the local position through RaceScene.Child and adds T to it; with
	/// a null parent the tests use it for loose objects placed at world positions, such as a coin
	/// on the car.
	/// </summary>
	static T Add<T>(string name, Transform parent, Vector3 local) where T : Component
	{
		return RaceScene.Child(name, parent, local).AddComponent<T>();
	}

	static void Drive(float seconds, System.Func<bool> until = null)
	{
		// Steps whole frames until the given seconds of game time pass or until returns true,
		// checked before each frame; seconds 0.5 runs at most about 0.5 / Engine.frameTime frames.
		for (float t = 0; t < seconds && (until == null || !until()); t += Engine.frameTime)
		{
			RaceScene.HoldWheelTowardAhead();
			Engine.Frame();
		}
	}

	[Fact]
	public void HudShowsTimeLapsPlaceCoinsTurbosArrowAndMinimap()
	{
		TextMesh chrono = null, lap = null, laps = null, place = null, shadow = null, money = null, turbo = null;
		Renderer placeImg = null;
		ArrowPlayer arrow = null;
		Transform min = null, max = null;
		Texture playerDot = new Texture2D(8, 8);
		AudioSource sounds = null;
		// One lap, so a single Drive can reach the finish line; the HUD is built inside the
		// level's build through the callback.
		GameplayManager gm = Host.Race(1, g =>
		{
			// Set before the money counter exists while Money.GameMoney is still 0, so the first
			// text must come from the saved value: 42 padded to seven digits, "0000042".
			PlayerPrefs.SetInt("Money", 42);
			Transform gui = GameObject.Find("GUI Camera").transform;
			Camera guiCam = gui.GetComponent<Camera>();
			chrono = Add<Chronometer>("Chrono", gui, new Vector3(0, 3, 9)).GetComponent<TextMesh>();
			lap = Add<LapCounter>("Lap", gui, new Vector3(-4, 3, 9)).GetComponent<TextMesh>();
			laps = Add<LapsCounter>("Laps", gui, new Vector3(-3, 3, 9)).GetComponent<TextMesh>();
			place = Add<PositionCounter>("Place", gui, new Vector3(4, 3, 9)).GetComponent<TextMesh>();
			// The shadow is a second TextMesh under the place text; SyncText copies toSync's text
			// into it, and both must match once the race is under way.
			SyncText sync = Add<TextMesh>("PlaceShadow", place.transform, Vector3.zero).gameObject.AddComponent<SyncText>();
			sync.toSync = place;
			shadow = sync.GetComponent<TextMesh>();
			placeImg = Add<Renderer>("PlaceImg", gui, new Vector3(4, 2, 9));
			placeImg.gameObject.AddComponent<PositionCounterImg>();
			MoneyCounter mc = RaceScene.Child("Money", gui, new Vector3(3, -3, 9)).AddComponent<MoneyCounter>();
			money = mc.points = Add<TextMesh>("Points", mc.transform, Vector3.zero);
			turbo = Add<TurboCounter>("Turbos", gui, new Vector3(-3, -3, 9)).GetComponent<TextMesh>();
			arrow = Add<Renderer>("Arrow", gui, Vector3.zero).gameObject.AddComponent<ArrowPlayer>();
			arrow.guiCam = guiCam;

			MiniMapCam map = RaceScene.Child("MiniMap", gui, new Vector3(3, 1, 9)).AddComponent<MiniMapCam>();
			map.gameplay = g;
			// Min and Max bound the map: Max sits one unit right of Min and one unit below it, and
			// the minimap checks map the track onto that square.
			map.min = min = RaceScene.Child("Min", map.transform, Vector3.zero).transform;
			map.max = max = RaceScene.Child("Max", map.transform, new Vector3(1, -1, 0)).transform;
			map.miniImage = Add<Renderer>("Image", map.transform, Vector3.zero).transform;
			map.minimap = new GameObject("Dot");
			map.minimap.AddComponent<Renderer>();
			// Registered as a prefab; each car's dot is later expected under Min.
			Engine.RegisterPrefab(null, map.minimap);
			map.mainPlayerTexture = playerDot;

			GameObject anims = RaceScene.Child("Anims", gui, Vector3.zero);
			CoinAnimation ca = anims.AddComponent<CoinAnimation>();
			ca.interfaceCam = guiCam;
			ca.dest = money.transform;
			ca.coin = new GameObject("FlyingCoin");
			Engine.RegisterPrefab(null, ca.coin);
			// The same AudioSource is expected to be playing after a coin is taken.
			ca.audiosSources = sounds = anims.AddComponent<AudioSource>();
			ca.coinClip = new AudioClip("add", 0.1f);
			ca.coins = new AudioClip[] { new AudioClip("c0", 0.1f), new AudioClip("c1", 0.1f), new AudioClip("c2", 0.1f) };
			TurboInterfaceAnimation ta = anims.AddComponent<TurboInterfaceAnimation>();
			ta.dest = turbo.transform;
			ta.turbo = new GameObject("FlyingTurbo");
			Engine.RegisterPrefab(null, ta.turbo);
		});
		bool ended = false;
		GM.EndRace += () => ended = true;

		// On the first frame the start arrow is shown and the lap total reads "/1" for the one-lap
		// race.
		Engine.Frame();
		Assert.True(arrow.gameObject.activeSelf);
		Assert.Equal("/1", laps.text);
		Assert.Equal("0000042", money.text);
		Drive(5);
		// After five seconds the arrow object has been destroyed; Unity's == null is true for
		// destroyed objects.
		Assert.True(arrow == null);

		Engine.Frame();
		// Two digits of minutes and seconds and one of tenths; less than ten seconds have passed
		// since the start.
		Assert.Matches(@"^00:0\d:\d$", chrono.text);
		int p = GM.GetPosition(GM.mainCar);
		// GetPosition is zero-based and the scene holds six cars, so first place reads "1/6".
		Assert.Equal((p + 1) + "/6", place.text);
		Assert.Equal(place.text, shadow.text);
		Assert.Same(gm.positions[p], placeImg.material.mainTexture);
		Assert.Equal("1", lap.text);

		// A trigger coin tagged "C" placed on the player's car; two frames let physics report the
		// touch and the coin be destroyed, taking money from 42 to 43.
		GameObject coin = Add<SphereCollider>("Coin", null, GM.mainCar.transform.position).gameObject;
		coin.tag = "C";
		coin.GetComponent<SphereCollider>().isTrigger = true;
		Engine.Frame();
		Engine.Frame();
		Assert.True(coin == null);
		Assert.Equal("0000043", money.text);
		Assert.True(sounds.isPlaying);
		Assert.NotNull(GameObject.Find("FlyingCoin(Clone)"));

		// Each pass drops a turbo box tagged "T" on the car and waits until it is counted; the
		// counter stays empty at one turbo and reads "x2" at two. The lambda runs during its own
		// pass, so it compares against the current i.
		for (int i = 1; i <= 2; i++)
		{
			RaceScene.Box<BoxCollider>("Turbo", null, GM.mainCar.transform.position, Vector3.one, true, "T");
			Drive(0.5f, () => GM.mainCar.turbos == i);
			Assert.NotNull(GameObject.Find("FlyingTurbo(Clone)"));
			Drive(0.5f);
			Assert.Equal(i < 2 ? "" : "x2", turbo.text);
		}
		// A tenth of a second later both flying copies must be gone.
		Drive(0.1f);
		Assert.Null(GameObject.Find("FlyingCoin(Clone)"));
		Assert.Null(GameObject.Find("FlyingTurbo(Clone)"));

		foreach (Car c in GM.cars)
		{
			Assert.Same(min, c.minimap.parent);
			Vector3 dot = c.minimap.position, car = c.transform.position;
			// The default radius 14 gives a track spanning -14 to 14 on x and z, 28 units: x maps
			// from Min to Max left to right, z maps from Max's height up to Min's; a car at x = 0
			// lands halfway, at min.x + 0.5.
			Assert.Equal(min.position.x + (car.x + 14) / 28 * (max.position.x - min.position.x), dot.x, 3);
			Assert.Equal(max.position.y + (car.z + 14) / 28 * (min.position.y - max.position.y), dot.y, 3);
			// The player's dot is twice as wide and carries its own texture.
			Assert.Equal(c == GM.mainCar ? 2 : 1, c.minimap.localScale.x);
			Assert.Equal(c == GM.mainCar, c.minimap.renderer.material.mainTexture == playerDot);
		}

		// Up to 30 seconds to finish the lap; a second after EndRace the chronometer text is
		// unchanged and the lap counter still reads 1.
		Drive(30, () => ended);
		Assert.True(ended);
		string time = chrono.text;
		Engine.Run(1);
		Assert.Equal(time, chrono.text);
		Assert.Equal("1", lap.text);
	}

	[Fact]
	public void WheelKeysAndCameraButtonSteerSwitchViewsAndZoom()
	{
		ChangeCamera change = null;
		GameObject main = null, second = null, firstOnly = null, pivot = null;
		WheelRound round = null;
		Wheel wheel = null;
		Texture[] textures = { new Texture2D(8, 8), new Texture2D(8, 8) };
		// Static that Host.Fresh does not reset, cleared before the level builds.
		TestLevelInst.TypeCamera = null;
		Host.Race(3, g =>
		{
			foreach (string up in new[] { "Speed", "Acceleration" }) PlayerPrefs.SetInt(up, 5); // bought up to level 5: the turns below are set for it
			Transform gui = GameObject.Find("GUI Camera").transform;
			main = GameObject.Find("Main Camera");
			round = gui.GetComponentInChildren<WheelRound>();
			second = new GameObject("Wheel Camera");
			second.AddComponent<Camera>();
			second.AddComponent<Aspect>();
			second.AddComponent<SmoothFollow>();
			// The second view starts off; only the camera button turns it on.
			second.SetActive(false);
			wheel = Add<Wheel>("Wheel", gui, new Vector3(-4, -3, 9));
			wheel.guiCam = gui.GetComponent<Camera>();
			change = Add<BoxCollider>("CameraButton", gui, new Vector3(5, -4, 9)).gameObject.AddComponent<ChangeCamera>();
			change.gameObject.AddComponent<Renderer>();
			change.cameras = new GameObject[] { main, second };
			change.camerasTextures = textures;
			firstOnly = RaceScene.Child("FirstViewOnly", gui, Vector3.zero);
			firstOnly.AddComponent<CamActivation>();
			new GameObject("Reposition").AddComponent<Reposition>();
			pivot = RaceScene.Child("Pivotte", g.carsFather, Vector3.zero);
		});
		Car car = GM.mainCar;
		// After 3.2 seconds the second view's wheel is still hidden while the first view is
		// active.
		Engine.Run(3.2f);
		Assert.False(wheel.gameObject.activeSelf);

		// Touch on the wheel: the car goes and the wheel turns toward the finger; release stops it.
		Drive(3);
		Assert.True(GM.IsTouchingWheel);
		Assert.True(car.velMag > 1);
		// Lifting the finger where it is ends the touch on the next frame.
		Input.SetMouse(Input.mousePosition, false);
		Engine.Frame();
		Assert.False(GM.IsTouchingWheel);

		// The arrow keys do the same.
		Input.SetAxis("Horizontal", 1);
		Engine.Run(1);
		Assert.True(GM.IsTouchingWheel);
		// Full right on the axis turns the round wheel to 270 degrees about z, that is -90.
		Assert.Equal(270, round.transform.eulerAngles.z, 0);
		// The car turns the way the wheel points (here to the right, off the circuit's curve).
		Vector3 way = new Vector3(1, 0, -1), before = car.transform.forward;
		Input.SetAxis("Vertical", -1);
		Engine.Run(1);
		// The heading must come at least 10 degrees nearer to (1, 0, -1) than before; the message
		// prints both directions if not.
		Assert.True(Vector3.Angle(car.transform.forward, way) < Vector3.Angle(before, way) - 10, before + " " + car.transform.forward);
		Input.SetAxis("Vertical", 0);
		Input.SetAxis("Horizontal", 0);
		Engine.Frame();
		Assert.False(GM.IsTouchingWheel);

		// Zoom zones move the camera nearer or farther.
		float[] dist = new float[3];
		string[] zones = { "CZI", "CZO", "CZN" };
		for (int i = 0; i < 3; i++)
		{
			// A 3-unit trigger tagged with the zone's own name, on the car; after 1.5 s of driving
			// the camera distance is recorded. CZO must leave the camera more than one unit
			// farther than CZI, and CZN must sit between them with margins.
			RaceScene.Box<BoxCollider>(zones[i], null, car.transform.position, Vector3.one * 3, true, zones[i]);
			Drive(1.5f);
			dist[i] = Vector3.Distance(main.transform.position, car.transform.position);
		}
		Assert.True(dist[1] > dist[0] + 1);
		Assert.InRange(dist[2], dist[0] + 0.3f, dist[1] - 0.6f);
		Input.SetMouse(Input.mousePosition, false);
		Engine.Frame();
		// Given a target now so the second view follows the car once shown.
		second.GetComponent<SmoothFollow>().target = car.transform;

		// The camera button: second view with its wheel; the first view's things go.
		Host.Tap(change);
		Assert.Equal(1, GM.GetCamIndex);
		Assert.False(main.activeSelf);
		Assert.True(second.activeSelf);
		Assert.Same(textures[1], change.renderer.material.mainTexture);
		Assert.False(round.gameObject.activeSelf);
		Assert.False(firstOnly.activeSelf);
		Assert.True(wheel.gameObject.activeSelf);
		Assert.False(car.GetComponent<TorqueLook>().enabled);

		Vector3 centre = wheel.guiCam.WorldToScreenPoint(wheel.transform.position);
		// A finger 60 pixels from the wheel's centre, 25 degrees right of straight up (x = sin
		// 25°, y = cos 25°); the test expects an axis of -2 and a negative yaw rate.
		Input.SetMouse(centre + new Vector3(Mathf.Sin(25 * Mathf.Deg2Rad), Mathf.Cos(25 * Mathf.Deg2Rad), 0) * 60, true);
		Engine.Run(0.5f);
		Assert.Equal(-2, Car.axisHorizontal, 2);
		Assert.True(car.rigidbody.angularVelocity.y < 0);
		Assert.Equal(1.5f, second.GetComponent<Camera>().aspect);
		Vector3 behind = second.transform.position - car.transform.position;
		// The follow camera stays 10 units from the car on the ground plane.
		Assert.Equal(10, new Vector2(behind.x, behind.z).magnitude, 0);
		// Held, the half wheel drives the bike; released, it slows.
		Engine.Run(3);
		float v = car.velMag;
		Assert.True(v > 4 && GM.IsTouchingWheel);
		Input.SetMouse(Input.mousePosition, false);
		Engine.Run(1);
		// Speed must drop by more than 1 within a second of release.
		Assert.True(car.velMag < v - 1 && !GM.IsTouchingWheel);

		// A second tap cycles back to index 0 and restores the first view's objects.
		Host.Tap(change);
		Assert.Equal(0, GM.GetCamIndex);
		Assert.True(main.activeSelf && round.gameObject.activeSelf && firstOnly.activeSelf);
		Assert.False(second.activeSelf || wheel.gameObject.activeSelf);
		Assert.True(car.GetComponent<TorqueLook>().enabled);

		// A look zone turns the cars' pivot for its seconds and goes.
		CameraLookRotation look = Add<BoxCollider>("Look", null, car.transform.position).gameObject.AddComponent<CameraLookRotation>();
		look.collider.isTrigger = true;
		look.CameraRotation = Vector3.up * 10;
		look.Seconds = 1;
		Drive(1.5f);
		Assert.True(look == null);
		Assert.Equal(10, pivot.transform.eulerAngles.y, 0);

		// Pause hides the wheel, continue shows it; at the end it stops.
		GM.Pause();
		Assert.False(round.gameObject.activeSelf);
		GM.Continue();
		Assert.True(round.gameObject.activeSelf);
		// EndRace is a delegate, so invoking it ends the race without driving to the line.
		GM.EndRace();
		Assert.False(round.enabled);
	}

	[Fact]
	public void ChronometerShowsMinutesSecondsAndTenthsDown()
	{
		Host.Fresh();
		TextMesh text = null;
		Engine.Build(() => text = new GameObject("Chrono").AddComponent<Chronometer>().GetComponent<TextMesh>());
		// Tenths are cut, not rounded up to "10".
		foreach (var c in new[] { (1.97f, "00:01:9"), (65.04f, "01:05:0"), (754.55f, "12:34:5") })
		{
			// Time.time moves one frameTime on the next frame, so Time.time - startTime then
			// equals the wanted time; 65.04 gives 1 min, 5 s and 0.04 s, shown "01:05:0".
			GM.startTime = Time.time + Engine.frameTime - c.Item1;
			Engine.Frame();
			Assert.Equal(c.Item2, text.text);
		}
	}
}
