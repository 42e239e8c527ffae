using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The rules the game rests on: the race's path and ranking, touch input and buttons, texts, sounds and the rivals' list.
public class RulesTests
{
	/// <summary>
	/// Returns the midpoint of checkpoints a and b, dropped 0.6 below it, so a car placed there
	/// sits on the stretch between them.
	/// </summary>
	static Vector3 Between(int a, int b)
	{
		return (GM.checkPoints[a].transform.position + GM.checkPoints[b].transform.position) * 0.5f + Vector3.down * 0.6f;
	}

	[Fact]
	public void CarsAreRankedByLapThenByDistanceToTheEnd()
	{
		// The first frame lets the race set itself up before the cars are moved by hand.
		Host.Race();
		Engine.Frame();
		Car a = GM.cars[0], b = GM.cars[1], c = GM.cars[2];
		// Each car gets its lap, the last checkpoint it passed and a position just after that
		// checkpoint, so each of the three differs in lap or progress.
		a.lap = 1; a.lastCollider = GM.checkPoints[3]; a.transform.position = Between(3, 4);
		b.lap = 1; b.lastCollider = GM.checkPoints[5]; b.transform.position = Between(5, 6);
		c.lap = 2; c.lastCollider = GM.checkPoints[1]; c.transform.position = Between(1, 2);
		// A second frame is needed so the ranking is recomputed from the new lap and checkpoint
		// values.
		Engine.Frame();

		// Car c leads because its lap 2 beats lap 1. Between the two lap 1 cars, b is past
		// checkpoint 5 and a only past checkpoint 3, so b ranks second and a third, with the
		// larger distance to the end.
		Assert.Equal(0, GM.positionsDic[c]);
		Assert.Equal(1, GM.positionsDic[b]);
		Assert.Equal(2, GM.positionsDic[a]);
		Assert.True(a.distToEnd > b.distToEnd);
		// Rivals far ahead of the player are held back, the furthest most.
		Assert.True(GM.aIVelMulti < 0 && c.distAcc < b.distAcc && b.distAcc < a.distAcc);

		// Two cars level on the grid keep their places from frame to frame; a race without rivals still sets their speed.
		for (int n = 2; n > 0; n--)
		{
			// With n = 2 the callback deactivates Car0 to Car3, and with n = 1 it deactivates Car0
			// to Car4, so the second race has one active car fewer than the first.
			Host.Race(1, g => { for (int i = 0; i < 6 - n; i++) g.carsFather.Find("Car" + i).gameObject.SetActive(false); });
			Engine.Frame();
			// The place is read on one frame and compared on the next, so a ranking that swaps
			// equal cars between frames would fail here.
			int place = GM.positionsDic[GM.mainCar];
			Engine.Frame();
			Assert.Equal(place, GM.positionsDic[GM.mainCar]);
			Assert.False(float.IsNaN(GM.aIVelMulti));
		}
	}

