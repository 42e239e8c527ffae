/*
 * Runs one scrolling list of vehicle parts of one type. Child names are underscore-separated, with
 * the part id second and a label third. Start marks owned and unowned entries, rotates the order
 * so the equipped part comes first, stacks the entries and slides the list in. A drag spins the
 * vehicle or scrolls the list, and a tap equips a part or opens the buy pop-up, with state shared
 * through static fields.
 */
using UnityEngine;
using System.Collections;

public class CustomPart : MonoBehaviour 
{
	public enum TypeOf {Chasis,Wheels,Escape};
	public static TypeOf PartType;
	public static Transform PresentItem;
	public GameObject BuyPopUp;
	public Transform MyMoto;
	/// <summary>
	/// Static, so only the first list to wake records the vehicle's original part positions.
	/// </summary>
	static bool initSetup = false;
	BuyElement BuyPropieties;
	float MinY;    		
    private Vector3 CurrentFingerPos;
    private Vector3 CurrentScale;
    Vector3[] ObjectsPosition;
	Vector3 inicPos;
    bool IsSlide = false;
    bool BuyCollision = false;
    public float YLimit = 50f;
    public float DivisorLine;
    int Posisionator = 0;

    public Camera SlideCam;
    Vector3 StartPosition = Vector3.zero;
    public AudioSource PartSound;
    public Collider StaticCollider;
    public Collider MotoCollider;
    public static bool canPutTheItem = true;
	
	public static string CustomizedPart;
	
	public Texture[] backBW;
	public Texture[] backColor;
	Material back;
	
	public Transform parent;
		
	void Awake ()
	{
		MinY = parent.position.y;
		if (!initSetup)
		{
			initSetup = true;
			CustomizeVehicle.GetPartsOriginalPos(MyMoto);
		}
	}
	
	void Start ()
	 {
	 	foreach (Transform child in transform)
		{
			string[] item = child.name.Split('_');
			if (item.Length > 1)
			{
				// A stored 1 marks a part as owned, and owned entries hide their price box. The
				// equipped entry gets the colored background that matches the digit ending its
				// texture name. Other owned entries get their collider enabled. Unowned entries
				// can only be tapped through the price box.
				if (PlayerPrefs.GetInt(item[1]) == 1)
				{
					string prefName = "MyWheels";
					// The key follows the static PartType, which has to be set before this list
					// starts.
					switch (PartType)
					{
						case TypeOf.Wheels: prefName = "MyWheels"; break;
						case TypeOf.Escape: prefName = "MyEscape"; break;
						case TypeOf.Chasis: prefName = "MyChasis"; break;
					}
					
					if (item[1].Equals(PlayerPrefs.GetString(prefName)))
					{
						back = child.renderer.material;
						string texName = back.mainTexture.name;
						switch(texName[texName.Length - 1])
						{
							case '1': back.mainTexture = backColor[0]; break;
							case '2': back.mainTexture = backColor[1]; break;
							case '3': back.mainTexture = backColor[2]; break;
						}
					}
					else
					{
						child.collider.enabled = true;
					}
					
					child.FindChild("PriceBoxItems").gameObject.SetActive(false);
				}
				else
				{
					child.collider.enabled = false;
					child.FindChild("PriceBoxItems").gameObject.SetActive(true);
				}
			}
		}
		
		// ItemOrder runs before DistributeItems, which lays children out by sibling order. inicPos
		// is taken before swipeAnimation lifts the list, so it holds the resting position.
		ItemOrder();
		DistributeItems();
		inicPos = transform.localPosition;
		StartCoroutine(swipeAnimation());
	}
	
	void OnEnable ()
	{
		if (name == "cntEscape")
		{
			playEscapeSound(true);
		}
	}

	void OnDisable()
	{
		if (name == "cntEscape")
		{
			playEscapeSound(false);
		}
	}
	
	void playEscapeSound (bool play)
	{
		AudioSource humoEscape = MyMoto.FindChild("MOTO-humo").audio;
		
		if (play)
		{
			humoEscape.Play();
		}
		else
		{
			humoEscape.Stop();
		}
	}

