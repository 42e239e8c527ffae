/*
 * Drives the tournament menu through whole flows: the scrolling list of tournaments, the circuits
 * screen and the loading scene, using a hand-built copy of the menu scene. Fresh resets the
 * tournament statics, and Menu builds and loads the scene, calls SetUp, shows the list and runs
 * long enough for the 0.3 s show animations to end. Saved places in PlayerPrefs drive the star
 * counts, the locks and the next unlock, and the tests check these values as well as the recorded
 * events and level loads. The last test checks the rival stats drawn for the chosen tournament or
 * for the one created when none is chosen.
 */
using UnityEngine;
using Xunit;

public class TournamentTests
{
	// A fresh process, with the tournament statics the host doesn't reset.
	static void Fresh()
	{
		Host.Fresh();
		// These statics keep their values between tests, so each one is reset to the starting
		// value the tests expect.
		TournamentMode.AllStars = -1;
		TournamentMode.NextUnlock = 1000;
		TournamentMode.NexUnlockName = null;
		TournamentFrame.Frame.cantSelect = false;
		IM.ShowTournamentList = null;
		IM.ShowTournament = null;
		IM.ShowCustomize = null;
		// Registering the loading scene lets a chosen circuit actually load it, so the tests can
		// read the loaded level name.
		Engine.RegisterLevel("LoadCircuit", () =>
		{
			LoadCircuit lc = new GameObject("LoadCircuit").AddComponent<LoadCircuit>();
			lc.button = new GameObject("Button");
			lc.text = new GameObject("Text").AddComponent<TextMesh>();
		});
	}

