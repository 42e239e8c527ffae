/*
 * Drives full races through the test host and checks what the game reports: the main car's
 * checkpoint order through a shortcut, the countdown and its lights, laps, the end, each car's
 * bike and rider, and the final places. The second test builds a two-trajectory intro and follows
 * the intro camera, then checks that the skip button ends the intro only once.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RaceTests
{
	[Fact]
	public void RaceRunsFromCountdownToTheEndWithEveryCarPlaced()
	{
		// A shortcut from CP01 to CP03 through a gate 6 m inside a circle of radius 30.
		Collider gate = null;
		Host.Race(2, g =>
		{
			RaceRanking.Shortcut s = new RaceRanking.Shortcut { checks = new GameObject("Shortcut").transform };
			// 6 m inside the radius-30 circle puts the gate at x = 24.
			gate = RaceScene.Box<BoxCollider>("S0", s.checks, new Vector3(24, 1, 0), new Vector3(4, 3, 1), true, "CP");
			Transform cps = g.GetComponent<RaceRanking>().checks;
			s.start = cps.Find("CP01").collider;
			s.finish = cps.Find("CP03").collider;
			g.GetComponent<RaceRanking>().shortcuts = new[] { s };
		}, 30);
		List<string> passed = new List<string>();
		// Records only the main car's checkpoints, in the order it passes them.
		GM.carInCheckpoint += (c, cp) => { if (c == GM.mainCar) passed.Add(cp.name); };
		List<int> countdown = new List<int>();
		int laps = 0;
		bool ended = false;
		CountdownLights cl = Object.FindObjectOfType<CountdownLights>();
		List<int> lit = new List<int>();
		GM.CountDown += n => countdown.Add(n);
		// Counts the lit lamps at each countdown tick.
		GM.CountDown += n => lit.Add((cl.red1.enabled ? 1 : 0) + (cl.red2.enabled ? 1 : 0) + (cl.orange.enabled ? 1 : 0) + (cl.green.enabled ? 1 : 0));
		GM.NewLap += () => laps++;
		GM.EndRace += () => ended = true;

		// Stops at the race's end or after 120 s of simulated time.
		for (float t = 0; !ended && t < 120; t += Engine.frameTime)
		{
			// From CP01 the arrow keys toward the gate until it is passed, else the wheel toward the way ahead.
			Vector3 toGate = (gate.transform.position - GM.mainCar.transform.position).normalized;
			// Key steering applies only after CP01 and before the gate, which forces the shortcut.
			bool keys = passed.Contains("CP01") && !passed.Contains("S0");
			Input.SetAxis("Horizontal", keys ? toGate.x : 0);
			Input.SetAxis("Vertical", keys ? toGate.z : 0);
			// Releases the mouse so it does not steer while the keys do.
			if (keys) Input.SetMouse(Vector3.zero, false);
			else RaceScene.HoldWheelTowardAhead();
			Engine.Frame();
		}

		Assert.True(ended);
		// CP02 never appears, because the shortcut leads from CP01 through S0 straight to CP03.
		Assert.Equal(new[] { "CP00", "CP01", "S0", "CP03", "CP04" }, passed.GetRange(0, 5));
		Assert.Equal(new[] { 3, 2, 1 }, countdown);
		// Ticks 3, 2 and 1 light 2, 3 and 4 lamps.
		Assert.Equal(new[] { 2, 3, 4 }, lit);
		// The countdown lights are destroyed once the countdown is over.
		Assert.True(cl == null);
		Assert.Equal(3, laps);
		Assert.Equal(3, GM.mainCar.lap);
		List<int> places = new List<int>();
		foreach (Car car in GM.cars)
		{
			// After the end, every car is driven by AI, the player's included.
			Assert.True(car.AI);
			// Each car rides its own bike and rider (the player's from the saved parts, by default CHS-001, and the chosen rider).
			string parts = "";
			foreach (Transform t in car.transform.Find("BasicMoto")) parts += t.tag + " " + t.name + " ";
			Assert.Contains(car == GM.mainCar ? "CHS-001" : car.properties.chasis, parts);
			Assert.Contains("Charracter_" + (car == GM.mainCar ? RaceCharracterSelection.CharracterName : car.properties.character), parts);
			Assert.NotNull(car.anim);
			places.Add(car.properties.lastRacePos);
		}
		places.Sort();
		// Six distinct places, 0 to 5, one per car.
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, places);
		Assert.Equal(GM.positionsDic[GM.mainCar], GM.mainCar.properties.lastRacePos);
	}

	// An intro of two trajectories (given out of order): the camera flies each, circles the player's car, then the race camera is back.
	[Fact]
	public void TheIntroFliesItsTrajectoriesCirclesThePlayerAndTheSkipButtonEndsIt()
	{
		StartAnimations sa = null;
		System.Action<GameplayManager> intro = g =>
		{
			sa = Object.FindObjectOfType<StartAnimations>();
			sa.animationMain = new GameObject("Intro").transform;
			foreach (int x in new[] { 20, 0 })
			{
				Transform t = RaceScene.Child(x == 0 ? "A" : "B", sa.animationMain, Vector3.zero).transform;
				RaceScene.Child("PosStart", t, new Vector3(x, 5, 0));
				RaceScene.Child("PosEnd", t, new Vector3(x + 10, 5, 0));
			}
		};
		Host.Race(1, intro);
		int ended = 0;
		GM.EndStartAnimation += () => ended++;
		Transform cam = sa.cam.transform, car = GM.mainCar.transform;
		// Positions 0, 10, 20 and 30 are A's start and end, then B's, so A is flown first even
		// though B was built first; the race camera stays off meanwhile.
		foreach (int x in new[] { 0, 10, 20, 30 })
		{
			Assert.True(Engine.RunUntil(() => Vector3.Distance(cam.position, new Vector3(x, 5, 0)) < 0.01f, 4), x + " " + cam.position);
			Assert.False(sa.cam.enabled);
		}
		Assert.True(Engine.RunUntil(() => Vector3.Distance(cam.position, car.position) < 1.2f, 4));
		Vector3 from = cam.position - car.position;
		float turned = 0;
		// Keeps the largest angle swept around the car until the intro ends; it must pass 90
		// degrees.
		Assert.True(Engine.RunUntil(() => { turned = Mathf.Max(turned, Vector3.Angle(from, cam.position - car.position)); return ended == 1; }, 4));
		Assert.True(turned > 90, turned.ToString());
		Assert.True(sa.cam.enabled);
		Assert.False(sa.buttomSkip.gameObject.activeSelf);

		Host.Race(1, intro);
		ended = 0;
		// A new race, so the end handler is subscribed again.
		GM.EndStartAnimation += () => ended++;
		Engine.Run(1);
		Host.Tap(sa.buttomSkip);
		Assert.Equal(1, ended);
		Assert.True(sa.cam.enabled);
		// Eight more seconds must not end the intro a second time after the skip.
		Engine.Run(8);
		Assert.Equal(1, ended);
	}
}