    public IEnumerator swipeAnimation()
	{
		transform.localPosition += Vector3.up * 5;
		
		if (name == "cntChasis") yield return new WaitForSeconds(1.35f);
		else yield return new WaitForSeconds(0.25f);
		
		iTween.MoveTo(gameObject, iTween.Hash("y", inicPos.y,"easetype", iTween.EaseType.easeOutExpo, "time",0.75f,"islocal",true));
	}
	
	void DistributeItems () 
	{
		foreach (Transform child in transform)
		{
			child.localPosition = StartPosition;
		}
		
		Posisionator = 0;
		
		ObjectsPosition = new Vector3[transform.childCount];
		
		for (int i = 0; i < transform.childCount; i++)
        {
        	Transform auxChild = transform.GetChild(i);
			// Each child starts at the list origin and is moved down by its height plus
			// DivisorLine per index. With height 2 and DivisorLine 0.5, child 2 lands 5 units
			// below.
			auxChild.position = new Vector3(auxChild.position.x,
												auxChild.position.y+ (auxChild.localScale.y + DivisorLine) * Posisionator,
												auxChild.position.z);	
            Posisionator--;
        	ObjectsPosition[i] = auxChild.position;
        }
	}
	
	void ItemOrder () 
	{
		string Item = "";
		if(CameraBehaviour.State == CameraBehaviour.Phase.CustomChasis) 
		{
			Item = CustomizeVehicle.MyChasis;
		}
		else
			if(CameraBehaviour.State == CameraBehaviour.Phase.CustomEscape) 
			{
				Item = CustomizeVehicle.MyEscape;
			}
			else
				if(CameraBehaviour.State == CameraBehaviour.Phase.CustomWheels) 
				{
					Item = CustomizeVehicle.MyWheels;
				}
				else
				{	
					return;
				}
		
		int LastitemPos = 0;
		Transform[] Childrens = new Transform[transform.childCount];
		
		for (int i = 0 ; i < transform.childCount ; i ++)
		{
			Transform AuxChild = transform.GetChild(i);
			string[] AuxItem = AuxChild.name.Split('_');
			
			if(AuxItem[1] == Item)
			{
				LastitemPos = i;				
			}
		}
		
		// Children are renamed starting from the equipped one, with prefixes counting up from 4
		// and wrapping to 1 past childCount. With 6 children and the equipped one at index 2,
		// indices 2,3,4,5,0,1 get prefixes 4,5,6,1,2,3.
		int AuxNewPos = 4;
		
		for (int i = 0 ; i < Childrens.Length; i ++) 
		{
			Transform AuxChild = transform.GetChild(LastitemPos);
			string[] AuxItem = AuxChild.name.Split('_');
			
			AuxChild.name = AuxNewPos + "_" + AuxItem[1] + "_" + AuxItem[2];
			Childrens[i] = AuxChild;
			LastitemPos++;
			AuxNewPos++;
			
			if(AuxNewPos > transform.childCount)
				AuxNewPos = 1;
			
			if(LastitemPos == transform.childCount) 
				LastitemPos = 0;
			
		}
		
		// Detaching every child and re-attaching them in array order makes the equipped part the
		// first sibling, with the rest in wrapped order.
		for (int i = 0 ; i < Childrens.Length ; i ++)
		Childrens[i].parent = null;
		
		for (int i = 0 ; i < Childrens.Length ; i ++)
		Childrens[i].parent = this.transform;
		
	}
	