	[Fact]
	public void MainPathIsClosedThroughEveryCheckpointAndShortcutsRejoinIt()
	{
		// Builds a square track whose four corners are 20 apart, with a one-box shortcut from CP1
		// through (12,0,8) to CP3.
		Host.Fresh();
		RaceRanking ranking = null;
		Engine.Build(() =>
		{
			GameObject race = new GameObject("Race");
			ranking = race.AddComponent<RaceRanking>();
			race.AddComponent<BezierController>();
			ranking.checks = new GameObject("Checks").transform;
			Vector3[] corners = { new Vector3(0, 0, 0), new Vector3(20, 0, 0), new Vector3(20, 0, 20), new Vector3(0, 0, 20) };
			for (int i = 0; i < corners.Length; i++)
				RaceScene.Box<BoxCollider>("CP" + i, ranking.checks, corners[i], Vector3.one, true, "CP");
			RaceRanking.Shortcut s = new RaceRanking.Shortcut();
			s.checks = new GameObject("Shortcut").transform;
			RaceScene.Box<BoxCollider>("S0", s.checks, new Vector3(12, 0, 8), Vector3.one, true, "CP");
			s.start = ranking.checks.Find("CP1").GetComponent<Collider>();
			s.finish = ranking.checks.Find("CP3").GetComponent<Collider>();
			ranking.shortcuts = new RaceRanking.Shortcut[] { s };
		});

		Vector3[] path = GM.mainPath;
		int last = -1;
		foreach (Collider cp in GM.checkPoints)
		{
			// Every checkpoint's position must appear in the main path at a higher index than the
			// previous one, so the path visits them in order.
			int i = System.Array.IndexOf(path, cp.transform.position);
			Assert.True(i > last);
			last = i;
		}
		// Consecutive points, including the last back to the first, are less than 2 apart, which
		// shows the path is sampled finely and closes on itself.
		for (int i = 0; i < path.Length; i++)
			Assert.True(Vector3.Distance(path[i], path[(i + 1) % path.Length]) < 2f);

		RaceRanking.Shortcut sc = GM.shortcuts[0];
		// The shortcut path runs from CP1's position, through its own checkpoint, to CP3's
		// position.
		Assert.Equal(new Vector3(20, 0, 0), sc.path[0]);
		Assert.Contains(new Vector3(12, 0, 8), sc.path);
		Assert.Equal(new Vector3(0, 0, 20), sc.path[sc.path.Length - 1]);
		// backIndex points at the place in the back path where the shortcut rejoins the main path,
		// which is CP3's position.
		Assert.Equal(new Vector3(0, 0, 20), sc.backPath[sc.backIndex]);

		// A car that takes the shortcut has its checkpoints counted up to where it rejoins.
		Car car = new GameObject("Car").AddComponent<Car>();
		// The car expects the shortcut's start checkpoint next, so entering it is accepted as
		// progress.
		car.nextCheckPoints = new List<Collider> { sc.start };
		foreach (Collider cp in new[] { sc.start, sc.checkPoints[0], sc.finish })
		{
			// Each checkpoint entered in turn must become the car's last collider, including the
			// shortcut's own checkpoint and its finish.
			GM.carInCheckpoint(car, cp);
			Assert.Same(cp, car.lastCollider);
		}
	}

	/// <summary>
	/// Builds an orthographic camera with a box-collider button 5 units in front of it, so a screen
	/// point over the collider hits the button.
	/// </summary>
	static BasicButton Button()
	{
		BasicButton button = null;
		Engine.Build(() =>
		{
			GameObject cam = new GameObject("GUI Camera");
			Camera c = cam.AddComponent<Camera>();
			c.orthographic = true;
			GameObject go = RaceScene.Child("Button", cam.transform, new Vector3(0, 0, 5));
			go.AddComponent<BoxCollider>();
			button = go.AddComponent<BasicButton>();
		});
		return button;
	}

	[Fact]
	public void TapRaisesTheButtonOnceAndABlockedButtonIgnoresIt()
	{
		Host.Fresh();
		BasicButton button = Button();
		int clicks = 0;
		button.onClick += () => clicks++;
		Vector3 p = Host.ScreenPoint(button.collider);

		// Pressing over the button must not click it yet.
		Input.SetMouse(p, true);
		Engine.Frame();
		Assert.False(button.click);
		// Releasing over the button sets click for that frame only, and the next frame clears it,
		// so onClick fires exactly once.
		Input.SetMouse(p, false);
		Engine.Frame();
		Assert.True(button.click);
		Engine.Frame();
		Assert.False(button.click);
		Assert.Equal(1, clicks);

		// A press on the button released away from it, at screen (0,0), raises no click.
		Input.SetMouse(p, true);
		Engine.Frame();
		Input.SetMouse(Vector3.zero, false);
		Engine.Frame();
		Assert.Equal(1, clicks);

		// A blocked button ignores a full tap.
		button.block = true;
		Host.Tap(button);
		Assert.Equal(1, clicks);
	}

