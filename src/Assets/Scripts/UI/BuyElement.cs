/*
 * Runs the purchase panel for one customization part on the customize screen. When enabled it
 * copies the player's money and the price and image of CustomPart.PresentItem, animates open and
 * sets OptionsController.canInteractuate false. Update then raycasts each click against the
 * panel's colliders. Coin packs go to Money.BuyMoreCoins, the buy button spends GameMoney and
 * applies the part through BuyAction, and the close button fades out. Both the close path and
 * BuyAction fade for 0.25 s and then deactivate through Unactivate.
 */
using UnityEngine;

public class BuyElement : MonoBehaviour {
	public static BuyElement inst;

	#region MANEJO DE ENUMERADORES

	public enum BuyPart{None,CHS,ESC,WHL};
	[HideInInspector]
	public BuyElement.BuyPart ThisPart;

	#endregion

	#region COLLIDERS

	public Camera MyCam;
	public Collider CloseButton;
	public Collider BuyItemButton;
	public Collider BuyMinButton;
	public Collider BuyMedButton;
	public Collider BuyMaxButton;

	#endregion

	public TextMesh HeaderMoney;
	[HideInInspector]
	public bool CanInteractuate;
	/// <summary>
	/// Set only by the close button; OnDisable uses it to tell a user close apart from a close
	/// after purchase.
	/// </summary>
	private bool closedButton;
	[HideInInspector]
	public bool ReturnToModule;

	private string partName;

	#region METODOS DE UNITY

	/// <summary>
	/// Stretches the panel's x scale to the screen aspect against a 3:2 landscape or 4:3 portrait
	/// base. At 1920x1080, proporcion is 0.5625 and the factor is 0.5625/0.667, about 0.84. At
	/// 768x1024 the factor is 0.75/0.75 = 1, so the scale is unchanged.
	/// </summary>
	void Awake()
	{
		inst = this;
		Vector3 scl = transform.localScale;
		if(Screen.height < Screen.width)
		{
			float baseW = 3;
			float baseH = 2;
			float proporcion = (float)Screen.height/Screen.width;
			scl.x *= proporcion/(baseH/baseW);
		}
		else
		{
			float baseW = 4;
			float baseH = 3;
			float proporcion = (float)Screen.width/Screen.height;
			scl.x *= (baseH/baseW)/proporcion;
		}
		transform.localScale=scl;
	}

	void OnEnable()
	{
		Prime31.StoreKitManager.purchaseFailedEvent += Fail;
		// Runs first so that partName is set before the analytics events below build their
		// strings.
		CatchAllValues();
		OptionsController.canInteractuate = false;
		closedButton = false;
		//ANIMACION DE APERTURA
		Vector3 orgScl = transform.localScale;
		transform.localScale = Vector3.zero;
		iTween.ColorTo(gameObject,iTween.Hash("a",1,"time",0.25f));
		iTween.Stop(transform.FindChild("BG").gameObject);
		iTween.ColorTo(transform.FindChild("BG").gameObject,iTween.Hash("a",0.5f,"time",0.25f));
		iTween.ScaleTo(gameObject,iTween.Hash("scale",orgScl,"islocal",true,"easetype",iTween.EaseType.spring,"time",0.25f));
		CanInteractuate = true;
		switch(CustomPart.PartType)
		{
			case CustomPart.TypeOf.Chasis:
				GA.API.Design.NewEvent("Torneo:Customizar:Chasis:"+partName+":AbrioCompra");
				break;
			case CustomPart.TypeOf.Escape:
				GA.API.Design.NewEvent("Torneo:Customizar:Mofles:"+partName+":AbrioCompra");
				break;
			case CustomPart.TypeOf.Wheels:
				GA.API.Design.NewEvent("Torneo:Customizar:Ruedas:"+partName+":AbrioCompra");
				break;
		}
	}

	void OnDisable()
	{
		// Pairs with the subscription in OnEnable. After a purchase closedButton is still false,
		// so canInteractuate is not restored here.
		Prime31.StoreKitManager.purchaseFailedEvent -= Fail;
		//MENSAJE DE RETORNO AL MODULO ANTERIOR.
		if(closedButton)
		{
			OptionsController.canInteractuate = true;
		}
	}

	void Fail(string error)
	{
		IM.ShowPopUp(PopUpBasic.PredefMessage.BuyFailed);
	}

	#endregion

	#region METODOS PROPIOS

