// Power-ups: a box gives one, its icon shows, a tap releases it; each kind's effect on a car and its recovery.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PowerUpTests
{
	// GM.powerUps, in the order of the screen effects' indices (PowerUpEffectGUI/PowerUpEffecIce 1..8).
	static readonly string[] Kinds = { "Turbo", "Cloud", "Ice", "Tomato", "Magnet", "Shield", "Double", "Water", "Bubble", "Anchor" };
	/// <summary>
	/// Indices into Kinds, Times and Speeds, so all three arrays must keep this order.
	/// </summary>
	const int TURBO = 0, CLOUD = 1, ICE = 2, TOMATO = 3, MAGNET = 4, SHIELD = 5, DOUBLE = 6, WATER = 7, BUBBLE = 8, ANCHOR = 9;
	/// <summary>
	/// Expected effect length in seconds per kind, checked against the effect's descriptor; a hit's
	/// end uses these, except for Turbo, whose end comes from the car's turboTime.
	/// </summary>
	static readonly float[] Times = { 2, 5, 4, 5, 10, 10, 10, 2, 2, 5 };
	/// <summary>
	/// Factor on the car's speed while the effect lasts, e.g. Bubble at 10 gives 2. Turbo's 0 is
	/// never used, because Turbo is checked against turboVel * maxVelTurbo.
	/// </summary>
	static readonly float[] Speeds = { 0, 0.9f, 1, 0.9f, 1, 1, 1, 0.1f, 0.2f, 0.5f };

	/// <summary>
	/// GetField returns null for an unknown name, so a misspelt field throws NullReferenceException
	/// here.
	/// </summary>
	static object Get(object o, string field) { return o.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }
	/// <summary>
	/// Unlike Get, this finds only public fields.
	/// </summary>
	static void Set(Component c, string field, object value) { c.GetType().GetField(field).SetValue(c, value); }
	static float Vel(Car car) { return (float)Get(car, "cVel"); }
	static float Grip(Car car) { return car.blWheel.sidewaysFriction.stiffness; }
	/// <summary>
	/// Unity's overloaded truth test turns a destroyed effect into a real null, so ReferenceEquals
	/// and null checks can see that an effect has ended.
	/// </summary>
	static PowerUpActive Effect(Car car) { PowerUpActive e = (PowerUpActive)Get(car, "powerUpEffect"); return e ? e : null; }
	/// <summary>
	/// Screen effects exist only for indices 1 to 8 (see Race), so callers guard Turbo and Anchor
	/// out.
	/// </summary>
	static bool Shown(int index) { return GameObject.Find("Effect" + index).GetComponent<ParticleSystem>().isPlaying; }

	// The ten prefabs: each kind's PowerUpUser releasing its ground item (thrown ahead or dropped behind) or its effect.
	static GameObject[] PowerUps()
	{
		GameObject[] pus = new GameObject[Kinds.Length];
		for (int k = 0; k < Kinds.Length; k++)
		{
			string kind = Kinds[k];
			// Turbo gets no Active prefab; its user prefab carries a PowerUpActive itself (see
			// below).
			GameObject active = k == TURBO ? null : Engine.Prefab("PowerUps/" + kind + "Active", go =>
			{
				// Types are found by name in Car's assembly, so "X" needs classes XActive, XGround
				// and XPUUser where used.
				go.AddComponent(typeof(Car).Assembly.GetType(kind + "Active"));
				if (k == ANCHOR) { go.AddComponent<Rigidbody>(); go.AddComponent<HingeJoint>(); }
				if (k == MAGNET)
				{
					go.AddComponent<Rigidbody>().isKinematic = true;
					go.AddComponent<SphereCollider>().radius = 2.25f;
					go.collider.isTrigger = true;
					RaceScene.Child("Pulse", go.transform, Vector3.zero).AddComponent<Renderer>();
				}
			});
			// Ice, Water and Bubble become trigger items that follow the path; the other ground
			// kinds are dropped as rigid bodies.
			bool thrown = k == ICE || k == WATER || k == BUBBLE;
			// Kinds that act on their own user release the Active prefab directly; the rest leave
			// a ground item.
			GameObject release = k == TURBO || k == MAGNET || k == SHIELD || k == DOUBLE ? active : Engine.Prefab("PowerUps/" + kind + "Ground", go =>
			{
				go.tag = "PUA";
				go.layer = 18;
				go.AddComponent<AudioSource>();
				go.AddComponent<Renderer>();
				BoxCollider box = go.AddComponent<BoxCollider>();
				box.isTrigger = thrown;
				box.size = Vector3.one * 0.4f; // brought onto a car, it touches only that one
				if (k == BUBBLE) go.AddComponent<ObjectFollowPath>();
				else if (thrown) go.AddComponent<FollowPath>();
				else
				{
					go.AddComponent<Rigidbody>();
					// Three kinematic parts with disabled colliders; the Tomato test later expects
					// them to become non-kinematic once the item hits.
					for (int i = 0; i < 3; i++)
					{
						GameObject part = RaceScene.Child("Part" + i, go.transform, new Vector3(i - 1, 0, 0) * 0.3f);
						part.AddComponent<BoxCollider>().size = Vector3.one * 0.3f;
						part.collider.enabled = false;
						part.AddComponent<Rigidbody>().isKinematic = true;
					}
				}
				Component ground = go.AddComponent(typeof(Car).Assembly.GetType(kind + "Ground"));
				// The ground item holds the Active prefab it puts on the car it touches.
				Set(ground, "activate", active);
				if (k == TOMATO) Set(ground, "bangSound", new AudioClip("bang", 1f));
			});
			pus[k] = Engine.Prefab("PowerUps/" + kind, go =>
			{
				if (k == TURBO) go.AddComponent<PowerUpActive>();
				Component user = go.AddComponent(typeof(Car).Assembly.GetType(kind + "PUUser"));
				if (release != null) Set(user, "release", release);
				RaceScene.Child("Model", go.transform, Vector3.zero).AddComponent<Renderer>();
			});
		}
		return pus;
	}

	// A race whose circuit has the power-ups, the two icons, the shuffle and the screen effects; the track on layer 9 as in the game.
	static Car Race()
	{
		Host.Race(3, gm =>
		{
			GameObject.Find("Ground").layer = 9;
			gm.powerUps = PowerUps();
			gm.powerUpsImages = new Texture[Kinds.Length];
			for (int k = 0; k < Kinds.Length; k++) gm.powerUpsImages[k] = new Texture2D(64, 64) { name = Kinds[k] };
			Transform gui = GameObject.Find("GUI Camera").transform;
			foreach (bool left in new bool[] { true, false })
			{
				GameObject icon = RaceScene.Child(left ? "IconLeft" : "IconRight", gui, new Vector3(left ? -4 : 4, 2, 9));
				icon.AddComponent<BoxCollider>();
				icon.AddComponent<Renderer>();
				icon.AddComponent<AudioSource>();
				icon.AddComponent<BasicButton>();
				PowerUpIcon pi = icon.AddComponent<PowerUpIcon>();
				pi.left = left;
				pi.gotPU = pi.randomDone = new AudioClip("clip", 1f);
			}
			ShuffleAnimation shuffle = RaceScene.Child("Shuffle", gui, new Vector3(0, 2, 9)).AddComponent<ShuffleAnimation>();
			shuffle.left = RaceScene.Child("ReelLeft", shuffle.transform, Vector3.left).transform;
			shuffle.right = RaceScene.Child("ReelRight", shuffle.transform, Vector3.right).transform;
			RaceScene.Child("Card", shuffle.left, Vector3.forward).AddComponent<Renderer>();
			RaceScene.Child("Card", shuffle.right, Vector3.forward).AddComponent<Renderer>();
			shuffle.camLeft = RaceScene.Child("CamLeft", shuffle.transform, Vector3.zero);
			shuffle.camRight = RaceScene.Child("CamRight", shuffle.transform, Vector3.zero);
			// Indices 1 to 8 line up with Cloud through Bubble; index 2 (Ice) gets the
			// ice-specific effect with its back layer.
			for (int i = 1; i <= 8; i++)
			{
				GameObject fx = RaceScene.Child("Effect" + i, gui, Vector3.forward * 9);
				fx.AddComponent<ParticleSystem>();
				fx.AddComponent<AudioSource>();
				if (i == ICE)
				{
					PowerUpEffecIce ice = fx.AddComponent<PowerUpEffecIce>();
					ice.effectIndex = i;
					ice.iceBack = RaceScene.Child("IceBack", fx.transform, Vector3.zero);
					ice.iceBack.AddComponent<Renderer>();
				}
				else
				{
					PowerUpEffectGUI e = fx.AddComponent<PowerUpEffectGUI>();
					e.effectIndex = i;
					e.playSound = true;
				}
			}
		});
		// Waits up to 6 s for the countdown to finish before returning the player's car.
		Engine.RunUntil(() => GM.startTime > 0, 6);
		return GM.mainCar;
	}

	static PowerUpIten Box(Vector3 position)
	{
		// Callers spawn the box 5 m above the car, let one frame pass so the box rolls its random
		// power, then set the power and move the box onto the car.
		return RaceScene.Box<BoxCollider>("PowerUpBox", null, position, Vector3.one, true, "PU").gameObject.AddComponent<PowerUpIten>();
	}

	// An effect on a car: when it started, when it must end, the car's speed and grip before it.
	class Hit { public Car car; public int kind; public PowerUpActive fx; public float end, vel, grip; public bool over; }
	/// <summary>
	/// Effects still under watch; each Frame checks those whose time is up.
	/// </summary>
	readonly List<Hit> hits = new List<Hit>();

	// A frame, then every effect whose time is up is over and its car has its speed, grip and coins back.
	void Frame()
	{
		Engine.Frame();
		foreach (Hit h in hits)
		{
			// Turbo is over once its end time passes; any other kind is over once the car's
			// current effect is no longer the recorded one.
			if (h.over || (h.kind == TURBO ? Time.time < h.end : ReferenceEquals(Effect(h.car), h.fx))) continue;
			h.over = true;
			// The effect must end between 0.05 s early and 0.1 s late.
			Assert.InRange(Time.time, h.end - 0.05f, h.end + 0.1f);
			Assert.Equal(h.vel, Vel(h.car), 3);
			Assert.Equal(h.grip, Grip(h.car), 5);
			Assert.Equal(1, (int)Get(h.car, "coinMultiplier"));
			if (h.kind > TURBO && h.kind < ANCHOR) Assert.False(Shown(h.kind), Kinds[h.kind]);
		}
	}

	bool RunUntil(Func<bool> done, float seconds)
	{
		// Steps through Frame, so recovery checks run while waiting; returns false if the time
		// runs out.
		for (float t = 0; !done(); t += Engine.frameTime) { if (t > seconds) return false; Frame(); }
		return true;
	}

	// The kind given by a box put on the user, who releases it; a ground item it leaves (dropped on the ground,
	// or thrown ahead and, if `travel`, let go along the path first) is brought onto the target.
	Hit Use(Car user, Car target, int kind, bool travel = false)
	{
		// Waits until the target has no effect still running, so the new one does not cut short an
		// effect that is still being checked.
		Assert.True(RunUntil(() => hits.TrueForAll(h => h.over || h.car != target), 12));
		PowerUpIten box = Box(user.transform.position + Vector3.up * 5);
		Frame();
		box.power = kind;
		box.transform.position = user.transform.position;
		// HavePowerUp turns true only after the shuffle, hence the 2 s wait.
		Assert.True(RunUntil(() => user.HavePowerUp, 2));
		// Speed and grip from before the effect are what the car must get back.
		Hit hit = new Hit { car = target, kind = kind, vel = Vel(target), grip = Grip(target) };
		// The prior effect, kept so the new one can be told from it by reference.
		PowerUpActive before = Effect(target);
		user.UsePowerUp();
		Type ground = typeof(Car).Assembly.GetType(Kinds[kind] + "Ground");
		// Only kinds with a Ground class leave an item; for the others, item stays null.
		Component item = ground != null ? (Component)Object.FindObjectOfType(ground) : null;
		Vector3 at = item ? item.transform.position : Vector3.zero;
		// A dropped item must rest at 0.75 m (Anchor) or 1.75 m (the rest).
		if (item && item.rigidbody) Assert.Equal(kind == ANCHOR ? 0.75f : 1.75f, at.y, 2);
		else if (item && travel) Assert.True(!RunUntil(() => false, 0.3f) && item.collider.enabled && Vector3.Distance(at, item.transform.position) > 0.2f);
		Assert.True(RunUntil(() =>
		{
			// Each frame the item is put on the target so that it hits that car.
			if (item) item.transform.position = target.transform.position;
			return Effect(target) != null && !ReferenceEquals(Effect(target), before);
		}, 2));
		hit.fx = Effect(target);
		hit.end = Time.time + (kind == TURBO ? target.properties.turboTime : Times[kind]);
		return hit;
	}

	[Fact]
	public void ABoxGivesAPowerUpWhoseIconATapReleases()
	{
		Car car = Race();
		// Steers along the track for 1 s so the car is moving when it meets the box.
		Engine.RunUntil(() => { RaceScene.HoldWheelTowardAhead(); return false; }, 1);
		PowerUpIten box = Box(car.transform.position + Vector3.up * 5);
		Engine.Frame();
		Assert.InRange(box.power, 0, Kinds.Length - 1);
		box.power = SHIELD;
		box.transform.position = car.transform.position + car.transform.forward;
		Assert.True(Engine.RunUntil(() => { RaceScene.HoldWheelTowardAhead(); return box == null; }, 3));
		// During the shuffle the car does not hold the power-up yet, and the reel camera for the
		// touched side is on.
		Assert.False(car.HavePowerUp);
		ShuffleAnimation shuffle = (ShuffleAnimation)Object.FindObjectOfType(typeof(ShuffleAnimation));
		Assert.True((GM.lastTouchSide ? shuffle.camLeft : shuffle.camRight).activeSelf);

		Input.SetMouse(Vector3.zero, false);
		// Waits out POWERUP_WAIT with a 0.3 s margin for the shuffle to finish.
		Engine.Run(GM.POWERUP_WAIT + 0.3f);
		GameObject icon = GameObject.Find(GM.lastTouchSide ? "IconLeft" : "IconRight"), other = GameObject.Find(GM.lastTouchSide ? "IconRight" : "IconLeft");
		Assert.True(car.HavePowerUp);
		Assert.False(shuffle.camLeft.activeSelf || shuffle.camRight.activeSelf);
		Assert.True(icon.renderer.enabled);
		Assert.Same(GM.powerUpsImages[SHIELD], icon.renderer.material.mainTexture);
		Assert.False(other.renderer.enabled);

		Host.Tap(icon.transform);
		Assert.IsType<ShieldActive>(Effect(car));
		Assert.True(Shown(SHIELD));

		// A second box while holding one: the old one goes first; the Jump button uses the new one.
		PowerUpUser old = null;
		// Turbo replaces the held Shield user, then Double replaces Turbo; old ends up as the
		// Turbo user.
		foreach (int k in new[] { TURBO, DOUBLE })
		{
			old = (PowerUpUser)Get(car, "powerUp");
			box = Box(car.transform.position + Vector3.up * 5);
			Engine.Frame();
			box.power = k;
			box.transform.position = car.transform.position;
			Assert.True(Engine.RunUntil(() => box == null, 1) && Engine.RunUntil(() => car.HavePowerUp, 1));
		}
		// The replaced user has been destroyed, which Unity's equality reports as null.
		Assert.True(old == null);
		Input.SetButton("Jump", true);
		Assert.True(Engine.RunUntil(() => Effect(car) is DoubleActive, 1));
		Input.SetButton("Jump", false);
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void EachKindSlowsOrHelpsACarForItsTimeThenItRecovers()
	{
		Car player = Race();
		Car[] rivals = Array.FindAll(GM.cars, c => c != player);
		// Each kind on a car (the rivals take what the player throws or drops; a rider kind is used by its rider).
		int[] kinds = { TURBO, SHIELD, DOUBLE, ICE, WATER, BUBBLE, MAGNET, TOMATO, CLOUD, ANCHOR };
		// A player-only check and a rival-only check share a car only once the earlier effect has
		// ended (Use waits for that).
		Car[] on = { player, rivals[0], rivals[1], rivals[2], rivals[3], rivals[4], player, rivals[3], rivals[4], rivals[2] };
		for (int i = 0; i < kinds.Length; i++)
		{
			int k = kinds[i];
			Car car = on[i];
			// For Magnet, a coin 2 m to the car's right to be pulled in.
			GameObject coin = k == MAGNET ? RaceScene.Box<BoxCollider>("Coin", null, car.transform.position + car.transform.right * 2, Vector3.one * 0.3f, true).gameObject : null;
			float y = car.transform.position.y;
			// Shield and Double are used by the car they act on; the player uses every other kind.
			Hit h = Use(k == SHIELD || k == DOUBLE ? car : player, car, k);
			hits.Add(h);
			Assert.Equal(Times[k], h.fx.descriptor.time);
			Assert.Equal(k == TURBO ? car.turboVel * GM.maxVelTurbo : h.vel * Speeds[k], Vel(car), 3);
			// Ice cuts grip to 1%; Cloud and Tomato cut it to 40% only on rivals.
			Assert.Equal(h.grip * (k == ICE ? 0.01f : (k == CLOUD || k == TOMATO) && car != player ? 0.4f : 1f), Grip(car), 5);
			Assert.Equal(k == DOUBLE ? 2 : 1, (int)Get(car, "coinMultiplier"));
			if (k == TURBO) Assert.Equal(0, car.turbos); // the boost takes no turbo item
			// The screen effect plays only when the player's car is hit.
			if (k > TURBO && k < ANCHOR) Assert.Equal(car == player, Shown(k));
			if (k == TOMATO) foreach (Transform part in Object.FindObjectOfType<TomatoGround>().transform) Assert.False(part.rigidbody.isKinematic);
			if (k == ANCHOR) Assert.Same(car.rigidbody, h.fx.hingeJoint.connectedBody);
			if (k == MAGNET || k == WATER)
			{
				float d = k == MAGNET ? Vector3.Distance(coin.transform.position, car.transform.position) : 0;
				// After 0.2 s the Magnet must have pulled the coin more than 0.1 m closer, and
				// Water must have lifted the car more than 0.2 m.
				RunUntil(() => false, 0.2f);
				if (k == MAGNET) Assert.True(Vector3.Distance(coin.transform.position, car.transform.position) < d - 0.1f);
				else Assert.True(car.transform.position.y > y + 0.2f);
			}
		}
		// Up to 12 s for every effect to end; Frame checks each one's recovery.
		Assert.True(RunUntil(() => hits.TrueForAll(h => h.over), 12));
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void ANewEffectEndsTheCurrentOneAndShieldEndsAHarmfulOne()
	{
		Car car = Race();
		float vel = Vel(car), grip = Grip(car);
		// Uses Ice on the player's own car, letting the thrown item travel first.
		PowerUpActive ice = Use(car, car, ICE, true).fx;
		GameObject iceBack = Object.FindObjectOfType<PowerUpEffecIce>().iceBack;
		Assert.Equal(grip * 0.01f, Grip(car), 5);
		Assert.True(iceBack.activeSelf);

		Assert.IsType<ShieldActive>(Use(car, car, SHIELD).fx);
		// One frame lets the replaced Ice effect be destroyed.
		Engine.Frame();
		Assert.True(ice == null);
		Assert.Equal(grip, Grip(car), 5);
		Assert.False(Shown(ICE));

		Assert.IsType<BubbleActive>(Use(car, car, BUBBLE, true).fx);
		Assert.Equal(vel * 0.2f, Vel(car), 3);
		Assert.False(Shown(SHIELD));
		// 2.1 s outlasts Bubble's 2 s, after which the speed must be back.
		Engine.Run(2.1f);
		Assert.Equal(vel, Vel(car), 3);
		Assert.False(iceBack.activeSelf);

		// A thrown item over a gap (no track below) goes on along the path.
		Transform thrown = ((GameObject)Object.Instantiate(Resources.Load("PowerUps/WaterGround"), new Vector3(0, 0.5f, 14), Quaternion.identity)).transform;
		Engine.Frame();
		// Taking the ground off the track layer leaves no track below the item.
		GameObject.Find("Ground").layer = 0;
		Engine.Run(0.5f);
		// After 0.5 s its horizontal distance from the origin must still be between 12 and 16 m.
		Assert.InRange(new Vector2(thrown.position.x, thrown.position.z).magnitude, 12, 16);
		Assert.Equal(0, Engine.errors);
	}
}