	void Update () 
	{
		if(!OptionsController.canInteractuate)
			return;
			
		if(Input.GetMouseButton(0))
		{
			if (Mouse.hasCollided(MotoCollider))
			{
				float rotation = Input.GetTouch(0).deltaPosition.x;
				motoRotation(MyMoto, rotation);
			}
			else if (Mouse.hasCollided(StaticCollider))
			{
				// A vertical drag scrolls at 0.05 units per pixel of touch delta, clamped between
				// MinY and YLimit.
				int velocity = 5;
				float mov = Input.GetTouch(0).deltaPosition.y * (0.01f * velocity);
				transform.position += new Vector3(0, mov, 0);
				float clamp = Mathf.Clamp(transform.position.y,MinY, YLimit);
				transform.position = new Vector3(transform.position.x,clamp,transform.position.z);
			}
		}
		else
		if (Input.GetMouseButtonUp(0) && (Mouse.GetTouch.currentColl != null) && (Mouse.GetTouch.distPosMag < 30) && canPutTheItem)
		{
			// Reached on a short tap (travel under 30) when no equip is pending. The hit may be an
			// item or its price box child, which is why the grandparent is also checked.
			Transform coll = Mouse.GetTouch.currentColl.transform;
			
			if((coll.parent == transform) || (coll.parent.parent == transform))
			{
				if (!coll.name.Equals("PriceBoxItems"))
				{
					// Blocks taps in every list until equipItem runs 0.1 s later and clears the
					// flag.
					canPutTheItem = false;
					CustomizeVehicle.SetPartsOriginalPos(MyMoto);
					itemToEquip = coll;
					Invoke("equipItem", 0.1f);
				}
				else
				{
					IM.BuyIten += OnBuyItem;
					// PresentItem is the item that owns the price box. OnBuyItem equips it only
					// for a non-empty name and unsubscribes on every call, so each tap listens for
					// one result.
					PresentItem = coll.parent;
					BuyPopUp.SetActive(true);
				}
			}
		}
		
	}
	
	Transform itemToEquip;
	
	void equipItem ()
	{
		canPutTheItem = true;
		EquipItem(itemToEquip);
	}
	
	void motoRotation (Transform moto, float rotation)
	{
		moto.Rotate(0,-rotation,0);
	}
	
	void OnBuyItem (string itemName)
	{
		if (!string.IsNullOrEmpty(itemName))
			EquipItem(PresentItem);
		IM.BuyIten -= OnBuyItem;
	}
	
	void EquipItem (Transform coll)
	{
		PresentItem = coll;
		string[] Param = coll.name.Split('_');
		CustomizedPart = Param[1];

		string texName;
		// The previous highlight goes back to black and white before the new one is colored; both
		// pick the texture by the last digit of the texture name.
		if (back != null)
		{
			texName = back.mainTexture.name;
			switch(texName[texName.Length - 1])
			{
				case '1': back.mainTexture = backBW[0]; break;
				case '2': back.mainTexture = backBW[1]; break;
				case '3': back.mainTexture = backBW[2]; break;
			}
		}
		
		back = PresentItem.renderer.material;
		texName = back.mainTexture.name;
		switch(texName[texName.Length - 1])
		{
			case '1': back.mainTexture = backColor[0]; break;
			case '2': back.mainTexture = backColor[1]; break;
			case '3': back.mainTexture = backColor[2]; break;
		}
		string previousItem = string.Empty;
        switch (PartType)
        {
            case TypeOf.Wheels:
                previousItem = "MyChasis";
				sendOmniture(previousItem, Param[1]);
                CustomizeVehicle.Wheels(MyMoto,Param[1],true);
                GA.API.Design.NewEvent("Torneo:Customizar:Ruedas:" + Param[2]);
                break;
            case TypeOf.Escape:
                previousItem = "MyWheels";
				sendOmniture(previousItem, Param[1]);
                CustomizeVehicle.Escape(MyMoto,Param[1],true);
                GA.API.Design.NewEvent("Torneo:Customizar:Mofles:" + Param[2]);

                break;
            case TypeOf.Chasis:
                previousItem = "MyWheels";
				sendOmniture(previousItem, Param[1]);
                CustomizeVehicle.Chasis(MyMoto,Param[1],true, false);
                GA.API.Design.NewEvent("Torneo:Customizar:Chasis:" + Param[2]);
                break;
        }
        
        PartSound.Play();
	}
	
	void sendOmniture (string myPart, string newPart) 
	{
	}
}