	/// <summary>
	/// Fills the panel's children by name. PresentItem's name is split on '_'. Field 1 picks the
	/// texture under Resources Items/ and is also the ownership key used on purchase. Field 2
	/// becomes partName, so a name with fewer than three fields throws.
	/// </summary>
	private void CatchAllValues()
	{
		//CAMBIAR EL PAQUETE DE DINERO
		foreach(Transform child in transform)
		{
			if(child.name == "MyMoney")
			{
				child.FindChild("Money").GetComponent<TextMesh>().text = Money.GameMoney.ToString();
			}
			else if(child.name == "Price")
			{
				// The price is copied as text from the item's own price box, and
				// CongratulationsAppears later parses that same source.
				child.GetComponent<TextMesh>().text = CustomPart.PresentItem.FindChild("PriceBoxItems").FindChild("PriceTextChar").GetComponent<TextMesh>().text;
			}
			else if(child.name == "ItemIMG")
			{
				string[] split = CustomPart.PresentItem.name.Split('_');
				child.renderer.material.mainTexture = Resources.Load("Items/"+split[1],typeof(Texture2D)) as Texture2D;
				child.renderer.material.shader = CustomPart.PresentItem.renderer.material.shader;
				Texture texture = child.renderer.material.mainTexture;
				// Keeps the texture's aspect at the current width: a 256x128 texture with x scale
				// 2 gets y scale 1.
				child.localScale = new Vector3(child.localScale.x, (float)texture.height/texture.width * child.localScale.x, 1);
			}
		}
		partName = CustomPart.PresentItem.name.Split('_')[2];
	}

	void Update()
	{
		// Each button test is a raycast from the click position, and RayImpact also punch-scales
		// whichever collider it hits.
		if(Input.GetMouseButtonDown(0) && CanInteractuate)
		{
			//CHECAR SI SE TOCA UNO DE LOS COLLIDERS
			if(RayImpact(BuyMinButton))
			{
				Money.BuyMoreCoins(1);
			}
			else if(RayImpact(BuyMedButton))
			{
				Money.BuyMoreCoins(2);
			}
			else if(RayImpact(BuyMaxButton))
			{
				Money.BuyMoreCoins(3);
			}
			else if(RayImpact(CloseButton))
			{
				CanInteractuate = false;
				closedButton = true;
				iTween.ColorTo(gameObject,iTween.Hash("a",0,"time",0.25f));
				Invoke("Unactivate",0.25f);
				if(IM.BuyIten != null)
				{
					// Null tells the IM.BuyIten listener that no item was bought.
					IM.BuyIten(null);
				}
				switch(CustomPart.PartType)
				{
					case CustomPart.TypeOf.Chasis:
						GA.API.Design.NewEvent("Torneo:Customizar:Chasis:"+partName+":Cerrar");
						break;
					case CustomPart.TypeOf.Escape:
						GA.API.Design.NewEvent("Torneo:Customizar:Mofles:"+partName+":Cerrar");
						break;
					case CustomPart.TypeOf.Wheels:
						GA.API.Design.NewEvent("Torneo:Customizar:Ruedas:"+partName+":Cerrar");
						break;
				}
			}
			// Tested separately from the chain above, on every click that passes the guard.
			if(RayImpact(BuyItemButton))
			{
				CongratulationsAppears();
			}
		}
	}

	/// <summary>
	/// int.Parse throws if the price text is not a plain integer. With 500 coins and a price of 300
	/// the purchase goes through and leaves 200. With a price of 600 the NoMoney popup shows and
	/// IM.BuyIten gets null.
	/// </summary>
	private void CongratulationsAppears()
	{
		//ALGORITMO PARA COMPRA
		int PriceItem = int.Parse(CustomPart.PresentItem.FindChild("PriceBoxItems").FindChild("PriceTextChar").GetComponent<TextMesh>().text);
		CanInteractuate = false;
		if(Money.GameMoney >= PriceItem)
		{
			Money.GameMoney -= PriceItem;
			Money.SaveMoney();
			Money.HeaderMoney(HeaderMoney);
			IM.ShowPopUp(PopUpBasic.PredefMessage.Congratulations);
			string[] NameArray = CustomPart.PresentItem.name.Split('_');
			// Saves field 1 of the item's name as owned, enables the item's collider and hides its
			// price box.
			PlayerPrefs.SetInt(NameArray[1] , 1);
			CustomPart.PresentItem.collider.enabled = true;
			CustomPart.PresentItem.FindChild("PriceBoxItems").gameObject.SetActive(false);
			// BuyAction also schedules the panel's fade-out and deactivation.
			BuyAction();
			if(IM.BuyIten != null)
			{
				IM.BuyIten(NameArray[1]);
			}
			switch(CustomPart.PartType)
			{
				case CustomPart.TypeOf.Chasis:
					GA.API.Design.NewEvent("Torneo:Customizar:Chasis:"+partName+":Compro");
					break;
				case CustomPart.TypeOf.Escape:
					GA.API.Design.NewEvent("Torneo:Customizar:Mofles:"+partName+":Compro");
					break;
				case CustomPart.TypeOf.Wheels:
					GA.API.Design.NewEvent("Torneo:Customizar:Ruedas:"+partName+":Compro");
					break;
			}
		}
		else
		{
			IM.ShowPopUp(PopUpBasic.PredefMessage.NoMoney);
			if(IM.BuyIten != null)
			{
				IM.BuyIten(null);
			}
		}
	}