	static GameObject Child(string name, Transform parent, Vector3 pos)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = pos;
		return go;
	}

	static T Box<T>(string name, Transform parent, Vector3 pos, Vector3 size) where T : Component
	{
		GameObject go = Child(name, parent, pos);
		go.AddComponent<BoxCollider>().size = size;
		return go.AddComponent<T>();
	}

	static ShowAndHideAnim Anim(GameObject go, Vector3 dest)
	{
		ShowAndHideAnim a = go.AddComponent<ShowAndHideAnim>();
		a.dest = dest;
		// Both show and hide take 0.3 s, which the 0.5 s and 0.6 s waits in the tests cover.
		a.time = a.hideTime = 0.3f;
		return a;
	}

	static TournamentMode.TournamentDesc Tour(string name, int stars, params string[] circuits)
	{
		// The id is the name, and starts is the number of stars needed to unlock the tournament.
		TournamentMode.TournamentDesc t = new TournamentMode.TournamentDesc { name = name, id = name, starts = stars };
		t.circuits = new TournamentMode.CircuitDesc[circuits.Length];
		for (int i = 0; i < circuits.Length; i++) t.circuits[i] = new TournamentMode.CircuitDesc { name = circuits[i] };
		return t;
	}

	// The menu scene's tournament screens as IM.Awake sets them up, the list shown (OptionsController's way).
	static TournamentControl Menu(params TournamentMode.TournamentDesc[] tours)
	{
		TournamentControl tc = null;
		Engine.RegisterLevel("StartGameScene", () =>
		{
			GameObject camGo = new GameObject("GUI Camera");
			camGo.transform.position = new Vector3(0, 0, -10);
			Camera cam = camGo.AddComponent<Camera>();
			cam.orthographic = true;
			cam.orthographicSize = 5;
			Transform root = new GameObject("Tournaments").transform;
			tc = root.gameObject.AddComponent<TournamentControl>();
			GameObject list = Child("List", root, Vector3.zero);
			tc.tournamentListAnims = new[] { Anim(list, new Vector3(0, -20, 0)) };
			// The swipe collider is 14 wide, covering the list, so drags and taps over it reach
			// the swipe and the tournament selection.
			tc.SwipeCol = Box<BasicButton>("SwipeCol", list.transform, Vector3.zero, new Vector3(14, 3, 1));
			tc.buttonTitle = Child("ButtonTitle", list.transform, Vector3.zero).AddComponent<TextMesh>();
			GameObject box = Child("TournamentContainer", root, Vector3.zero);
			box.SetActive(false);
			box.AddComponent<SwipeControl>().mouseColl = tc.SwipeCol.collider;
			tc.tournamentMode = box.AddComponent<TournamentMode>();
			tc.tournamentMode.tournaments = tours;
			tc.tournamentMode.tournamentLocked = new Texture2D(8, 8);
			Swipe swipe = box.AddComponent<Swipe>();
			swipe.direction = new Vector3(3, 0, 0);
			swipe.ColliderDetection = true;
			swipe.cam = cam;
			// Each tournament gets an item with a Locked child holding a Need text and a Frame
			// renderer, the parts the lock display fills in.
			for (int i = 0; i < tours.Length; i++)
			{
				GameObject t = Child("T" + i, box.transform, Vector3.zero);
				Child("Need", Child("Locked", t.transform, Vector3.zero).transform, Vector3.zero).AddComponent<TextMesh>();
				Child("Frame", t.transform, Vector3.zero).AddComponent<Renderer>();
			}
			tc.SwipeTournaments = box;
			tc.ModeTournaments = Child("Mode", root, Vector3.zero);
			tc.TournamentName = Child("Name", root, Vector3.zero);
			tc.returnBtn = Box<BasicButton>("Return", root, new Vector3(-6, 4, 0), Vector3.one);
			tc.stars = Child("Stars", root, Vector3.zero).AddComponent<TextMesh>();
			tc.tournamentTitle = Child("Title", root, Vector3.zero).AddComponent<TextMesh>();
			tc.startLevel = Child("StartLevel", tc.tournamentTitle.transform, Vector3.zero).AddComponent<TextMesh>();
			tc.tournamentAnims = new[] { Anim(tc.tournamentTitle.gameObject, new Vector3(0, 20, 0)) };
			tc.badge = Child("Badge", root, Vector3.zero).AddComponent<TutorialBadge>();
			tc.underConstruction = new Texture2D(8, 8);
			tc.positions = new Texture[6];
			for (int p = 0; p < 6; p++) tc.positions[p] = new Texture2D(8, 8);
			// There is one frame layout for each circuit count from 3 to 6, stored at index n - 3
			// and used for tournaments with that many circuits.
			TournamentFrame[] f = new TournamentFrame[4];
			for (int n = 3; n <= 6; n++)
			{
				GameObject go = Child("Frame" + n, root, new Vector3(0, 2.5f, 0));
				Anim(go, new Vector3(0, 20, 0));
				f[n - 3] = go.AddComponent<TournamentFrame>();
				f[n - 3].frames = new TournamentFrame.Frame[n];
				for (int j = 0; j < n; j++)
				{
					TournamentFrame.Frame fr = f[n - 3].frames[j] = new TournamentFrame.Frame();
					// Circuit buttons are 1.5 apart starting at -3.75, so with 1.2-wide colliders
					// neighbouring buttons never overlap.
					fr.buttonFrame = Box<BasicButton>("Circuit" + j, go.transform, new Vector3(-3.75f + 1.5f * j, 0, 0), new Vector3(1.2f, 1.2f, 1));
					fr.frame = Child("Picture", fr.buttonFrame.transform, Vector3.zero).AddComponent<Renderer>();
					fr.position = Child("Position", fr.buttonFrame.transform, Vector3.zero).AddComponent<Renderer>();
					fr.star1 = Child("Star1", fr.buttonFrame.transform, Vector3.zero).AddComponent<Renderer>();
					fr.star2 = Child("Star2", fr.buttonFrame.transform, Vector3.zero).AddComponent<Renderer>();
					fr.star3 = Child("Star3", fr.buttonFrame.transform, Vector3.zero).AddComponent<Renderer>();
				}
			}
			tc.frame3 = f[0]; tc.frame4 = f[1]; tc.frame5 = f[2]; tc.frame6 = f[3];
		});
		Engine.LoadLevel("StartGameScene");
		// The show delegates are set up by SetUp, so it must run before the list is shown.
		tc.SetUp();
		IM.ShowTournamentList();
		Engine.Run(0.5f);
		return tc;
	}

	static Swipe List(TournamentControl tc) { return tc.tournamentMode.GetComponent<Swipe>(); }

	/// <summary>
	/// Item i is the i-th child of the tournament container, in the order the tournaments were
	/// passed to Menu.
	/// </summary>
	static Transform Item(TournamentControl tc, int i) { return tc.tournamentMode.transform.GetChild(i); }

	// A finger dragged across the list by dx pixels, then let go to snap.
	static void Drag(TournamentControl tc, float dx)
	{
		Vector3 from = Host.ScreenPoint(tc.SwipeCol.collider);
		// Eleven frames move the held finger in steps of dx / 10, so the swipe sees a gradual drag
		// before the release.
		for (int i = 0; i <= 10; i++)
		{
			Input.SetMouse(from + new Vector3(dx * i / 10, 0, 0), true);
			Engine.Frame();
		}
		Input.SetMouse(from + new Vector3(dx, 0, 0), false);
		Engine.Run(1);
	}

	[Fact]
	public void FromTheListToACircuitsLoadStarsAndLocksFollowSavedPlaces()
	{
		Fresh();
		string[] desert = { "Circuit43", "Circuit44", "Circuit45", "Circuit46" };
		// Saved places 0 to 3 on the four desert circuits are worth 3, 2, 1 and 0 stars, for a
		// total of 6.
		for (int i = 0; i < 4; i++) PlayerPrefs.SetInt("Desert Cup" + desert[i] + "P", i);
		// No picture exists for the fourth circuit, so its frame must show the under-construction
		// texture and stay blocked.
		Engine.RegisterAsset("Textures/Levels/Circuit46", null);
		TournamentControl tc = Menu(Tour("Training Cup", 0, "Circuit1", "Circuit2", "Circuit3"), Tour("Desert Cup", 0, desert), Tour("Ice Cup", 7, "Circuit47", "Circuit48", "Circuit49"));

		// The 6 stars unlock the desert tournament but not the ice one, which needs 7.
		Assert.Equal("6", tc.stars.text);
		Assert.Equal(3, PlayerPrefs.GetInt("TUN"));
		Assert.False(Item(tc, 1).FindChild("Locked").gameObject.activeSelf);
		Assert.Equal("7", Item(tc, 2).FindChild("Locked").FindChild("Need").GetComponent<TextMesh>().text);
		Assert.Same(tc.tournamentMode.tournamentLocked, Item(tc, 2).FindChild("Frame").renderer.material.mainTexture);
		Assert.Equal("Training Cup", tc.buttonTitle.text);

		// Dragging 500 pixels to the left moves the list to the second tournament, but only a tap
		// opens it.
		Drag(tc, -500);
		Assert.Equal(1, List(tc).swipeCtrl.currentValue);
		Assert.Equal("Desert Cup", tc.buttonTitle.text);
		Assert.Null(TournamentControl.lastTournament);

		Host.Tap(tc.SwipeCol);
		Engine.Run(0.6f);
		Assert.Equal("Desert Cup", TournamentControl.lastTournament.name);
		Assert.Equal("Desert Cup", tc.tournamentTitle.text);
		// 6 of the 4 × 3 = 12 possible stars.
		Assert.Equal("6/12", tc.startLevel.text);
		Assert.False(tc.badge.gameObject.activeSelf);
		TournamentFrame.Frame[] frames = tc.frame4.frames;
		for (int i = 0; i < 4; i++)
		{
			Assert.Same(tc.positions[i], frames[i].position.material.mainTexture);
			// A place of i lights stars while i is below 3, 2 and 1, so first place shows three
			// stars and fourth place none.
			Assert.Equal(new[] { i < 3, i < 2, i < 1 }, new[] { frames[i].star1.enabled, frames[i].star2.enabled, frames[i].star3.enabled });
		}
		Assert.Same(tc.underConstruction, frames[3].frame.material.mainTexture);
		Assert.True(frames[3].buttonFrame.block);
		// Opened again, a 4th place's icon keeps its smaller size.
		IM.ShowTournamentList();
		Host.Tap(tc.SwipeCol);
		Engine.Run(0.6f);
		Assert.Equal(new Vector3(0.75f, 0.75f, 0.75f), frames[3].position.transform.localScale);
		Assert.Equal(Vector3.one, frames[0].position.transform.localScale);

		Engine.Run(1);
		// Only the first circuit tap takes effect, so the second neither changes the level nor
		// adds an event.
		Host.Tap(frames[0].buttonFrame);
		Host.Tap(frames[1].buttonFrame);
		Engine.Run(0.5f);
		Assert.Equal("LoadCircuit", Application.loadedLevelName);
		Assert.Equal("Circuit43", LoadCircuit.levelName);
		// The two tournament events come from opening the tournament twice, and the third comes
		// from choosing its first circuit.
		Assert.Equal(new[] { "Torneo:Torneos:DesertCup", "Torneo:Torneos:DesertCup", "Torneo:Torneos:DesertCup:Circuit43" }, GA.API.Design.Events.ConvertAll(e => e.Name).ToArray());
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void ATournamentsCircuitSetsTheTournamentFlagAndTheQuickRaceClearsIt()
	{
		Fresh();
		TournamentControl tc = Menu(Tour("Training Cup", 0, "Circuit1", "Circuit2", "Circuit3"));
		Host.Tap(tc.SwipeCol);
		// With no stars saved, the tutorial badge is shown on the circuits screen.
		Engine.Run(1.5f);
		Assert.True(tc.badge.gameObject.activeSelf);
		Host.Tap(tc.frame3.frames[2].buttonFrame);
		Engine.Run(0.6f);
		Assert.True(GM.inTournament);
		Assert.Equal("Circuit3", LoadCircuit.levelName);

		MainMenu menu = null;
		Engine.RegisterLevel("QuickMenu", () =>
		{
			GameObject camGo = new GameObject("GUI Camera");
			camGo.transform.position = new Vector3(0, 0, -10);
			camGo.AddComponent<Camera>().orthographic = true;
			menu = new GameObject("MainMenu").AddComponent<MainMenu>();
			menu.logo = Child("Logo", menu.transform, Vector3.zero);
			menu.QuickRaceButton = Box<BasicButton>("QuickRace", menu.transform, new Vector3(2, -2, 0), Vector3.one);
			menu.buttonApp = Box<BasicButton>("App", menu.transform, new Vector3(-4, -4, 0), Vector3.one);
			menu.buttonGP = Box<BasicButton>("GP", menu.transform, new Vector3(-2, -4, 0), Vector3.one);
			menu.buttonBB = Box<BasicButton>("BB", menu.transform, new Vector3(0, -4, 0), Vector3.one);
			menu.buttonConfig = Box<BasicButton>("Config", menu.transform, new Vector3(2, -4, 0), Vector3.one);
			menu.buttonCoins = Box<BasicButton>("Coins", menu.transform, new Vector3(4, -4, 0), Vector3.one);
		});
		Engine.LoadLevel("QuickMenu");
		// Waits for the main menu's opening animations to finish before its button is tapped.
		Engine.Run(2.5f);
		Host.Tap(menu.QuickRaceButton);
		Engine.Run(0.6f);
		// The quick race clears the tournament flag set by the previous choice and loads its own
		// circuit.
		Assert.False(GM.inTournament);
		Assert.Equal("LoadCircuit", Application.loadedLevelName);
		Assert.Equal("Circuit43", LoadCircuit.levelName);
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void NextUnlockIsTheFewestStarsOfTheStillLockedTournaments()
	{
		Fresh();
		// With no stars saved, the locked tournaments need 6 and 3 stars, so the fewest is 3.
		TournamentMode.TournamentDesc[] tours = { Tour("Training Cup", 0, "Circuit1"), Tour("Ice Cup", 6, "Circuit2"), Tour("Desert Cup", 3, "Circuit3") };
		TournamentControl tc = Menu(tours);
		Assert.Equal(3, TournamentMode.NextUnlock);
		Assert.Equal("Desert Cup", TournamentMode.NexUnlockName);

		// First place on the only training circuit gives 3 stars, which unlocks the tournament
		// needing 3 and leaves 6 as the next target.
		PlayerPrefs.SetInt("Training CupCircuit1P", 0);
		tc = Menu(tours);
		Assert.False(Item(tc, 2).FindChild("Locked").gameObject.activeSelf);
		Assert.Equal(6, TournamentMode.NextUnlock);
		Assert.Equal("Ice Cup", TournamentMode.NexUnlockName);
	}

	[Fact]
	public void ALockedTournamentPlaysTheLockedSoundAndDoesNotOpen()
	{
		Fresh();
		Engine.RegisterAsset("MENU-training-cup", null);
		// Ice Cup needs 1 star and none are saved, so it stays locked.
		TournamentControl tc = Menu(Tour("Training Cup", 0, "Circuit1", "Circuit2", "Circuit3"), Tour("Ice Cup", 1, "Circuit4", "Circuit5", "Circuit6"));
		Drag(tc, -500);
		Assert.Equal("Ice Cup", tc.buttonTitle.text);
		Host.Tap(tc.SwipeCol);
		// Tapping a locked tournament plays a sound at once, and even after a second it has not
		// opened.
		Assert.True(Object.FindObjectOfType<AudioSource>().isPlaying);
		Engine.Run(1);
		Assert.Null(TournamentControl.lastTournament);
	}

	[Fact]
	public void RivalsTakeTheChosenTournamentsDifficultyElseAPlainFiveCircuitOne()
	{
		Fresh();
		// With no tournament chosen, a placeholder named "NULL" with five circuits is created and
		// kept as the last tournament.
		VehicleManager.CreateNewTourment();
		Assert.Equal("NULL", GM.tournamentProperties.name);
		Assert.Equal(5, GM.tournamentProperties.circuits.Length);
		Assert.Same(GM.tournamentProperties, TournamentControl.lastTournament);
		foreach (VehicleProperties v in GM.competitorsProterties) Assert.InRange(v.speed, 1.1f, 1.3f);

		TournamentMode.TournamentDesc ice = TournamentControl.lastTournament = Tour("Ice Cup", 6, "Circuit43");
		// Difficulty bounds of 2 and 2.5 must bound each rival's speed, acceleration and turbo
		// time.
		ice.difficultyMin = 2;
		ice.difficultyMax = 2.5f;
		VehicleManager.CreateNewTourment();
		Assert.Same(ice, GM.tournamentProperties);
		Assert.Equal(5, GM.competitorsProterties.Length);
		foreach (VehicleProperties v in GM.competitorsProterties)
		{
			Assert.InRange(v.speed, 2, 2.5f);
			Assert.InRange(v.acceleration, 2, 2.5f);
			Assert.InRange(v.turboTime, 2, 2.5f);
		}
	}
}
