using UnityEngine;
using System.Collections;

public class SelectLevelScript : MonoBehaviour {

	private Vector3 CurrentFingerPos;	//Finger Down
	private Vector3 CurrentScale;		//The size of a Item element in the scene

	private Vector3 StartPosition;
	private Vector3[] ObjectsPosition;

	private bool IsSlide = false;

	/// <summary>
    /// Scale Item determines if you want that after the selected level, it will scale.
	/// DivisorLine is the space between a item and another.
	/// </summary>

	public bool ScaleItem = true;
	public float DivisorLine;

	/// <summary>
    /// Posisionator is a Incrementer of the ObjectsPosition.
	/// </summary>
	private int Posisionator;

	/// <summary>
	/// Static textures that represens Normal and Selected state
	/// </summary>
	public Texture2D Normal;
	public Texture2D Selected;

	/// <summary>
	/// This is the camera you will use to ScreenPoint the Slide
	/// </summary>
	public Camera SlideCam;

	/// <summary>
	/// It is to store the Slide Sound. 
	/// You are forced to put it in the Parent ( Weird ) But you can change it.
	/// </summary>
	public AudioSource SlideSound;

	/// <summary>
	/// Some necessities to change the name color
	/// </summary>
	public bool ChangeColorText;

	void Awake () {
		StartPosition = transform.GetChild(0).localPosition;
		CurrentScale = transform.GetChild(0).localScale;
	}

	// Use this for initialization
	void Start () {
		DistributeItems ();
		StartCoroutine (MainObject (transform.GetChild (3)));
	}

    void OnEnable()
    {
        DistributeItems();
        StartCoroutine(MainObject(transform.GetChild(3)));
    }


	void DistributeItems (){
		//This is for the case of the user enter a second time ( reset the Item Transforms to original position )
		foreach(Transform child in transform)
			child.localPosition = StartPosition;

		Posisionator = 0;
		ObjectsPosition = new Vector3[transform.childCount];
		//This centralize and set space to the Items
		for (int i = 0; i < transform.childCount; i++) {
			Transform child = transform.GetChild(i);
			child.transform.FindChild("LevelName").GetComponent<TextMesh>().text = "Circuit " + (i+1);
			child.position = new Vector3(child.position.x , child.position.y + (child.localScale.y + DivisorLine) * Posisionator, child.position.z);
			ObjectsPosition[i] = child.position;							//Store the Positions 
			Posisionator--;													//Incrementer
		}
	}
	
	// Update is called once per frame
	void Update () {
	    if (Input.GetMouseButtonDown(0))
        {
            RaycastHit Impact;
            Ray ray = SlideCam.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast (ray, out Impact, 30f)){
				if(Impact.collider == collider){
					CurrentFingerPos = Input.mousePosition;
					IsSlide = true;
				}else if(Impact.collider == dbgBtnNext){
					LoadCircuit.levelName = LevelName;
					Application.LoadLevel("LoadCircuit");
				}
			}
		}else if(Input.GetMouseButtonUp(0)){

			if(IsSlide == false)
				return;

			IsSlide = false;

			Vector3 CurrentMousePos = Input.mousePosition;
			Vector3 Delta = CurrentMousePos - CurrentFingerPos;

			//If the Magnitude of X is bigger that Y, its not considered to Move the Camera.		
			if(Mathf.Abs(Delta.x) < Mathf.Abs(Delta.y))
			{
				
				if(CurrentMousePos.y > CurrentFingerPos.y)							// Check if is a Positive or Negative Movement.
				{
					collider.enabled = false;
					SlideSound.Play ();
					
					foreach(Transform child in transform){
						iTween.MoveTo(child.gameObject,iTween.Hash("y",child.position.y + (CurrentScale.y + DivisorLine),"time",0.25f));	
						StartCoroutine(MainObject (child));
						StartCoroutine(Carousel(child,true));	
					}
					
					Invoke("EnableCollider",0.35f);
				}
				else
				{
					collider.enabled = false;
					SlideSound.Play ();

					foreach(Transform child in transform){
						iTween.MoveTo(child.gameObject,iTween.Hash("y",child.position.y - (CurrentScale.y + DivisorLine),"time",0.25f));	
						StartCoroutine(MainObject (child));
						StartCoroutine(Carousel(child,false));	
					}

					Invoke("EnableCollider",0.35f);
				}
			}

		}
	}

	/// <summary>
	/// This function give the effect of a Carousel, Use an estance of the Object and the effect.
	/// </summary>
	/// <returns>The call for the IEnumerator</returns>
	/// <param name="Son">Estance of the Object.</param>
	/// <param name="Up">If set to <c>true</c> Movement up.</param>
	IEnumerator Carousel(Transform Son, bool Up){
		yield return new WaitForSeconds(0.25f);												// Wait Untill the complete Movement

		if(Up){																				// Like a Conveyor Belt.
			if(Son.position.y >= ObjectsPosition[0].y){
				iTween.Stop(Son.gameObject);
				Son.position = ObjectsPosition[transform.childCount - 1];
			}
		}else{
			if(Son.position.y <= ObjectsPosition[transform.childCount - 1].y){
				iTween.Stop(Son.gameObject);
				Son.position = ObjectsPosition[0];
			}
		}
	}

	void EnableCollider(){
		collider.enabled = true;
	}
	public static string LevelName;

    public Collider dbgBtnNext;

	/// <summary>
	/// This Function knows if you are in the center of the Screen, and if is in, it does some effect.
	/// </summary>
	/// <returns>The call for the IEnumerator</returns>
	/// <param name="Part">An estance of the Object.</param>
	IEnumerator MainObject(Transform Part){						//The IEnumerator is needed in a IEnumerator call.
		yield return new WaitForSeconds(0.25f);
		if(Part.position.y >= ObjectsPosition[3].y - DivisorLine)
			if(Part.position.y <= ObjectsPosition[3].y + DivisorLine)
			{
				if(ScaleItem)
					iTween.ScaleTo(Part.gameObject,iTween.Hash("scale",CurrentScale*2f,"time",0.25));
				if(ChangeColorText)
					Part.transform.FindChild("LevelName").renderer.material.color = new Color32(142, 86, 33,255);
				Part.renderer.material.mainTexture = Selected;

				string[] nameParts = Part.name.Split('-');
				LevelName = nameParts[1];
				yield break;
			}
		if(ScaleItem)
			iTween.ScaleTo(Part.gameObject,iTween.Hash("scale",CurrentScale,"time",0.25));
		if(ChangeColorText)
			Part.transform.FindChild("LevelName").renderer.material.color = Color.white ;
		Part.renderer.material.mainTexture = Normal;
	}
}
