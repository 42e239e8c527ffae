/*
 * Handles the confirm/cancel pop-up for a chosen chassis, exhaust or wheel part. While
 * CameraBehaviour is in a Confirm phase, a click is tested against Accept and then Cancel. Cancel
 * puts back the vehicle's previous part. Accept either applies an owned part or hands off to the
 * buy pop-up. Then the static MyType picks the next customization module, and the pop-up fades and
 * deactivates 0.25 s later.
 */
using UnityEngine;

public class ConfirmItem : MonoBehaviour 
{
	public enum NextType { None,Chas,Esc,Wheel };
	/// <summary>
	/// Static so that other code can queue the next module before this pop-up opens; ModuleChanger
	/// resets it to None after use.
	/// </summary>
	public static NextType MyType = NextType.None;
	
	public InterfaceButtons ButtonsBehaviour;
	public CameraBehaviour ModulesChanger;
	public RotateCameraVehicle RotationCamera;
	
	public GameObject BuyPopUp;
	public Collider Acept;
	public Collider Cancel;
	
	public Camera MyCam;
	
	void OnEnable ()
	{
		// The editor scale is kept while the pop-up restarts from zero each time it is enabled,
		// then grows back with an overshooting ease.
		Vector3 scale = gameObject.transform.localScale;
		gameObject.transform.localScale = Vector3.zero;
		
		iTween.ColorTo(gameObject, iTween.Hash("a", 1,
											  "time", 0.25f));
		
		iTween.ScaleTo(gameObject, iTween.Hash("scale", scale,"islocal",true,
											  "easetype",iTween.EaseType.easeOutBack, 
											  "time", 0.25f));
	}
	
	void Update () 
	{
		if(Input.GetMouseButtonDown(0))
		{
			if(CameraBehaviour.State == CameraBehaviour.Phase.ConfirmChasis || CameraBehaviour.State == CameraBehaviour.Phase.ConfirmEscape ||   CameraBehaviour.State == CameraBehaviour.Phase.ConfirmWheels)
			{
				// Accept is tested first, so a click that hits both colliders counts as accept.
				if(RayImpact(Acept))
					ConfirmElement(true);
				else
					if(RayImpact(Cancel))
						ConfirmElement(false);
			}
		}
	}
	
	void ConfirmElement (bool Confirm)
	{
		if(!Confirm)
		{
			if(CameraBehaviour.State == CameraBehaviour.Phase.ConfirmChasis)
			{
				CustomizeVehicle.ReturnChasis(CameraBehaviour.Vehicle.GetChild(0));
			}
			else
			if(CameraBehaviour.State == CameraBehaviour.Phase.ConfirmEscape)
			{
				CustomizeVehicle.ReturnEscape(CameraBehaviour.Vehicle.GetChild(0));
			}
			else
			if(CameraBehaviour.State == CameraBehaviour.Phase.ConfirmWheels)
			{
				CustomizeVehicle.ReturnWheels(CameraBehaviour.Vehicle.GetChild(0));
			}
			
		}
		else
		{
			// CustomPart.CustomizedPart holds the id picked in the part list. A stored 0 or an
			// absent key means the part is not owned, so the matching Buy phase and the buy pop-up
			// take over, and the early return skips ModuleChanger.
			if(PlayerPrefs.GetInt(CustomPart.CustomizedPart) == 0)
			{
				
				if(CameraBehaviour.State == CameraBehaviour.Phase.ConfirmChasis)
				{
					BuyPopUp.GetComponent<BuyElement>().ThisPart = BuyElement.BuyPart.CHS;
					CameraBehaviour.State = CameraBehaviour.Phase.BuyChasis;
				}
				else
				if(CameraBehaviour.State == CameraBehaviour.Phase.ConfirmEscape)
				{
					BuyPopUp.GetComponent<BuyElement>().ThisPart = BuyElement.BuyPart.ESC;
					CameraBehaviour.State = CameraBehaviour.Phase.BuyEscape;
				}
				else
				if(CameraBehaviour.State == CameraBehaviour.Phase.ConfirmWheels)
				{
					BuyPopUp.GetComponent<BuyElement>().ThisPart = BuyElement.BuyPart.WHL;
					CameraBehaviour.State = CameraBehaviour.Phase.BuyWheels;
				}
				
				BuyPopUp.SetActive(true);
				
				iTween.ColorTo(gameObject, iTween.Hash("a", 0,
													  "time", 0.25f));
				
				Invoke ("Unactive",0.25f);
				return;
			}
			else
			{
				// Writes 1 for the part, records its id in the matching CustomizeVehicle field and
				// applies it to the vehicle's first child.
				PlayerPrefs.SetInt(CustomPart.CustomizedPart,1);
				
				if(CameraBehaviour.State == CameraBehaviour.Phase.ConfirmChasis)
				{
					CustomizeVehicle.MyChasis = CustomPart.CustomizedPart;
					CustomizeVehicle.Chasis(CameraBehaviour.Vehicle.GetChild(0),CustomPart.CustomizedPart,false, false);
				}
				else
				if(CameraBehaviour.State == CameraBehaviour.Phase.ConfirmEscape)
				{
					CustomizeVehicle.MyEscape = CustomPart.CustomizedPart;
					CustomizeVehicle.Escape(CameraBehaviour.Vehicle.GetChild(0),CustomPart.CustomizedPart,false);
				}
				else
				if(CameraBehaviour.State == CameraBehaviour.Phase.ConfirmWheels)
				{
					CustomizeVehicle.MyWheels = CustomPart.CustomizedPart;
					CustomizeVehicle.Wheels(CameraBehaviour.Vehicle.GetChild(0),CustomPart.CustomizedPart,false);
				}
			}
		}
		
		ModuleChanger();
		iTween.ColorTo(gameObject, iTween.Hash("a", 0,
											  "time", 0.25f));
		
		Invoke ("Unactive",0.25f);
	}
	
	void ModuleChanger ()
	{
		// Each branch starts that module's coroutine, fades the other modules and clears MyType.
		// With None, the customization is reported as saved instead.
		if(MyType == NextType.Chas)
		{
			StartCoroutine(ModulesChanger.CustomChasis());
			ModulesChanger.FadeAnotherModules("Chasis");
			MyType = NextType.None;
			return;
		}
		
		if(MyType == NextType.Esc)
		{
			StartCoroutine(ModulesChanger.CustomEscape());
			ModulesChanger.FadeAnotherModules("Escape");
			MyType = NextType.None;
			return;
		}
		
		if(MyType == NextType.Wheel)
		{
			StartCoroutine(ModulesChanger.CustomWheels());
			ModulesChanger.FadeAnotherModules("Wheels");
			MyType = NextType.None;
			return;
		}
		
		ButtonsBehaviour.CustomIsSaved();
	}
	
	void Unactive ()
	{
		gameObject.SetActive(false);
	}
	
	bool RayImpact (Collider _Col) {
		
		// Casts the ray from the mouse against this one collider only, up to 30 units, and gives
		// it a punch-scale pulse on a hit.
		Ray ray = MyCam.ScreenPointToRay(Input.mousePosition);
		
		RaycastHit auxHit;
		if(_Col.Raycast(ray, out auxHit,30)) {
			iTween.PunchScale(_Col.gameObject,iTween.Hash("x",0.1f,"y",0.1f,"islocal",true));
			return true;
		} else {
			
			return false;
		}
	}
}
