/*
 * Moves the main-menu camera between six stations, one per Module, and keeps it aimed at the
 * matching look target every frame. Each Module method sets CameraPoint, hides or shows the menu
 * icons through the MainMenuProp coroutine, and tweens the camera to Points[n]; Update then turns
 * CameraPoint into Looks[n]. Start picks the home station with a cup intro, or the circuit station
 * without one when StartFromTournament is set. FadeAndLevel fades to black before loading the
 * circuit scene.
 */
using UnityEngine;
using System.Collections;

public class CameraNavigation : MonoBehaviour 
{
	//Modul Navigation
	public enum Module {Home = 1 , Mult, Custom , Char,Circ,Store}
	
	/// <summary>
	/// Module values start at 1 (Home), so a value minus one is its index in Points and Looks.
	/// </summary>
	[HideInInspector]
	public Module CameraPoint = Module.Home;
	public CameraBehaviour CustomizeBehaviour;
	
	//Fo Star to another scene
	public static bool StartFromTournament;
	public GameObject Cup;
	public GameObject ArrowLeft;
	public GameObject ArrowRight;
	public GameObject Vehicles;
	public GameObject Charracters;
	public Transform MainMenu;
	public TextMesh MyMoney;
	//VIEW TARGETS
	public Transform[]Looks = new Transform[6];
	private Vector3 CameraLookin;
	//INTERFACE MAIN
	[HideInInspector]
	public bool InterfaceMain= true;
	
	//HERE ARE CAMERA POINTS
	public Transform[] Points = new Transform[6];
	
	void Awake()
	{
		// These keys are set to 1 on every launch. CharracterSelection treats a key equal to 1 as
		// unlocked, so "Jake" is always available there.
		PlayerPrefs.SetInt("WHL-001",1);
		PlayerPrefs.SetInt("WHL-002",1);
		PlayerPrefs.SetInt("WHL-003",1);
		PlayerPrefs.SetInt("CHS-001",1);
		PlayerPrefs.SetInt("CHS-002",1);
		PlayerPrefs.SetInt("CHS-003",1);
		PlayerPrefs.SetInt("ESC-001",1);
		PlayerPrefs.SetInt("ESC-004",1);
		PlayerPrefs.SetInt("Jake",1);
	}
	
	// Use this for initialization
	void Start () 
	{
		//ORIGINAL CAMERA POSITION
		if(StartFromTournament)
		{
			// When coming back from a tournament, the camera starts at the circuit station and the
			// cup intro is skipped.
			CameraPoint = Module.Circ;
			
			transform.position = Points[4].position;
			transform.LookAt(Looks[4]);
			
			AwakingCup(false);
		}
		else
		{
			transform.position = Points[0].position;
			transform.LookAt(Looks[0]);
			
			AwakingCup(true);
		}
		
		// Shows the player's money in MyMoney.
		Money.HeaderMoney(MyMoney);
	}
	
	void AwakingCup (bool Apear) 
	{
		if(Apear)
		{
			// The cup and menu icons start transparent. The cup fades in, then after 2.75 s grows
			// to 1.5 times its size and fades out.
			Cup.renderer.material.color = new Color(1,1,1,0);
			
			foreach(Transform Item in MainMenu)
			{
				Item.renderer.material.color = new Color(1,1,1,0);
			}
			
			 iTween.ColorTo(Cup, iTween.Hash("a", 1));
			
			iTween.ScaleTo(Cup, iTween.Hash("scale",Cup.transform.localScale * (1.5f), "delay", (2.75f)));
			
			iTween.ColorTo(Cup, iTween.Hash("a", 0, "delay", 2.75f));
			
			// ApearIcons fires at 2.25 s, and MainMenuProp(true) waits another 1.5 s, so the icons
			// appear at about 3.75 s, after the cup has begun to vanish.
			Invoke("ApearIcons", 2.25f);
		}
		else
		{
			Cup.SetActive(false);
		}
	}
	
	void ApearIcons()
	{
		StartCoroutine(MainMenuProp(true));
	}

	// Update is called once per frame
	void Update ()
	{
		//MOVING CAMERA LOOK
		if(CameraPoint == Module.Home)
			CameraLookin = Looks[0].position;
		else if(CameraPoint == Module.Mult)
			CameraLookin = Looks[1].position;
		else if(CameraPoint == Module.Custom)
		{
			// On the vehicle list the camera looks at Looks[2]. While wheels, chassis or exhaust
			// are being customized, Update returns before LookUpdate, so the camera is not turned
			// at all. In any other phase the last target is kept.
			if(CameraBehaviour.State == CameraBehaviour.Phase.SelectMoto)
				CameraLookin = Looks[2].position;	
			else
			{
				//If you Customize wheels
				if(CameraBehaviour.State == CameraBehaviour.Phase.CustomWheels)
					return;
				//If you Customize chasis
				if(CameraBehaviour.State == CameraBehaviour.Phase.CustomChasis)
					return;
				//If you Customize Escape
				if(CameraBehaviour.State == CameraBehaviour.Phase.CustomEscape)
					return;
			}
		}
		else if(CameraPoint == Module.Char)
			CameraLookin = Looks[3].position;
		else if(CameraPoint == Module.Circ)
			CameraLookin = Looks[4].position;
		else if(CameraPoint == Module.Store)
			CameraLookin = Looks[5].position;
		
		// Turns the camera smoothly toward CameraLookin each frame.
		iTween.LookUpdate(gameObject, iTween.Hash("looktarget", CameraLookin));
		
	}
	
