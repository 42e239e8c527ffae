using UnityEngine;

public class SlideVehicle : MonoBehaviour {

	public CameraBehaviour	MyCamera;
	public CameraNavigation	MyControl;
	public Collider			btnSelect;
	public Collider			btnReturn;
	public Transform		CustomPoints;
	
	private bool 			CanSwipe = false;
	private int				HeldFrames = 0;
	private Vector2			Start,End;

	void Update () {
		if(MyControl.CameraPoint != CameraNavigation.Module.Custom)			// Updates only in Custom
			return;

		// A press on the select or return button never starts a swipe.
		if(Input.GetMouseButtonDown(0))
		{
			if(RaycastImpact(btnSelect)){									// Check if is the select
				HeldFrames=0;
				CanSwipe = false;
			}else if(RaycastImpact(btnReturn)){								// Check if is the return
				HeldFrames=0;
				CanSwipe = false;
			}else{															// Else allow the Slide
				CanSwipe = true;
				Start = (Vector2) Input.mousePosition;
			}
		}
		if(Input.GetMouseButton(0) && CanSwipe)								// To make a Slide I waits that you press mouse down
			HeldFrames++;													// and release
		// The swipe resolves after 10 held frames without waiting for release. Because the count
		// is in frames, the real time depends on frame rate. CanSwipe is cleared here, so the
		// later release is ignored.
		if(HeldFrames == 10)													// So it solves by itself
		{																	// When the Mouse is hold in 1/3 of a second
			CanSwipe = false;
			HeldFrames = 0;
			End = (Vector2) Input.mousePosition;
			Vector2 Delta = End-Start;

			// Only a mostly horizontal drag slides. A drag to the left calls Slide(-1).
			if(Mathf.Abs(Delta.x)>Mathf.Abs(Delta.y))					// Calculate if is a Slide or Static Hold
			{
				if(Start.x > End.x)
					MyCamera.Slide(-1);
				else
					MyCamera.Slide(1);
			}
		}else if(Input.GetMouseButtonUp(0) && CanSwipe && HeldFrames < 10)	// Before the limit and in Mouse release
		{																	// Execute the Calculation
			CanSwipe = false;
			HeldFrames = 0;
			End = (Vector2) Input.mousePosition;
			Vector2 Delta = End-Start;
			
			if(Mathf.Abs(Delta.x)>Mathf.Abs(Delta.y))
			{
				if(Start.x > End.x)
					MyCamera.Slide(-1);
				else
					MyCamera.Slide(1);
			}
		}
	}

	/// <summary>
	/// Fades the custom points out over 0.25s. UnfadeInterface runs 0.5s later, after the fade, to
	/// hide them and restore the interface.
	/// </summary>
	public void CancelCustom(){											// Method to activate the cancel
		foreach(Transform Custom in CustomPoints){						// Fade Out all
			Custom.collider.enabled = false;
			// Forces opaque white first so every fade starts from full alpha.
			Custom.renderer.material.color = new Color(1,1,1,1);
			iTween.ColorTo(Custom.gameObject,iTween.Hash("a",0,"time",0.25f));
		}
		UnableCarousel();												// Disable Carousels
		MyCamera.ReturnToStart();										// Return the Camera
		Invoke("UnfadeInterface",0.5f);
	}

	void UnableCarousel(){
		if(CameraBehaviour.State == CameraBehaviour.Phase.CustomWheels){
			// The container is looked up by name on each call and must exist in the scene while in
			// that phase.
			foreach(Transform WheelChild in GameObject.Find("WheelsContainer").transform)
				iTween.ColorTo(WheelChild.gameObject,iTween.Hash("a",0f,"time",0.25));
		}else if(CameraBehaviour.State == CameraBehaviour.Phase.CustomChasis){
			foreach(Transform ChasisChild in GameObject.Find("ChasisContainer").transform)
				iTween.ColorTo(ChasisChild.gameObject,iTween.Hash("a",0f,"time",0.25));
		}else if(CameraBehaviour.State == CameraBehaviour.Phase.CustomEscape){
			foreach(Transform EscapeChild in GameObject.Find("EscapesContainer").transform)
				iTween.ColorTo(EscapeChild.gameObject,iTween.Hash("a",0f,"time",0.25));
		}
	}

	void UnfadeInterface(){
		CustomPoints.gameObject.SetActive(false);
		foreach(Transform Touchable in transform){
			if(Touchable.renderer){
				// The arrows are skipped, so they keep whatever state they had.
				if(Touchable.name == "ArrowLeft" || Touchable.name == "ArrowRight")
					continue;
				Touchable.gameObject.SetActive(true);
				iTween.ColorTo(Touchable.gameObject,iTween.Hash("a",1,"time",0.25));
				if(Touchable.collider)
					Touchable.collider.enabled = true;
			}
		}

		// The phase goes back to SelectMoto only after the interface is restored.
		CameraBehaviour.State = CameraBehaviour.Phase.SelectMoto;
	}

	bool RaycastImpact(Collider Objetive){
		RaycastHit Hit;
		// Casts from this object's own Camera and only tests the given collider, within 25 units.
		Ray ThisRay = camera.ScreenPointToRay(Input.mousePosition);
		if(Objetive.Raycast(ThisRay,out Hit,25f))
			return true;
		
		return false;
	}

	void EnableAgain(){
		collider.enabled = true;
	}
}
