// Unity's part of a race: the objects a circuit scene and its prefabs hold, built in code with just the
// children and fields the race scripts look up, and the player's touch on the wheel.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class RaceScene
{
	public const int PLAYER_LAYER = 8;

	// The prefabs the race loads from Resources: bike parts (tagged with their id) and riders.
	public static void RegisterPrefabs()
	{
		// Each chassis prefab is tagged with its id and gets a manubrio child 0.3 above its root;
		// every foreach pass has its own c, so each builder lambda sees its own id whenever the
		// prefab is made.
		foreach (string c in new string[] { "CHS-001", "CHS-002", "CHS-003" })
			Engine.Prefab("Moto/Parts/Chasis/" + c, go => { go.tag = c; Child("manubrio", go.transform, Vector3.up * 0.3f); });
		foreach (string e in new string[] { "ESC-001", "ESC-004" })
			Engine.Prefab("Moto/Parts/Escape/" + e, go => go.tag = e);
		foreach (string w in new string[] { "WHL-001", "WHL-002", "WHL-003" })
			foreach (string side in new string[] { "_FR", "_BK" })
				Engine.Prefab("Moto/Parts/Wheels/" + w + side, go => go.tag = w + side);
		foreach (string r in new string[] { "Jake", "Rigby", "Kevin", "Penny", "Marcelline", "Skips" })
			Engine.Prefab("Charracters/" + r + "_Gameplay", go =>
			{
				Child("MasterPivot", go.transform, Vector3.zero);
				go.AddComponent<Animation>();
			});
		Engine.Prefab("Effects/Coin", go => go.AddComponent<ParticleSystem>());
	}

	/// <summary>
	/// The parent is set before localPosition, so the position is taken relative to the parent;
	/// with a null parent it is a world position.
	/// </summary>
	public static GameObject Child(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		return go;
	}

	/// <summary>
	/// The object is made at the parent's origin and then moved to a world position; size is set
	/// only when T is a BoxCollider, and the cast goes through Collider because C# does not convert
	/// a type parameter straight to a derived class.
	/// </summary>
	public static T Box<T>(string name, Transform parent, Vector3 position, Vector3 size, bool trigger, string tag = "Untagged") where T : Collider
	{
		GameObject go = Child(name, parent, Vector3.zero);
		go.transform.position = position;
		go.tag = tag;
		T c = go.AddComponent<T>();
		c.isTrigger = trigger;
		if (c is BoxCollider) ((BoxCollider)(Collider)c).size = size;
		return c;
	}

	// A round circuit of the given checkpoints on flat ground, the six cars on the grid behind the first
	// checkpoint, the race managers, the race and GUI cameras, the countdown lights and the touch wheel.
	public static GameplayManager Build(int laps = 3, float radius = 14f, int checkpoints = 8)
	{
		GameplayManager gm = null;
		Engine.Build(() =>
		{
			// A 200 by 200 slab centred half a unit down, so its top face lies at y = 0.
			Box<BoxCollider>("Ground", null, new Vector3(0, -0.5f, 0), new Vector3(200, 1, 200), false, "RA");

			GameObject race = new GameObject("Race");
			race.AddComponent<AudioSource>();
			RaceRanking ranking = race.AddComponent<RaceRanking>();
			race.AddComponent<BezierController>();
			ranking.checks = new GameObject("Checks").transform;
			ranking.shortcuts = new RaceRanking.Shortcut[0];
			ranking.newLapSound = new AudioClip("newLap", 1f);
			// Checkpoints are named CP00, CP01 and so on, so an ordinal sort by name, as
			// BezierController does, keeps the placement order for up to 100 of them.
			for (int i = 0; i < checkpoints; i++)
			{
				float a = Mathf.PI * 2f * i / checkpoints;
				// With 8 checkpoints and radius 14, i = 0 gives (0, 1, -14), and i = 2 gives a =
				// π/2 and (14, 1, 0): the circuit starts on the -z side and runs toward +x.
				Vector3 p = new Vector3(Mathf.Sin(a) * radius, 1f, -Mathf.Cos(a) * radius);
				BoxCollider cp = Box<BoxCollider>("CP" + i.ToString("00"), ranking.checks, p, new Vector3(10, 3, 1), true, "CP");
				// (cos a, 0, sin a) is the circle's tangent in the running direction, so each
				// gate, 10 wide and 1 deep, faces along the track and spans across it.
				cp.transform.rotation = Quaternion.LookRotation(new Vector3(Mathf.Cos(a), 0, Mathf.Sin(a)));
			}

			gm = race.AddComponent<GameplayManager>();
			gm.laps = laps;
			gm.carsFather = new GameObject("Cars").transform;
			gm.rain = new GameObject("Rain");
			gm.powerUps = new GameObject[0];
			gm.powerUpsImages = new Texture[0];
			gm.positions = new Texture[6];
			for (int i = 0; i < 6; i++) gm.positions[i] = new Texture2D(64, 64) { name = (i + 1).ToString() };
			// Loaded from the Effects/Coin prefab that RegisterPrefabs registers, so that call
			// must come before Build.
			gm.effectCoin = (GameObject)Resources.Load("Effects/Coin");
			race.AddComponent<LoadCars>();

			for (int i = 0; i < 6; i++)
				Car("Car" + i, gm.carsFather, new Vector3(-1.5f - (i / 2) * 2f, 0.4f, -radius + (i % 2) * 1.6f - 0.8f)).transform.rotation = Quaternion.LookRotation(Vector3.right);

			GameObject main = new GameObject("Main Camera");
			// Camera.main looks for this tag.
			main.tag = "MainCamera";
			main.AddComponent<Camera>();
			Cam cam = main.AddComponent<Cam>();

			GameObject gui = new GameObject("GUI Camera");
			// Placed far below the circuit and drawn at depth 1, over the main camera;
			// Mouse.HitCollider raycasts from the highest-depth camera first, so colliders in this
			// view get a touch first.
			gui.transform.position = new Vector3(0, -1000, 0);
			Camera guiCam = gui.AddComponent<Camera>();
			guiCam.orthographic = true;
			guiCam.orthographicSize = 5;
			guiCam.depth = 1;
			GameObject wheel = Child("WheelRound", gui.transform, new Vector3(-5, -2.5f, 9));
			wheel.AddComponent<Renderer>();
			// HoldWheelTowardAhead reads this guiCam to find where the wheel's centre falls on
			// screen.
			wheel.AddComponent<WheelRound>().guiCam = guiCam;

			GameObject lights = Child("CountdownLights", gui.transform, new Vector3(0, 4, 9));
			CountdownLights cl = lights.AddComponent<CountdownLights>();
			cl.red1 = Child("Red1", lights.transform, Vector3.zero).AddComponent<Renderer>();
			cl.red2 = Child("Red2", lights.transform, Vector3.zero).AddComponent<Renderer>();
			cl.orange = Child("Orange", lights.transform, Vector3.zero).AddComponent<Renderer>();
			cl.green = Child("Green", lights.transform, Vector3.zero).AddComponent<Renderer>();
			cl.countDown = lights.AddComponent<AudioSource>();

			GameObject start = new GameObject("StartAnimations");
			StartAnimations sa = start.AddComponent<StartAnimations>();
			sa.cam = cam;
			sa.audioEffectStart = Child("EffectStart", start.transform, Vector3.zero).AddComponent<AudioSource>();
			sa.musicStart = Child("MusicStart", start.transform, Vector3.zero).AddComponent<AudioSource>();
			sa.musicGame = Child("MusicGame", start.transform, Vector3.zero).AddComponent<AudioSource>();
			sa.musicScore = Child("MusicScore", start.transform, Vector3.zero).AddComponent<AudioSource>();
			GameObject skip = Child("Skip", gui.transform, new Vector3(5, 4, 9));
			// BasicButton only counts a tap that starts and ends on the object's own collider, so
			// the Skip button needs one.
			skip.AddComponent<BoxCollider>();
			sa.buttomSkip = skip.AddComponent<BasicButton>();
		});
		return gm;
	}

	// A car: body, four wheel colliders, the steering and the bike model's pivots that LoadCars fills.
	public static Car Car(string name, Transform parent, Vector3 position)
	{
		GameObject go = Child(name, parent, Vector3.zero);
		go.transform.position = position;
		go.layer = PLAYER_LAYER;
		go.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 1.2f);
		go.AddComponent<Rigidbody>().mass = 1000;
		Car car = go.AddComponent<Car>();
		car.flWheel = Wheel("FL", go.transform, new Vector3(-0.25f, 0, 0.5f));
		car.frWheel = Wheel("FR", go.transform, new Vector3(0.25f, 0, 0.5f));
		car.blWheel = Wheel("BL", go.transform, new Vector3(-0.25f, 0, -0.5f));
		car.brWheel = Wheel("BR", go.transform, new Vector3(0.25f, 0, -0.5f));
		go.AddComponent<TorqueLook>();
		go.AddComponent<ConservationOfAngularMomentum>();
		go.AddComponent<VehicleStartAnimation>();
		Transform moto = Child("BasicMoto", go.transform, Vector3.zero).transform;
		Child("pivot_master", moto, Vector3.up * 0.2f);
		Child("manubrio", moto, new Vector3(0, 0.4f, 0.4f));
		foreach (string pivot in new string[] { "pivot_rueda_DI", "pivot_rueda_DR", "pivot_rueda_TI", "pivot_rueda_TD" })
			Child(pivot, moto, Vector3.zero);
		return car;
	}

	private static WheelCollider Wheel(string name, Transform car, Vector3 local)
	{
		WheelCollider w = Child(name, car, local).AddComponent<WheelCollider>();
		w.radius = 0.25f;
		w.suspensionDistance = 0.2f;
		return w;
	}

	// The player's finger on the wheel, turned from the wheel's centre toward the way ahead.
	public static void HoldWheelTowardAhead()
	{
		// The wheel is looked up again on every call, so the one made by Build is found once the
		// level is loaded.
		WheelRound wheel = (WheelRound)UnityEngine.Object.FindObjectOfType(typeof(WheelRound));
		Car car = GM.mainCar;
		// Before the wheel or the main car exists, the button is still held down, at a fixed
		// point.
		if (wheel == null || car == null) { Input.SetMouse(new Vector3(100, 100, 0), true); return; }
		Vector3 centre = wheel.guiCam.WorldToScreenPoint(wheel.transform.position);
		// Aims at the car's AI target when it has one, else along the car's heading; only the x
		// and z parts are used.
		Vector3 ahead = car.aiTarget != null ? car.aiTarget.transform.position - car.transform.position : car.transform.forward;
		Vector2 dir = new Vector2(ahead.x, ahead.z).normalized;
		// The finger sits 60 pixels from the wheel's centre, with world x mapped to screen x and
		// world z to screen y: ahead (3, 0, 4) gives dir (0.6, 0.8) and a finger at centre + (36,
		// 48).
		Input.SetMouse(new Vector3(centre.x + dir.x * 60f, centre.y + dir.y * 60f, 0), true);
	}
}