	//-----------CHOOSE METHODS TO ITEMS MENU INTERFACE-----------
	public void ModuleHome()//Main view Home
	{
		CameraPoint = Module.Home;
		
		// The icons reappear only when InterfaceMain is true.
		StartCoroutine(MainMenuProp(InterfaceMain));
		
		MovingFromNewPoint(Points[0]);
	}

	public void ModuleMult()
	{
		CameraPoint = Module.Mult;
		
		StartCoroutine(MainMenuProp(false));
		
		MovingFromNewPoint(Points[1]);
	}
	
	public void ModuleCustom()
	{
		CameraPoint = Module.Custom;
		
		StartCoroutine(MainMenuProp(false));
		
		MovingFromNewPoint(Points[2]);
	}
	
	public void ModuleCharracter()
	{
		CameraPoint = Module.Char;		
		// The character and circuit stations leave the menu icons as they are.
		MovingFromNewPoint(Points[3]);
	}
	
	public void ModuleCircuit()
	{
		CameraPoint = Module.Circ;
		MovingFromNewPoint(Points[4]);
	}
	public void ModuleStore()
	{
		CameraPoint = Module.Store;
		
		StartCoroutine(MainMenuProp(false));
		
		MovingFromNewPoint(Points[5]);
	}
	//----------FUNCTION TO DESACTIVE OR ACTIVE MENU ICONS-----------//
	public IEnumerator MainMenuProp (bool Apear)
	{
		if(!Apear)
		{
			// Swipe is disabled first, so the menu cannot be swiped while it fades.
			MainMenu.GetComponent<Swipe>().enabled =false;
			
			foreach(Transform  Item in MainMenu)
			{
				iTween.ColorTo(Item.gameObject, iTween.Hash("a", 0, "time", .25f));
			}
		
			iTween.ColorTo(ArrowLeft, iTween.Hash("a", 0, "time", .25f));
			iTween.ColorTo(ArrowRight, iTween.Hash("a", 0, "time", .25f));
		
			yield return new WaitForSeconds(.25f);
		
			// Objects are deactivated only after the 0.25 s fade has finished.
			MainMenu.gameObject.SetActive(false);
			ArrowLeft.SetActive(false);
			ArrowRight.SetActive(false);
		}
		else
		{
			yield return new WaitForSeconds(1.5f);
			
			MainMenu.gameObject.SetActive(true);
		
			ArrowLeft.SetActive(true);
			ArrowRight.SetActive(true);
		
			foreach(Transform Item in MainMenu)
			{
				iTween.ColorTo(Item.gameObject, iTween.Hash("a", 1, "time", .25f));
			}
		
			iTween.ColorTo(ArrowLeft, iTween.Hash("a", 1, "time", .25f));
			iTween.ColorTo(ArrowRight, iTween.Hash("a", 1, "time", .25f));
			
			// The bobbing restarts from the arrows' current positions each time the menu is shown.
			iTween.MoveTo(ArrowLeft, iTween.Hash("x",(ArrowLeft.transform.position.x -0.125f), "looptype", iTween.LoopType.pingPong, "time", .45f, "easetype", iTween.EaseType.easeInOutSine));
			
			iTween.MoveTo(ArrowRight, iTween.Hash("x",(ArrowRight.transform.position.x + 0.125f), "looptype", iTween.LoopType.pingPong, "time", .45f, "easetype", iTween.EaseType.easeInOutSine));
			
			yield return new WaitForSeconds(.25f);
			
			// Swipe is enabled again only after the fade-in finishes.
			MainMenu.GetComponent<Swipe>().enabled =true;
		}
	}
	//----------FADE CAMERA AND CHARGE LEVEL------------//
	public void FadeAndLevel()
	{		
		iTween.ColorTo(GameObject.Find("Money"), iTween.Hash("a", 0, "time", .5f));
		// Adds a full-screen fade overlay and takes it to opaque over 2 s. The scene loads as the
		// fade ends.
		iTween.CameraFadeAdd();
		iTween.CameraFadeTo(1, 2);
		
		Invoke("RunLevel", 2);
	}
	//----------CHARGE NEW LEVEL------------//
	void RunLevel()
	{
		Application.LoadLevel("LoadCircuit");
	}
	//----------FUNCTION MOVE THE CAMERA TO TARGET-----------//
	void MovingFromNewPoint(Transform Target)
	{
		// Every station move takes 3 s.
		iTween.MoveTo(gameObject, iTween.Hash("position", Target, "time", 3));
	}
}
