/*
 * Builds small scenes for the video screen, the test track menu and rider selection, then drives
 * them with taps and clicks. Each scene is registered with the engine, loaded and then driven
 * while the test reads the loaded level, the last opened URL, static settings and the recorded
 * analytics events. Statics that a scene changes are restored in finally blocks, so later tests
 * start from the usual values.
 */
using UnityEngine;
using Xunit;

// The video scene and the test scene; the analytics events a flow sends.
public class ScenesTests
{
	// A camera looking at +z that sees the buttons laid out in front of it.
	static Camera GuiCamera()
	{
		// Placed at z = -10 with orthographic size 5, it sees a vertical range from -5 to 5 around
		// the buttons, which lie at z = 0.
		Camera cam = new GameObject("Camera").AddComponent<Camera>();
		cam.transform.position = new Vector3(0, 0, -10);
		cam.orthographic = true;
		cam.orthographicSize = 5;
		return cam;
	}

	/// <summary>
	/// A button with a box collider at (x, 0, 0), in view of GuiCamera for x from -4 to 4.
	/// </summary>
	static BasicButton Button(string name, float x)
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, 0, 0);
		go.AddComponent<BoxCollider>();
		return go.AddComponent<BasicButton>();
	}

	/// <summary>
	/// Press and release go on separate frames, because a click is only recognized on the frame
	/// after the press.
	/// </summary>
	static void Click(float x, float y)
	{
		Input.SetMouse(new Vector3(x, y, 0), true);
		Engine.Frame();
		Input.SetMouse(new Vector3(x, y, 0), false);
		Engine.Frame();
	}

	[Fact]
	public void VideoSceneOpensTheStoreByLanguageAndGoesOnOrAgain()
	{
		Host.Fresh();
		MovieTexturePlay video = null;
		// Five buttons are spaced 2 apart, from -4 to 4, so that no two colliders overlap.
		Engine.RegisterLevel("Video", () =>
		{
			GuiCamera();
			video = new GameObject("Video").AddComponent<MovieTexturePlay>();
			video.buttonContinue = Button("Continue", -4);
			video.buttonAgain = Button("Again", -2);
			video.buttonApp = Button("App", 0);
			video.buttonGP = Button("GP", 2);
			video.buttonBB = Button("BB", 4);
		});
		Engine.LoadLevel("Video");
		Engine.Frame();
		// Tapping Again changes LoadCircuit.levelName, so the value is saved here and put back in
		// finally.
		string circuit = LoadCircuit.levelName;
		try
		{
			// The store link opened by the same button depends on the language in use, so the
			// language is set before each tap.
			LocalizationManager.UseLanguage = SystemLanguage.Spanish;
			Host.Tap(video.buttonApp);
			Assert.Equal("https://links.example/FormulaCartooniOS", Application.lastURL);
			LocalizationManager.UseLanguage = SystemLanguage.English;
			Host.Tap(video.buttonGP);
			Assert.Equal("https://apps.example/android/formula-cartoon", Application.lastURL);
			Host.Tap(video.buttonBB);
			Assert.Equal("https://apps.example/blackberry/formula-cartoon", Application.lastURL);
			// Again loads the loading scene with the video scene as the level to play, so the
			// video plays once more.
			Host.Tap(video.buttonAgain);
			Assert.Equal("LoadCircuit", Application.loadedLevelName);
			Assert.Equal("Video", LoadCircuit.levelName);

			// Tapping Again left the video scene, so it is loaded again before the Continue button
			// is tested.
			Engine.LoadLevel("Video");
			Engine.Frame();
			Host.Tap(video.buttonContinue);
			Assert.Equal("StartGameScene", Application.loadedLevelName);
		}
		finally { LoadCircuit.levelName = circuit; }
	}

	[Fact]
	public void TestSceneChoosesTheTrackAndTheUpCameraThenFollowsFromAbove()
	{
		Host.Fresh();
		GameObject floor = null, pist = null;
		Transform car = null;
		SmoothFollow follow = null;
		// The menu and the test track are separate levels, so the scene change can be checked
		// after the menu click.
		Engine.RegisterLevel("TestMenu", () => new GameObject("Menu").AddComponent<TestLevelInst>());
		Engine.RegisterLevel("TestScene", () =>
		{
			TestLevelInst inst = new GameObject("Inst").AddComponent<TestLevelInst>();
			inst.Floor = floor = new GameObject("Floor");
			inst.Pist = pist = new GameObject("Pist");
			// Floor and track start inactive, so the assertions show which one the choice turned
			// on.
			floor.SetActive(false);
			pist.SetActive(false);
			car = new GameObject("Car").transform;
			car.position = new Vector3(3, 1, 2);
			RaceScene.Child("Body", car, Vector3.zero);
			follow = new GameObject("Camera").AddComponent<SmoothFollow>();
			follow.target = car.Find("Body");
		});
		try
		{
			Engine.LoadLevel("TestMenu");
			// Mouse y counts from the bottom, so this click lands three quarters of the way up the
			// screen (450 for a height of 600). It makes a choice but stays on the menu.
			Click(Screen.width / 2f, Screen.height - Screen.height / 4f);
			Assert.Equal("TestMenu", Application.loadedLevelName);
			// Height minus height / 1.4 is about 0.29 of the height (171 for 600). This lower
			// click loads the test track.
			Click(Screen.width / 2f, Screen.height - Screen.height / 1.4f);
			Assert.Equal("TestScene", Application.loadedLevelName);
			Assert.Equal("Up", TestLevelInst.TypeCamera);
			Assert.True(pist.activeSelf);
			Assert.False(floor.activeSelf);
			// The Up camera sets these follow distance and height values and turns the car's body
			// to a yaw of 315 degrees.
			Assert.Equal(8.62f, follow.distance);
			Assert.Equal(16.65f, follow.height);
			Assert.Equal(315f, follow.target.localEulerAngles.y, 2);

			// After 4 seconds the camera has settled 8.62 away from the body horizontally and
			// 16.65 above it, looking at the car.
			Engine.Run(4f);
			Vector3 d = follow.transform.position - follow.target.position;
			Assert.Equal(8.62f, new Vector2(d.x, d.z).magnitude, 2);
			Assert.Equal(16.65f, d.y, 1);
			Assert.True(Vector3.Angle(car.position - follow.transform.position, follow.transform.forward) < 0.1f);
		}
		finally { TestLevelInst.TypeCamera = null; TestLevelInst.IsPist = false; }
	}

	[Fact]
	public void ChoosingRidersSendsTheirEventsAndOmnitureRemovesItself()
	{
		Host.Fresh();
		// The first two riders are marked as owned in PlayerPrefs and the third is not.
		RaceCharracterSelection.CharracterName = "Jake";
		PlayerPrefs.SetInt("Jake", 1);
		PlayerPrefs.SetInt("Rigby", 1);
		Engine.Build(() =>
		{
			new GameObject("Omniture").AddComponent<OmnitureiOS>();
			CharracterSelection select = new GameObject("Characters").AddComponent<CharracterSelection>();
			select.MyCam = GuiCamera();
			select.BuyPopUp = new GameObject("BuyPopUp");
			select.BuyPopUp.SetActive(false);
			string[] riders = { "Jake", "Rigby", "Penny" };
			for (int i = 0; i < riders.Length; i++)
			{
				string rider = riders[i];
				GameObject c = RaceScene.Child("Char_" + rider, select.transform, new Vector3(i * 2 - 2, 0, 0));
				// The riders sit on layer 10 with colliders and textures named after the rider
				// plus "1", which is what the selection reads when a rider is tapped.
				c.layer = 10;
				c.AddComponent<BoxCollider>();
				c.AddComponent<Renderer>().material.mainTexture = new Texture2D(64, 64) { name = rider + "1" };
				Transform price = RaceScene.Child("PriceBoxChar", c.transform, Vector3.zero).transform;
				RaceScene.Child("PriceTextChar", price, Vector3.zero).AddComponent<TextMesh>().text = "500";
			}
		});
		Engine.Frame();
		// The analytics object removes itself within its first frame.
		Assert.True(GameObject.Find("Omniture") == null);

		Host.Tap(GameObject.Find("Char_Rigby").transform);
		Host.Tap(GameObject.Find("Char_Jake").transform);
		Host.Tap(GameObject.Find("Char_Penny").transform);

		// Only the two owned riders send a selection event, in tap order. The unowned rider sends
		// none and instead shows the buy popup, while the saved selection stays on the last owned
		// rider tapped.
		Assert.Equal(new[] { "Torneo:Personajes:Rigby", "Torneo:Personajes:Jake" }, GA.API.Design.Events.ConvertAll(e => e.Name).ToArray());
		Assert.False(GA.API.Design.Events[0].HasValue);
		Assert.Equal("Jake", PlayerPrefs.GetString("SelectedChar"));
		Assert.True(GameObject.Find("BuyPopUp") != null);
	}
}
