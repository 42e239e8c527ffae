using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The bike's and rider's effects in a race, and the decorations.
public class EffectsTests
{
	/// <summary>
	/// Clip names the rider's Animation gets, so the loop below can ask which of them are playing.
	/// </summary>
	static readonly string[] Clips = { "Start_Race", "Idle", "Right_Turn", "Left_Turn", "Right_Turn_B", "Left_Turn_B", "Turbo", "Beat", "Right_Impact" };

	// The effects' prefabs and ground clips a race scene gives GameplayManager (or GM, in a scene without it).
	static GameObject Effect(string name) { return Engine.Prefab("Effects/" + name, go => go.AddComponent<ParticleEmitter>()); }
	/// <summary>
	/// The trail's startWidth and the Skidmark component are both read by the sliding-wheel test.
	/// </summary>
	static GameObject SkidmarkPrefab() { return Engine.Prefab("Effects/Skidmark", go => { go.AddComponent<TrailRenderer>(); go.AddComponent<Skidmark>(); }); }

	// A visible wheel under the car's collider, with its ground sound and steering.
	static WheelSincronize VisibleWheel(WheelCollider collider, TorqueLook look, GameObject skidmark)
	{
		// The visible wheel is a sibling of its collider, under the collider's parent, so the
		// suspension can move it without moving the collider.
		WheelSincronize ws = RaceScene.Child("Wheel", collider.transform.parent, Vector3.zero).AddComponent<WheelSincronize>();
		ws.CorrespondingCollider = collider;
		ws.SlipPrefab = skidmark;
		ws.gameObject.AddComponent<WheelGroundSound>();
		// With no look the wheel gets no steering, as in the sliding test.
		if (look != null) ws.gameObject.AddComponent<SyncronizeRotation>().look = look;
		return ws;
	}

