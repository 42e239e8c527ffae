// The host's side in tests: a fresh engine and game state per test, and a player's taps on screen.
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class Host
{
	// A new process: the engine, the saved prefs and the game's static state as at the start.
	public static void Fresh()
	{
		Engine.Reset();
		GM.Clean();
		GM.SetWheelRotation = null;
		GM.TouchWheel = null;
		GM.SetCamera = null;
		GM.CarBoxCollider = null;
		GM.lastTouchSide = false;
		Car.axisHorizontal = 0;
		// A fixed seed, so every test sees the same random draws.
		Random.seed = 2;
		GM.inTournament = false;
		GM.currentCircuit = null;
		GM.playerOverallPosition = -1;
		Money.GameMoney = 0;
		TournamentControl.lastTournament = null;
		RaceCharracterSelection.CharracterName = null;
		SoundEffectsStatic.Volume = 1;
		LocalizationManager.Init();
		GA.API.Design.Clear();
	}

	// A race scene (example/RaceScene.cs) loaded as the level "Circuit43" with the extra objects a test's scene holds.
	public static GameplayManager Race(int laps = 3, System.Action<GameplayManager> extra = null, float radius = 14f)
	{
		Fresh();
		RaceScene.RegisterPrefabs();
		GameplayManager gm = null;
		Engine.RegisterLevel("Circuit43", () =>
		{
			gm = RaceScene.Build(laps, radius);
			if (extra != null) Engine.Build(() => extra(gm));
		});
		Engine.LoadLevel("Circuit43");
		// gm is set only inside the level callback, so this stays null unless LoadLevel runs that
		// callback before it returns.
		return gm;
	}

	// Where a collider shows on screen: through the top camera whose ray from that point hits it.
	public static Vector3 ScreenPoint(Collider c)
	{
		Camera[] cams = Camera.allCameras;
		// Highest depth first, since that camera draws last and is on top.
		System.Array.Sort(cams, (a, b) => b.depth.CompareTo(a.depth));
		RaycastHit hit;
		foreach (Camera cam in cams)
		{
			Vector3 p = cam.WorldToScreenPoint(c.bounds.center);
			// A negative z means the point is behind the camera. The raycast confirms that this
			// camera's ray through that pixel reaches the collider within its far plane.
			if (p.z > 0 && c.Raycast(cam.ScreenPointToRay(p), out hit, cam.farClipPlane)) return p;
		}
		throw new System.InvalidOperationException(c.name + " is not on screen");
	}

	// A finger down on the collider for one frame and up the next.
	public static void Tap(Component c)
	{
		Vector3 p = ScreenPoint(c.GetComponent<Collider>());
		Input.SetMouse(p, true);
		Engine.Frame();
		Input.SetMouse(p, false);
		Engine.Frame();
	}
}