	/// <summary>
	/// Saves CustomizedPart as owned, then branches on CameraBehaviour.State. In the chassis,
	/// wheels or escape phase it applies the part to the vehicle's first child through
	/// CustomizeVehicle. In any other phase it only fades the item to full alpha. Every path fades
	/// the price box, disables its collider, blocks clicks and deactivates the panel after 0.25 s.
	/// </summary>
	public void BuyAction()
	{
		PlayerPrefs.SetInt(CustomPart.CustomizedPart,1);
		//EJECUTAR EL ALGORITMO DEPENDIENDO DE EL TIPO DE PIEZA COMPRADA
		if(CameraBehaviour.State == CameraBehaviour.Phase.BuyChasis)
		{
			CustomizeVehicle.Chasis(CameraBehaviour.Vehicle.GetChild(0),CustomPart.CustomizedPart,true,false);
			CustomizeVehicle.CatchOldChasis(CameraBehaviour.Vehicle.GetChild(0));
			GameObject box = CustomPart.PresentItem.FindChild("PriceBoxItems").gameObject;
			box.collider.enabled = false;
			iTween.ColorTo(box, iTween.Hash("a",0,"time",0.25f));
			box.collider.enabled = false;
			CanInteractuate = false;
			iTween.ColorTo(gameObject,iTween.Hash("a",0,"time",0.25f));
			Invoke("Unactivate",0.25f);
			return;
		}
		else if(CameraBehaviour.State == CameraBehaviour.Phase.BuyWheels)
		{
			CustomizeVehicle.Wheels(CameraBehaviour.Vehicle.GetChild(0),CustomPart.CustomizedPart,true);
			CustomizeVehicle.CatchOldWheels(CameraBehaviour.Vehicle.GetChild(0));
			GameObject box = CustomPart.PresentItem.FindChild("PriceBoxItems").gameObject;
			box.collider.enabled = false;
			iTween.ColorTo(box, iTween.Hash("a",0,"time",0.25f));
			box.collider.enabled = false;
			CanInteractuate = false;
			iTween.ColorTo(gameObject,iTween.Hash("a",0,"time",0.25f));
			Invoke("Unactivate",0.25f);
			return;
		}
		else if(CameraBehaviour.State == CameraBehaviour.Phase.BuyEscape)
		{
			CustomizeVehicle.Escape(CameraBehaviour.Vehicle.GetChild(0),CustomPart.CustomizedPart,true);
			CustomizeVehicle.CatchOldEscape(CameraBehaviour.Vehicle.GetChild(0));
			GameObject box = CustomPart.PresentItem.FindChild("PriceBoxItems").gameObject;
			box.collider.enabled = false;
			iTween.ColorTo(box, iTween.Hash("a",0,"time",0.25f));
			box.collider.enabled = false;
			CanInteractuate = false;
			iTween.ColorTo(gameObject,iTween.Hash("a",0,"time",0.25f));
			Invoke("Unactivate",0.25f);
			return;
		}
		// Reached only when no buy phase matched.
		GameObject box1 = CustomPart.PresentItem.FindChild("PriceBoxItems").gameObject;
		box1.collider.enabled = false;
		iTween.ColorTo(box1, iTween.Hash("a",0,"time",0.25f));
		box1.collider.enabled = false; 
		iTween.ColorTo(CustomPart.PresentItem.gameObject,iTween.Hash("a",1,"time",0.25f));
		CanInteractuate = false;
		iTween.ColorTo(gameObject,iTween.Hash("a",0,"time",0.25f));
		Invoke("Unactivate",0.25f);
	}

	/// <summary>
	/// Exits the buy.
	/// </summary>
	private void Unactivate()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// The hit test reaches 30 units along the ray from MyCam through the mouse position.
	/// </summary>
	private bool RayImpact(Collider _Col)
	{
		Ray myRay = MyCam.ScreenPointToRay(Input.mousePosition);
		RaycastHit myHit;
		if(_Col.Raycast(myRay,out myHit, 30))
		{
			iTween.PunchScale(_Col.gameObject,iTween.Hash("x",0.1f,"y",0.1f,"islocal",true));
			return true;
		}
		else
		{
			return false;
		}
	}

	#endregion
}
