using UnityEngine;

/// <summary>
/// Character carousel. Each child of this transform is one character, and RendererCharacters is
/// indexed by the same child index, so the two orders must match.
/// </summary>
public class SelectCharracter : MonoBehaviour {

	public	CameraNavigation 	CameraNav;											// Reference to the external Camera Script.
	public	Renderer			CharIcon;											// The 3D Representation of the Charracter.
	public	Texture2D[]			RendererCharacters = new Texture2D[16];				// Texture Container.
	public	Camera				RayCamera;											
	public	GameObject			ArrowLeft;											// Arrow that indicates to the Left
	public	GameObject			ArrowRight;											// Arrow that indicates to the Right
	public	GameObject			BuyButton;											// The BuyButton
	public	GameObject			BuyPopUp;											// PopUp to buy new charracters
	
	public	Transform			ModulePosition;										// The Customize Position in Custom Camera
	
	public	TextMesh			CharracterName;										// The name and the price of the charracter.
	public	TextMesh			CharracterPrice;
	
	public	float				DivisorSpace;										// The divisor space between the charracters

	private int					SlideLimit = 0;										// Slide limits both to left and right.
	private	Vector3				CurrentMousePos;									// The Input Position.
	private	bool				CharracterSlide = true;								// Prevents multi-charracters.
	public	static GameObject	MyCharracter;										// I'm trying not to use singleton methods here.
	public	GameObject			LockSpell;

	void OnEnable () {										// When the Object become active.
		foreach(Transform MyObject in transform)
			MyObject.gameObject.SetActive(true);		
	}

	void OnDisable () {										// If the object become inactive
		foreach(Transform MyObject in transform)
			MyObject.gameObject.SetActive(false);
	}

	void Start () {											// Used the charracters on their Normal Spaces.
		for(int a=0; a<transform.childCount; a++)
			transform.GetChild(a).localPosition += transform.forward*DivisorSpace*a;

		CharIcon.material.mainTexture = RendererCharacters[SlideLimit];
		MyCharracter = transform.GetChild(SlideLimit).gameObject;
		// Child names must contain an underscore. The text after the first '_' is both the shown
		// name and the PlayerPrefs key, and a name without '_' throws here.
		string[] ObjectName = MyCharracter.name.Split('_');
		CharracterName.text = ObjectName[1];
        // GetInt returns 0 for a key never saved, so a character never bought reads as locked.
        if (PlayerPrefs.GetInt(CharracterName.text) == 0)
        {
            foreach (Transform Child in MyCharracter.transform)
            {
                // The price comes from a child named "Price-<amount>". With no such child, the
                // previous character's price text stays.
                string[] Obj = Child.name.Split('-');
                if (Obj[0] == "Price")
                    CharracterPrice.text = Obj[1];
            }

            LockSpell.SetActive(true);
            BuyButton.SetActive(true);
        }
        else
        {
            BuyButton.SetActive(false);
            LockSpell.SetActive(false);
        }
		

		iTween.MoveTo(ArrowLeft,iTween.Hash("x",ArrowLeft.transform.position.x-0.125f,"looptype",iTween.LoopType.pingPong,"time",0.45f,"easetype",iTween.EaseType.linear));
		iTween.MoveTo(ArrowRight,iTween.Hash("x",ArrowRight.transform.position.x+0.125f,"looptype",iTween.LoopType.pingPong,"time",0.45f,"easetype",iTween.EaseType.linear));

		if(SlideLimit == 0)
			ArrowLeft.renderer.enabled = false; else ArrowLeft.renderer.enabled = true;

		if(SlideLimit == transform.childCount-1)
				ArrowRight.renderer.enabled = false; else ArrowRight.renderer.enabled = true;
	}

	void Update () {
		if(CameraNav.CameraPoint == CameraNavigation.Module.Char && Camera.main.transform.position == ModulePosition.position && !BuyPopUp.activeInHierarchy){
			if(Input.GetMouseButtonDown(0) && CharracterSlide){
				Ray ScreenRay = RayCamera.ScreenPointToRay(Input.mousePosition);
				RaycastHit Hit;
				// A press that hits a collider other than btnBuy leaves CurrentMousePos as it was,
				// so the release delta is measured from the last press that hit nothing.
				if(Physics.Raycast(ScreenRay,out Hit,50f)){
					if(Hit.transform.name == "btnBuy"){
						BuyPopUp.SetActive(true);
						return;
					}
				}else
					CurrentMousePos = Input.mousePosition;
			}

			if(Input.GetMouseButtonUp(0) && CharracterSlide){
				Vector3 EndMousePos = Input.mousePosition;
				Vector3 Delta = EndMousePos - CurrentMousePos;

				if(Mathf.Abs(Delta.x) > Mathf.Abs(Delta.y)){			// Good Detect if is a Vertical or Horizontal Move. 
					// Dragging right passes a negative space, which steps back to the previous
					// character.
					if(EndMousePos.x > CurrentMousePos.x)
						MoveMePlease(-DivisorSpace);
					else
						MoveMePlease(DivisorSpace);
				}
			}
		}
	}
	public void MoveMePlease(float _Space){
		int PreviousLimit = SlideLimit;
		// Any space that is not positive, zero included, steps backwards.
		if(_Space > 0) SlideLimit++; else SlideLimit--;								// Do You want to go left or right?
		if(SlideLimit < 0 || SlideLimit >= transform.childCount){					// If its hitting a limit Cancel the Function.
			SlideLimit = PreviousLimit;
			return;
		}
			if(SlideLimit == 0)														// Enables and Disables the Arrows.
				ArrowLeft.renderer.enabled = false; else ArrowLeft.renderer.enabled = true;

			if(SlideLimit == transform.childCount-1)
				ArrowRight.renderer.enabled = false; else ArrowRight.renderer.enabled = true;
		
		// Blocks swipes until EnableAgain runs 0.55s later, just after the 0.5s slide tween ends.
		CharracterSlide = false;
		
		foreach(Transform Chasis in transform)				// Slide them individually but Together
			iTween.MoveTo(Chasis.gameObject,iTween.Hash("z",Chasis.localPosition.z-_Space,"time",0.5f,"islocal",true));

		CharIcon.material.mainTexture = RendererCharacters[SlideLimit];
		MyCharracter = transform.GetChild(SlideLimit).gameObject;
		string[] ObjectName = MyCharracter.name.Split('_');
		CharracterName.text = ObjectName[1];

        if (PlayerPrefs.GetInt(CharracterName.text) == 0)
        {
            foreach (Transform Child in MyCharracter.transform)
            {
                string[] Obj = Child.name.Split('-');
                if (Obj[0] == "Price")
                    CharracterPrice.text = Obj[1];
            }

            LockSpell.SetActive(true);
            BuyButton.SetActive(true);
        }
        else
        {
            BuyButton.SetActive(false);
            LockSpell.SetActive(false);
        }

		Invoke("EnableAgain",0.55f);
	}

	/// <summary>
	/// Only a stored 1 counts as unlocked. MyCharracter must already be set by Start or
	/// MoveMePlease, and its name must contain '_'.
	/// </summary>
	public static bool IsUnlocked() {
        string[] ObjectName = MyCharracter.name.Split('_');
        if (PlayerPrefs.GetInt(ObjectName[1]) == 1)
            return true;
		return false;
	}

	void EnableAgain(){
		CharracterSlide = true;
	}
}