	[Fact]
	public void MouseGoesDownHoldsAndComesUpWithItsColliders()
	{
		Host.Fresh();
		BasicButton button = Button();
		Vector3 p = Host.ScreenPoint(button.collider);
		List<Mouse.States> states = new List<Mouse.States>();

		// The press frame reports Down and records the collider under the pointer.
		Input.SetMouse(p, true);
		Engine.Frame(); states.Add(Mouse.State);
		Assert.Equal(button.collider, Mouse.GetTouch.currentColl);
		Assert.True(Mouse.hasCollided(button.collider));
		// Moving the pointer by (3,4) while still pressed gives a drag distance of sqrt(9 + 16) =
		// 5.
		Input.SetMouse(p + new Vector3(3, 4, 0), true);
		Engine.Frame(); states.Add(Mouse.State);
		Assert.Equal(5f, Mouse.GetTouch.distPosMag, 3);
		// Releasing at (1,1), away from the button, reports Up with no end collider.
		Input.SetMouse(new Vector3(1, 1, 0), false);
		Engine.Frame(); states.Add(Mouse.State);
		Assert.Null(Mouse.GetTouch.endColl);
		// One frame after the release the state returns to None.
		Engine.Frame(); states.Add(Mouse.State);

		Assert.Equal(new[] { Mouse.States.Down, Mouse.States.Holded, Mouse.States.Up, Mouse.States.None }, states);
	}

	[Fact]
	public void TextsComeInTheDevicesLanguageOrEnglish()
	{
		Host.Fresh();
		// Spanish is available, so it is used, and a missing key returns null rather than a text.
		Application.systemLanguage = SystemLanguage.Spanish;
		LocalizationManager.Init();
		Assert.Equal(SystemLanguage.Spanish, LocalizationManager.UseLanguage);
		Assert.Equal("Siguiente", LocalizationManager.GetText("btnNext").text);
		Assert.Null(LocalizationManager.GetText("noSuchText"));

		// French is not available, so initialization falls back to English.
		Application.systemLanguage = SystemLanguage.French;
		LocalizationManager.Init();
		Assert.Equal(SystemLanguage.English, LocalizationManager.UseLanguage);
		Assert.Equal("Next", LocalizationManager.GetText("btnNext").text);
	}

	[Fact]
	public void LongTextsBreakIntoLinesAtSpaces()
	{
		string text = "Congratulations, you got more than 200 coins. You can buy better equipment.";
		// The 76-character text is broken so that no line is longer than 30.
		string broken = text.StringBreaker(30);
		foreach (string line in broken.Split('\n'))
			Assert.True(line.Length <= 30);
		// Putting spaces back in place of the line breaks restores the original text, so breaks
		// only ever replace spaces.
		Assert.Equal(text, broken.Replace('\n', ' '));
		// The extension call and the static call give the same result.
		Assert.Equal(broken, StringHelper.StringBreaker(text, 30));
	}

	[Fact]
	public void ATournamentHasFiveRivalsFromTheList()
	{
		Host.Fresh();
		// The main player's rider is set before the tournament is created so it can be excluded
		// from the rivals.
		RaceCharracterSelection.CharracterName = "Kevin";
		VehicleManager.CreateNewTourment();

		HashSet<string> riders = new HashSet<string>();
		foreach (VehicleProperties v in GM.competitorsProterties)
		{
			Assert.NotEqual("Kevin", v.character);
			Assert.Contains(v.character, GM.charactersNames);
			Assert.Contains(v.chasis, new[] { "CHS-001", "CHS-002", "CHS-003" });
			Assert.Contains(v.escape, new[] { "ESC-001", "ESC-004" });
			Assert.Contains(v.wheels, new[] { "WHL-001", "WHL-002", "WHL-003" });
			riders.Add(v.character);
		}
		// The set holds five distinct names, so no rival rider repeats.
		Assert.Equal(5, riders.Count);
		Assert.Equal("Kevin", GM.mainPlayerProperties.character);
	}
}