	[Fact]
	public void WheelsRiderShadowsAndSoundsFollowThePlayersRace()
	{
		AudioClip asphalt = new AudioClip("asphalt", 2f);
		List<BlobShadowSimple> shadows = new List<BlobShadowSimple>();
		BlobShadow blob = null;
		FollowObject ahead = null;
		FollowObjectOnGround onGround = null;
		Host.Race(3, gm =>
		{
			// Layer 9 is the layer the sliding test also gives its ground.
			GameObject.Find("Ground").layer = 9; // the track's layer, where the wheels look for the ground
			foreach (string up in new[] { "Speed", "Acceleration" }) PlayerPrefs.SetInt(up, 5); // bought up to level 5: the turns below are set for it
			// Each ground gets its own emitter prefab; only asphalt's clip is set because this
			// track is asphalt.
			gm.effectAsphalt = Effect("Asphalt"); gm.effectDirt = Effect("Dirt"); gm.effectWood = Effect("Wood"); gm.effectWater = Effect("Water");
			gm.groundClipAsphalt = asphalt;
			GameObject mark = SkidmarkPrefab();
			foreach (Car car in gm.carsFather.GetComponentsInChildren<Car>())
			{
				TorqueLook look = car.GetComponent<TorqueLook>();
				car.gameObject.AddComponent<PlayerAnimation>();
				AnriRoll roll = car.gameObject.AddComponent<AnriRoll>();
				roll.WheelL = car.blWheel;
				roll.WheelR = car.brWheel;
				VisibleWheel(car.blWheel, look, mark);
				RaceScene.Child("Handlebar", car.transform, Vector3.up * 0.4f).AddComponent<SyncronizeRotation>().look = look;
				BlobShadowSimple s = new GameObject("Shadow").AddComponent<BlobShadowSimple>();
				s.car = car;
				shadows.Add(s);
			}
			blob = new GameObject("BlobShadow").AddComponent<BlobShadow>();
			ahead = new GameObject("Ahead").AddComponent<FollowObject>();
			ahead.transform.position = Vector3.up * 3;
			onGround = new GameObject("OnGround").AddComponent<FollowObjectOnGround>();
		});
		// The rider prefab gets every clip of Clips so that IsPlaying can report each one.
		Engine.Prefab("Charracters/" + RaceCharracterSelection.CharracterName + "_Gameplay", go =>
		{
			RaceScene.Child("MasterPivot", go.transform, Vector3.zero);
			Animation a = go.AddComponent<Animation>();
			foreach (string c in Clips) a.AddClip(new AnimationClip(c, 1f), c);
		});
		Car main = GM.mainCar;
		ahead.target = main.transform;
		WheelSincronize wheel = main.GetComponentInChildren<WheelSincronize>();
		HashSet<string> played = new HashSet<string>();
		float rolled = 0;
		// The loop is capped at 40 simulated seconds and stops at the first frame the Beat clip
		// plays.
		for (float t = 0; t < 40 && !played.Contains("Beat"); t += Engine.frameTime)
		{
			Vector3 before = main.transform.position;
			RaceScene.HoldWheelTowardAhead();
			Engine.Frame();
			// Distance is summed frame by frame, so the turns count toward the rolled length, not
			// just the start-to-end gap.
			rolled += Vector3.Distance(before, main.transform.position);
			foreach (string c in Clips) if (main.anim.IsPlaying(c)) played.Add(c);
		}

		// The wheel sits on the ground and has turned as far as the bike rolled; it steers with the bike's look.
		Assert.InRange(wheel.transform.position.y, 0.24f, 0.26f);
		// Wheel radius 0.25 gives a circumference of about 1.571 m, or about 229.2 degrees per
		// metre. For example, 10 m rolled should give about 2292 degrees, allowed within 10%.
		Assert.InRange(wheel.RotationValue, rolled * 360 / (2 * Mathf.PI * 0.25f) * 0.9f, rolled * 360 / (2 * Mathf.PI * 0.25f) * 1.1f);
		float angle = main.GetComponent<TorqueLook>().angle;
		// Only the signs are compared, because the wheel's and the look's angles differ in size.
		Assert.Equal(System.Math.Sign(angle), System.Math.Sign(wheel.steerAngle));
		// DeltaAngle maps the 0 to 360 Euler z into -180 to 180, so a small left tilt of 350 reads
		// as -10.
		Assert.Equal(System.Math.Sign(angle), System.Math.Sign(Mathf.DeltaAngle(0, main.transform.Find("Handlebar").localEulerAngles.z)));
		Assert.Same(asphalt, wheel.audio.clip);
		// The rider started, turned both ways and beat a rival.
		Assert.Superset(new HashSet<string> { "Start_Race", "Right_Turn", "Left_Turn", "Beat" }, played);
		// Shadows under the player's car and the rivals.
		Assert.Same(main.transform, blob.transform.parent);
		// The blob shadow moves under the player's car, at its origin.
		Assert.Equal(Vector3.zero, blob.transform.localPosition);
		foreach (BlobShadowSimple s in shadows)
			if (s.car == main) Assert.True(s == null);
			else Assert.True(Vector3.Distance(new Vector3(s.car.transform.position.x, 0.075f, s.car.transform.position.z), s.transform.position) < 0.001f);
		// The ground follower keeps the car's x and z at a height of 0.01.
		Assert.True(Vector3.Distance(new Vector3(main.transform.position.x, 0.01f, main.transform.position.z), onGround.transform.position) < 0.001f);
		Vector3 five = main.transform.position + main.transform.forward * 5;
		// The follower sits 5 m ahead of the car and keeps the y of 3 it was given.
		Assert.True(Vector3.Distance(new Vector3(five.x, 3, five.z), ahead.transform.position) < 0.001f);

		// A rival rams the rider's right side: the rider takes the hit on that side.
		GameObject ram = new GameObject("Rival");
		// The box is on the player's layer so the car meets it as it would meet a rival.
		ram.layer = RaceScene.PLAYER_LAYER;
		ram.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 1.2f);
		ram.transform.position = main.transform.position + main.transform.right * 0.6f;
		ram.transform.rotation = main.transform.rotation;
		// The box keeps pace with the car and closes on it from the right at 15 m/s.
		ram.AddComponent<Rigidbody>().velocity = main.rigidbody.velocity - main.transform.right * 15;
		Assert.True(Engine.RunUntil(() => main.anim.IsPlaying("Right_Impact"), 0.2f));
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void ASlidingWheelLaysSkidMarksAndItsGroundsEffectAndHangsInTheAir()
	{
		Host.Fresh();
		// In a bare scene the effects are set on GM itself.
		GM.effectAsphalt = Effect("Asphalt"); GM.effectDirt = Effect("Dirt"); GM.effectWood = Effect("Wood"); GM.effectWater = Effect("Water");
		GM.groundClipDirt = new AudioClip("dirt", 2f);
		GameObject ground = null;
		Rigidbody body = null;
		WheelSincronize ws = null;
		Engine.Build(() =>
		{
			// The tag RD is what makes the wheel use dirt's emitter and clip; WR below switches
			// the same ground to water.
			ground = RaceScene.Box<BoxCollider>("Dirt", null, Vector3.down * 0.5f, new Vector3(100, 1, 100), false, "RD").gameObject;
			ground.layer = 9;
			body = new GameObject("Bike").AddComponent<Rigidbody>();
			// The collider starts 0.35 m up: wheel radius 0.25 plus part of the 0.2 m suspension.
			body.transform.position = Vector3.up * 0.35f;
			// Rotation is frozen so the body can't tip and the wheel stays upright while it
			// slides.
			body.freezeRotation = true;
			WheelCollider wc = RaceScene.Child("Collider", body.transform, Vector3.zero).AddComponent<WheelCollider>();
			wc.radius = 0.25f;
			wc.suspensionDistance = 0.2f;
			// Sideways stiffness is low, so a sideways push gives a large slip.
			wc.sidewaysFriction = new WheelFrictionCurve { stiffness = 0.02f };
			ws = VisibleWheel(wc, null, SkidmarkPrefab());
		});
		// The body settles for half a second, which creates the dirt emitter looked up next.
		Engine.Run(0.5f);
		ParticleEmitter dust = GameObject.Find("Dirt(Clone)").particleEmitter;

		// Sliding sideways on dirt: a skid mark under the wheel, dust and the slip sound at dirt's volume.
		body.velocity = Vector3.right * 4;
		Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<Skidmark>() != null, 0.1f));
		// Slip is read as soon as the mark appears, for the volume check below.
		float slip = ws.CorrespondingGroundHit.sidewaysSlip;
		Skidmark mark = Object.FindObjectOfType<Skidmark>();
		Assert.Equal(0.05f, mark.GetComponent<TrailRenderer>().startWidth);
		// The mark sits 0.225 below the centre of a 0.25 m wheel, which is 0.025 above the ground.
		Assert.True(Vector3.Distance(ws.transform.position + Vector3.down * 0.225f, mark.transform.position) < 0.001f);
		Assert.True(dust.emit);
		Assert.True(ws.audio.isPlaying);
		// The volume grows with slip past 1, scaled by 0.01 and by dirt's 0.5. For example, slip
		// 21 gives 20 × 0.01 × 0.5 = 0.1.
		Assert.Equal((slip - 1) * 0.01f * 0.5f, ws.audio.volume, 4);
		// Rolling on, the mark is released and goes; dirt still raises dust.
		body.velocity = Vector3.forward * 3;
		Engine.Run(3.5f);
		// Once released, the mark destroys itself; Unity's == reports that as null.
		Assert.True(mark == null);
		Assert.True(dust.emit);

		// On water the wheel splashes.
		ground.tag = "WR";
		// A single frame is enough for the tag change to take effect.
		Engine.Frame();
		Assert.True(GameObject.Find("Water(Clone)").particleEmitter.particleCount > 0);

		// In the air the wheel hangs at the suspension's length and is silent.
		body.useGravity = false;
		body.velocity = Vector3.zero;
		body.transform.position = Vector3.up * 3;
		Engine.Frame();
		// With nothing under it, the wheel hangs the full suspensionDistance of 0.2 below its
		// collider.
		Assert.True(Vector3.Distance(ws.CorrespondingCollider.transform.position + Vector3.down * 0.2f, ws.transform.position) < 0.001f);
		Assert.False(ws.audio.isPlaying);
		Assert.Equal(0, Engine.errors);
	}

	// A tire track builds its strip point by point and goes once released for 5 s and unseen.
	[Fact]
	public void ATireTrackBuildsItsStripAndGoesOnceReleasedAndUnseen()
	{
		Host.Fresh();
		TireTrack track = null;
		Engine.Build(() =>
		{
			GameObject go = new GameObject("Track");
			go.AddComponent<MeshFilter>();
			go.AddComponent<Renderer>();
			track = go.AddComponent<TireTrack>();
		});
		// Each point adds two edge vertices, so 3 points give 6. Each of the 2 segments gives 2
		// triangles, so 12 indices.
		for (int i = 0; i < 3; i++) track.AddPoint(Vector3.forward * i, Vector3.up, Vector3.forward, 0.5f);
		Mesh mesh = track.GetComponent<MeshFilter>().mesh;
		Assert.Equal(6, mesh.vertices.Length);
		Assert.Equal(12, mesh.triangles.Length);
		// Vertex 4 is the third point's first edge, offset sideways by the 0.5 passed in.
		Assert.Equal(new Vector3(-0.5f, 0, 2), mesh.vertices[4]);
		track.Release();
		// Past the 5 s after release it stays while it is still seen.
		Engine.Run(5.5f);
		Assert.False(track == null);
		track.renderer.enabled = false;
		Engine.Frame();
		// Once it is unseen it is destroyed within a frame.
		Assert.True(track == null);
	}

	[Fact]
	public void EngineSoundFollowsPosAndTheArrowKeysBendThePitch()
	{
		Host.Fresh();
		SoundEffectsStatic.Volume = 0.5f;
		TestAudioCar car = null;
		TestAudio test = null;
		Engine.Build(() =>
		{
			GameObject go = new GameObject("Engine");
			car = go.AddComponent<TestAudioCar>();
			car.motor = go.AddComponent<AudioSource>(); car.desc = go.AddComponent<AudioSource>(); car.acc = go.AddComponent<AudioSource>();
			car.motor.clip = car.desc.clip = car.acc.clip = new AudioClip("engine", 2f);
			car.motor.loop = car.desc.loop = true;
			test = new GameObject("Test").AddComponent<TestAudio>();
		});
		Engine.Frame();
		Assert.True(car.motor.isPlaying && car.desc.isPlaying);
		// At pos 0, the desc source plays at 0.375, which is 0.75 of the volume 0.5, and the motor
		// is silent at pitch 0.4.
		Assert.Equal(0.375f, car.desc.volume, 4);
		Assert.Equal(0f, car.motor.volume, 4);
		Assert.Equal(0.4f, car.motor.pitch, 4);
		// At pos 1.4 the sources swap: desc goes silent and the motor is at the full 0.5 with
		// pitch 1.3.
		car.pos = 1.4f;
		Input.SetKey(KeyCode.UpArrow, true);
		Engine.Run(1f);
		Assert.Equal(0f, car.desc.volume, 4);
		Assert.Equal(0.5f, car.motor.volume, 4);
		Assert.Equal(1.3f, car.motor.pitch, 2);
		Assert.Equal(1.5f, test.audio.pitch, 2);
	}

	[Fact]
	public void DecorationsSpinHoverFaceTheCameraAndScroll()
	{
		Host.Fresh();
		// Screen size used to turn the arc's collider into a screen point for the mouse.
		Screen.width = 1024; Screen.height = 768;
		SimpleRotate spin = null, hidden = null;
		SimpleRotateLocal local = null;
		PowerUpAnim power = null;
		CopyYRotation copy = null;
		lookatcamera look = null;
		Rotate_boat boat = null;
		water_offset water = null;
		Start_offset start = null;
		Reconfigure re = null;
		SwipeArc arc = null;
		Camera cam = null;
		Engine.Build(() =>
		{
			cam = new GameObject("Camera").AddComponent<Camera>();
			cam.transform.position = new Vector3(0, 0, -10);
			cam.transform.rotation = Quaternion.Euler(0, 10, 0);
			spin = Deco<SimpleRotate>("Spin");
			spin.speed = Vector3.up * 90;
			hidden = Deco<SimpleRotate>("Hidden");
			// With its renderer off it must not turn at all.
			hidden.renderer.enabled = false;
			GameObject tilted = new GameObject("Tilted");
			// The tilted parent shows SimpleRotateLocal turning about its own up axis. After 1 s
			// at 45 degrees per second, its rotation is the parent's times 45 degrees about y.
			tilted.transform.rotation = Quaternion.Euler(30, 40, 0);
			local = Deco<SimpleRotateLocal>("Local");
			local.transform.parent = tilted.transform;
			local.transform.localRotation = Quaternion.identity;
			local.speed = Vector3.up * 45;
			power = Deco<PowerUpAnim>("PowerUp");
			power.transform.position = new Vector3(5, 1, 0);
			copy = Deco<CopyYRotation>("Copy");
			copy.parent = tilted.transform;
			look = Deco<lookatcamera>("Look");
			look.cam = cam;
			boat = Deco<Rotate_boat>("Boat");
			boat.speed = Vector3.up;
			water = Deco<water_offset>("Water");
			start = Deco<Start_offset>("Start");
			start.speed = 0.3f;
			start.tim = 0.5f;
			re = Deco<Reconfigure>("Reconfigure");
			// Position and direction for the check after one second: y should be 1 + (0.6666 −
			// 0.75) ≈ 0.9166 once the component has removed itself. The object is then found again
			// by name.
			re.transform.position = Vector3.one;
			re.positionDirection = Vector3.up;
			arc = Deco<SwipeArc>("Arc");
			// SwipeArc needs a collider to be pressed on.
			arc.gameObject.AddComponent<BoxCollider>();
		});
		System.IO.StringWriter log = new System.IO.StringWriter();
		System.IO.TextWriter console = System.Console.Out;
		// SwipeArc writes Time.time to the console; output is captured here and restored in
		// finally, so a failure can't leave later tests writing into this log.
		System.Console.SetOut(log);
		try
		{
			Input.SetMouse(Host.ScreenPoint(arc.collider), true);
			Engine.Run(1f);
		}
		finally { System.Console.SetOut(console); }

		Assert.Equal(90f, spin.transform.eulerAngles.y, 1);
		Assert.Equal(Quaternion.identity, hidden.transform.rotation);
		Assert.True(Quaternion.Angle(Quaternion.Euler(30, 40, 0) * Quaternion.Euler(0, 45, 0), local.transform.rotation) < 0.5f);
		Assert.Equal(5f, power.transform.eulerAngles.y, 1);
		Assert.InRange(power.transform.position.y, 1f, 1.01f);
		Assert.True(Quaternion.Angle(Quaternion.Euler(30, 40, 0), copy.transform.rotation) < 0.01f);
		// The look-at object copies the camera's rotation exactly.
		Assert.True(cam.transform.rotation == look.transform.rotation);
		Assert.Equal(60f, boat.transform.eulerAngles.y, 1);
		Vector2 w = water.renderer.material.mainTextureOffset;
		Assert.Equal(w.x, w.y);
		Assert.Equal(0.2f, w.x, 4); // 0.025 a step, a step each tenth of a second (7 frames)
		// After its half-second delay: 0.3, 0.6, 0.9, past 1 back to 0, then 0.3.
		Assert.Equal(0.3f, start.renderer.material.mainTextureOffset.y, 4);
		Assert.True(re == null);
		Assert.Equal(1 + (0.6666f - 0.75f), GameObject.Find("Reconfigure").transform.position.y, 4);
		Assert.Contains(Time.time.ToString(), log.ToString());
	}

	/// <summary>
	/// Every decoration gets a Renderer because several read or disable theirs.
	/// </summary>
	static T Deco<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.AddComponent<Renderer>();
		return go.AddComponent<T>();
	}
}
