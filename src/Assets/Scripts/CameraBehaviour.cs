/*
 * Drives the vehicle-customization screen. It spaces the vehicles along z, slides them past the
 * camera on request, and turns clicks on the wheel, chassis and exhaust buttons into phase changes
 * held in the static State. Starting a part runs a coroutine that records the vehicle's current
 * part, enables the rotation component and fades in that part's carousel with its CustomPart
 * slider. Asking for a different part while one is open only moves to a Confirm phase and shows
 * the confirm pop-up. ReturnToStart moves the camera back, and one second later ApearMotos hides
 * every carousel and sets State back to SelectMoto.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CameraBehaviour : MonoBehaviour 
{
	/// <summary>
	/// Default is an alias of SelectMoto, so both names give the same value.
	/// </summary>
	public enum Phase {SelectMoto,Default = SelectMoto,CustomMoto,CustomWheels,ConfirmWheels,BuyWheels,CustomChasis,ConfirmChasis,BuyChasis,CustomEscape,ConfirmEscape,BuyEscape,Sliding}
	/// <summary>
	/// Static so other scripts can read the current phase without a reference; CameraNavigation
	/// checks it every frame.
	/// </summary>
	public static Phase State = Phase.SelectMoto;
	
	
	public CameraNavigation 		NavCam;
	public InterfaceController 		InterfaceControl;
	public	InterfaceButtons		ButtonsBehaviour;
	private RotateCameraVehicle 	CustomizeRotation;
	
	public GameObject			Wheels;
	public GameObject			Chasiss;
	public GameObject			Escapes;
	public GameObject			ArrowLeft;
	public GameObject			ArrowRight;
	public GameObject 			BuyPopUp;
	
	public Camera InterfaceCamera;
	private RaycastHit Hit;
	
	public  Transform Target;
	public  Transform CustomPoints;
	public static Transform Vehicle;
	public  AudioSource CustomSound;
	
	public  int MotoRotation;	
	/// <summary>
	/// Index of the vehicle in front of the camera. It starts at 0, which matches Vehicle being set
	/// to the first child in VehicleDistribution.
	/// </summary>
	private int VehicleIndex ;
	/// <summary>
	/// Gap along z between neighbouring vehicles, used both for the layout and for each slide step.
	/// </summary>
	public  float MoveSpace;	
	
	public Transform CurrentPos; 
	private Vector3 LookTarget;
	
	private CustomPart WheelSlide;
	private CustomPart ChasisSlide;
	private CustomPart EscapeSlide;
	
	//-------FOLDER DICTIONARY-----------//
	private static Dictionary<string, int> db = new Dictionary<string, int>() {
	};
	
	void Awake()
	{
		// Each part root must carry a CustomPart component. The sliders are switched off here so
		// no carousel reacts until its coroutine enables it.
		WheelSlide 			= Wheels.GetComponent<CustomPart>();
		ChasisSlide 		= Chasiss.GetComponent<CustomPart>();
		EscapeSlide 		= Escapes.GetComponent<CustomPart>();
		CustomizeRotation   = GetComponent<RotateCameraVehicle>();
		WheelSlide.enabled 	= false;
		ChasisSlide.enabled = false;
		EscapeSlide.enabled = false;
	}	
	//-------START THINGS-------//
	void Start () 
	{		
		// Lays out and names the vehicles and sets Vehicle to the first one before the arrows are
		// prepared.
		VehicleDistribution();
		
		// Each arrow bobs 0.125 units outward and back every 0.45 s, looping for as long as the
		// object lives.
		iTween.MoveTo(ArrowLeft, iTween.Hash("x",(ArrowLeft.transform.position.x -0.125f), "looptype", iTween.LoopType.pingPong, "time", .45f, "easetype", iTween.EaseType.easeInOutSine));
		
		iTween.MoveTo(ArrowRight, iTween.Hash("x",(ArrowRight.transform.position.x + 0.125f), "looptype", iTween.LoopType.pingPong, "time", .45f, "easetype", iTween.EaseType.easeInOutSine));
		
		// VehicleIndex is still 0 here, so the left arrow starts hidden. The right arrow is also
		// hidden when Target has only one child.
		if(VehicleIndex == 0)
			ArrowLeft.renderer.enabled = false;
		else
			ArrowLeft.renderer.enabled = true;

		if(VehicleIndex == (Target.childCount - 1))
			ArrowRight.renderer.enabled = false;
		else
			ArrowRight.renderer.enabled = true;
	}
	//-------THIS DISTRIBUTE VEHICLE IN A POSITION-------//
	void VehicleDistribution()
	{
		// Keeps the first child's z and places child i at that z plus i * MoveSpace; with z 0 and
		// MoveSpace 3, three vehicles land at 0, 3 and 6. Each name also gets a 1-based suffix, so
		// "Bike" becomes "Bike 1".
		float MyCoordMove = Target.GetChild(0).position.z;
		
		for(int i = 0; i < Target.childCount; i ++)
		{
			Target.GetChild(i).position = new Vector3(Target.GetChild(i).position.x,Target.GetChild(i).position.y,MyCoordMove);
			
			Target.GetChild(i).name += " " +(i + 1);
			
			MyCoordMove += MoveSpace;
		}
		
		Vehicle = Target.GetChild(0);
		
		// Applies the saved parts to the model under the first vehicle.
		CustomizeVehicle.LoadCustom(Vehicle.GetChild(0), false);
	}
	
	void Update () 
	{
		// Only the first press of the left button counts, and only colliders within 50 units along
		// the interface camera's ray.
		if(Input.GetMouseButtonDown(0) && Physics.Raycast(InterfaceCamera.ScreenPointToRay(Input.mousePosition), out Hit, 50f))
		{
            //Wheels
			if(Hit.transform.name == "customWheels")
			{
				// Ignored while a confirm pop-up or the buy pop-up is up, during a slide, or when
				// the wheels carousel is already open.
				if(State == Phase.ConfirmChasis ||State == Phase.ConfirmEscape || State == Phase.ConfirmWheels || State == Phase.CustomWheels || State == Phase.Sliding || BuyPopUp.activeInHierarchy) return;
				
				HideMotos();
				CustomSound.Play();				
				InterfaceControl.CustomizeStats(false);
				
				iTween.PunchScale(Hit.transform.gameObject, iTween.Hash("x", .1f, "y",.1f));
				
				// If another part's carousel is open, this moves to that part's Confirm phase and
				// records Wheel as the part to open next, instead of switching at once.
				if(State == Phase.CustomChasis || State == Phase.CustomEscape)
				{
					if(State == Phase.CustomChasis)
						State = Phase.ConfirmChasis;
					else if(State == Phase.CustomEscape)
						State = Phase.ConfirmEscape;
						
					ConfirmItem.MyType = ConfirmItem.NextType.Wheel;
					ButtonsBehaviour.ConfirmPopUp.SetActive(true);
				}
				else
					StartCoroutine(CustomWheels());
			}
            //Chasis
			if(Hit.transform.name == "customChasis")
			{
				// Same guard as for wheels, except that an open chassis carousel is the one that
				// blocks the click.
				if(State == Phase.ConfirmChasis ||State == Phase.ConfirmEscape || State == Phase.ConfirmWheels || State == Phase.CustomChasis || State == Phase.Sliding || BuyPopUp.activeInHierarchy) return;
				
				HideMotos();
				CustomSound.Play();
				InterfaceControl.CustomizeStats(false);
				
				iTween.PunchScale(Hit.transform.gameObject, iTween.Hash("x", .1f, "y",.1f));
				
				// From an open wheels or exhaust carousel, this confirms first and queues the
				// chassis as the next part.
				if(State == Phase.CustomEscape || State == Phase.CustomWheels)
				{
					if(State == Phase.CustomWheels)
						State = Phase.ConfirmWheels;
					else if(State == Phase.CustomEscape)
						State = Phase.ConfirmEscape;
						
					ConfirmItem.MyType = ConfirmItem.NextType.Chas;					
					ButtonsBehaviour.ConfirmPopUp.SetActive(true);
				}
				else
					StartCoroutine(CustomChasis());
			}
            //Escape
			if(Hit.transform.name == "customEscape")
			{
				// Same guard again, with an open exhaust carousel blocking the click.
				if(State == Phase.ConfirmChasis ||State == Phase.ConfirmEscape || State == Phase.ConfirmWheels || State == Phase.CustomEscape || State == Phase.Sliding || BuyPopUp.activeInHierarchy) return;
				
				HideMotos();
				CustomSound.Play();
				InterfaceControl.CustomizeStats(false);
				
				iTween.PunchScale(Hit.transform.gameObject, iTween.Hash("x", .1f, "y",.1f));
				
				if(State == Phase.CustomChasis || State == Phase.CustomWheels)
				{
					if(State == Phase.CustomChasis)
						State = Phase.ConfirmChasis;
					else if(State == Phase.CustomWheels)
						State = Phase.ConfirmWheels;
					
					ConfirmItem.MyType = ConfirmItem.NextType.Esc;					
					ButtonsBehaviour.ConfirmPopUp.SetActive(true);
				}
				else
					StartCoroutine(CustomEscape());
			}
		}
	}
	//----------DESACTIVATE OTHERS MODULES-----------//
	public void FadeAnotherModules(string ActiveModule)
	{
		// Disables the sliders of the two parts other than ActiveModule and fades their items to
		// alpha 0 over 0.25 s. Any string other than "Wheels", "Chasis" or "Escape" changes
		// nothing.
		switch(ActiveModule)
		{
		case "Wheels":
			ChasisSlide.enabled = false;
			EscapeSlide.enabled = false;
			
			foreach(Transform  Item in Chasiss.transform) {
				iTween.ColorTo(Item.gameObject, iTween.Hash("a", 0f, "time", .25));
			}			
			foreach(Transform Item in Escapes.transform)
			{
				iTween.ColorTo(Item.gameObject, iTween.Hash("a", 0f, "time", .25));
			}
			
			break;
		case "Chasis":
			WheelSlide.enabled = false;			
			EscapeSlide.enabled = false;
			
			foreach(Transform  Item in Wheels.transform)
			{
				iTween.ColorTo(Item.gameObject, iTween.Hash("a", 0f, "time", .25));
			}
			foreach(Transform Item in Escapes.transform)
			{
				iTween.ColorTo(Item.gameObject, iTween.Hash("a", 0f, "time", .25));
			}
			
			break;
		case "Escape":
			WheelSlide.enabled = false;
			ChasisSlide.enabled = false;
			
			foreach(Transform  Item in Chasiss.transform)
			{
				iTween.ColorTo(Item.gameObject, iTween.Hash("a", 0f, "time", .25));
			}
			foreach(Transform Item in Wheels.transform)
			{
				iTween.ColorTo(Item.gameObject, iTween.Hash("a", 0f, "time", .25));
			}
			break;
		}
	}

	//-----------SLIDE VEHICLES TO PLAYER-----------//
	public void Slide(int Direction)
	{
		// Slides are accepted only on the vehicle list. Sliding then blocks further slides and
		// part clicks until SlideAgain runs.
		if(State != Phase.SelectMoto) return;
		
		State = Phase.Sliding;
		
		// Direction is subtracted, so -1 moves to the next vehicle and +1 to the previous one.
		VehicleIndex -= Direction;
		
		// Past either end, the index and phase are restored and nothing moves.
		if(VehicleIndex < 0 || VehicleIndex >= Target.childCount)
		{
			VehicleIndex += Direction;
			
			State = Phase.SelectMoto;
			
			return;
		}
		
		if(VehicleIndex == 0)
			ArrowLeft.renderer.enabled = false;
		else
			ArrowLeft.renderer.enabled = true;
		
		if(VehicleIndex == (Target.childCount - 1))
			ArrowRight.renderer.enabled = false;
		else
			ArrowRight.renderer.enabled = true;
		
		Vehicle = Target.GetChild(VehicleIndex);
		
		// Target shifts by MoveSpace * Direction. Going from index 0 to 1 with Direction -1 and
		// MoveSpace 3 moves it 3 units back, which brings vehicle 2 to where vehicle 1 stood.
		iTween.MoveTo(Target.gameObject, iTween.Hash("z", Target.position.z + (MoveSpace * Direction), "time", .5f));
		
		// The delay equals the 0.5 s tween, so the phase reopens when the move ends.
		Invoke("SlideAgain", .5f);
	}
	
	private void SlideAgain()
	{
		// Only leaves Sliding; if another phase was set in the meantime, it is kept.
		if(State == Phase.Sliding)
			State = Phase.SelectMoto;
	}
	//---------RETURN TO START POINT AND RESET ELEMENTS-------------//
	public void ReturnToStart()
	{		
		// Moves the camera back to CurrentPos over 0.5 s.
		iTween.MoveTo(gameObject, iTween.Hash("position", CurrentPos,"time", .5f));
		
		// Only a Confirm phase turns off its slider here. The carousel items themselves are hidden
		// later by ApearMotos.
		if(State == Phase.ConfirmWheels) 
			WheelSlide.enabled = false;
		
		else if(State ==Phase.ConfirmChasis)
			ChasisSlide.enabled = false;
		
		else if(State == Phase.ConfirmEscape)
			EscapeSlide.enabled =false;	
		
		// After one second the other vehicles come back and State returns to SelectMoto.
		Invoke("ApearMotos", 1f);
	}
	
	public void HideMotos()
	{
		// Leaves only the current Vehicle active under Target.
		foreach(Transform  Item in Target)
		{
			if(Item != Vehicle)
				Item.gameObject.SetActive(false);
		}
	}
	
	private void ApearMotos()
	{
		// Every carousel item is deactivated, whichever part was open.
		foreach(Transform  Item in Wheels.transform) Item.gameObject.SetActive(false);
		foreach(Transform  Item in Chasiss.transform) Item.gameObject.SetActive(false);
		foreach(Transform  Item in Escapes.transform) Item.gameObject.SetActive(false);
		
		foreach(Transform  Item in Target)
		{
			if(Item != Vehicle) Item.gameObject.SetActive(true);
		}
		
		State = Phase.SelectMoto;
	}
	//-------CUSTOMIZE WHEHELS WITH COROTINE-----------//
	public IEnumerator CustomWheels()
	{
		// State is set before the wait, so Update's guard refuses further wheel clicks during the
		// 0.2 s.
		State = Phase.CustomWheels;
		// Static part type read by CustomPart; it is set before that slider is enabled.
		CustomPart.PartType = CustomPart.TypeOf.Wheels;
		
		// Records the wheels currently on the vehicle's model.
		CustomizeVehicle.CatchOldWheels(Vehicle.GetChild(0));
		
		yield return new WaitForSeconds(.2f);

		CustomizeRotation.enabled = true;
		
		ApearCarousel(Wheels.transform);
		
		WheelSlide.enabled = true;
	}
	//-------CUSTOMIZE CHASIS WITH COROTINE-----------//
	public IEnumerator CustomChasis()
	{
		// Same sequence as CustomWheels, applied to the chassis.
		State = Phase.CustomChasis;
		CustomPart.PartType = CustomPart.TypeOf.Chasis;
		
		CustomizeVehicle.CatchOldChasis(Vehicle.GetChild(0));
		
		yield return new WaitForSeconds(.2f);
		
		CustomizeRotation.enabled = true;
		
		ApearCarousel(Chasiss.transform);
		
		ChasisSlide.enabled = true;
	}
	//-------CUSTOMIZE ESCAPE WITH COROTINE-----------//
	public IEnumerator CustomEscape()
	{
		// Same sequence as CustomWheels, applied to the exhaust.
		State = Phase.CustomEscape;
		CustomPart.PartType = CustomPart.TypeOf.Escape;
		
		CustomizeVehicle.CatchOldEscape(Vehicle.GetChild(0));
		
		yield return new WaitForSeconds(.2f);
		
		CustomizeRotation.enabled = true;
		
		ApearCarousel(Escapes.transform);
		
		EscapeSlide.enabled = true;
	}
	//FUNCTION TO APEAR SLIDES
	private void ApearCarousel(Transform Carousel)
	{
		foreach(Transform  Item in Carousel)
		{
			Item.gameObject.SetActive(true);
			
			// Every carousel item needs a first child with a renderer, which fades together with
			// the item.
			Transform LockParent  = Item.GetChild(0);
			
			// Colours start as fully transparent white, so the tween to alpha 1 reads as a
			// fade-in.
			Item.renderer.material.color = new Color(1f,1f,1f,0f);
			LockParent.renderer.material.color = new Color(1f,1f,1f,0f);
			
			iTween.ColorTo(Item.gameObject, iTween.Hash("a",1, "Time", .25f));
			iTween.ColorTo(LockParent.gameObject, iTween.Hash("a",1, "Time", .25f));
		}
	}
}
