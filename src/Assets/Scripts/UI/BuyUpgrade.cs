/*
 * Runs the stat upgrade panel for speed, acceleration or turbo, chosen by the static Upgrade value
 * before the panel is shown. SetUp loads the three levels from PlayerPrefs, fills that many slot
 * renderers per stat, scales each price by its level and hides the panel. When shown, the panel
 * copies the chosen stat's price and handles clicks in Update. A buy spends GameMoney, raises and
 * saves the level, fills the next slot, adds 100 to that price and fades out.
 */
using UnityEngine;

public class BuyUpgrade : MonoBehaviour {
	public static BuyUpgrade inst;

	#region MANEJO DE ENUMERADORES

	public enum TypeUpgrade{Speed,Acc,Turbo};
	/// <summary>
	/// Read by OnEnable, CatchAllValues and the buy and close paths, so it must be set before the
	/// panel is activated.
	/// </summary>
	public static BuyUpgrade.TypeUpgrade Upgrade;

	#endregion

	public Camera MyCam;

	#region COLLIDERS

	public Texture2D LevelFillAcc;
	public Texture2D LevelFillSpeed;
	public Texture2D LevelFillTurbo;
	public Texture2D LevelEmpty;
	public Collider CloseButton;
	public Collider BuyItemButton;
	public Collider BuyMinButton;
	public Collider BuyMedButton;
	public Collider BuyMaxButton;

	#endregion

	public TextMesh HeaderMoney;

	public Transform UpgradeSpeed;
	public Transform UpgradeAcc;
	public Transform UpgradeTurbo;
	
	private TextMesh PresentPrice;
	[HideInInspector]
	public bool CanInteractuate;
	private bool closedButton;

	/// <summary>
	/// Levels start at 1, and level n means slots 0 to n-1 are filled.
	/// </summary>
	public static int LevelTurbo;
	public static int LevelAcc;
	public static int LevelSpeed;
	public static readonly float speedAdd = 0.02333f;
	public static readonly float accAdd = 0.25f;
	public static readonly float turboAdd = 0.25f;

	public Texture accIcon;
	public Texture velIcon;
	public Texture turboIcon;
	public Renderer icon;

	/// <summary>
	/// Each array is created with 15 slots, and the slot at index level-1 is filled when that level
	/// is reached.
	/// </summary>
	public Transform[] uSpeed = new Transform[15];
	public Transform[] uAcc = new Transform[15];
	public Transform[] uTurbo = new Transform[15];

	#region METODOS DE UNITY
	
	/// <summary>
	/// Uses the same aspect fit as the item panel: the factor is (h/w)/(2/3) in landscape and
	/// (3/4)/(w/h) in portrait, so 1920x1080 gives about 0.84.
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

	/// <summary>
	/// Must run once before first use. It deactivates the object so that OnEnable runs when the
	/// panel is shown, and ReajustatePrices multiplies the scene price texts, so a second call
	/// would multiply them again. Speed is clamped to 1..15, while turbo and acceleration are used
	/// as stored.
	/// </summary>
	public void SetUp()
	{
		LevelTurbo = PlayerPrefs.GetInt("Turbo",1);
		LevelAcc = PlayerPrefs.GetInt("Acceleration",1);
		LevelSpeed = Mathf.Clamp(PlayerPrefs.GetInt("Speed",1),1,15);

		for(int i=0; i<LevelSpeed; i++)
		{
			uSpeed[i].renderer.material.mainTexture = LevelFillSpeed;
		}
		for(int i=0; i<LevelAcc; i++)
		{
			uAcc[i].renderer.material.mainTexture = LevelFillAcc;
		}
		for(int i=0; i<LevelTurbo; i++)
		{
			uTurbo[i].renderer.material.mainTexture = LevelFillTurbo;
		}
		ReajustatePrices();
		gameObject.SetActive(false);		
	}

	void OnEnable()
	{
		Prime31.StoreKitManager.purchaseFailedEvent += Fail;
		CatchAllValues();
		OptionsController.canInteractuate = false;
		closedButton = false;
		//ANIMACION DE APERTURA
		Vector3 orgScl = transform.localScale;
		transform.localScale = Vector3.zero;
		// The fade and scale start after a 0.5 s delay, but CanInteractuate turns true at once.
		iTween.ColorTo(gameObject,iTween.Hash("a",1,"time",0.25f,"delay",0.5f));
		iTween.Stop(transform.FindChild("BG").gameObject);
		iTween.ColorTo(transform.FindChild("BG").gameObject,iTween.Hash("a",0.5f,"time",0.25f,"delay",0.5f));
		iTween.ScaleTo(gameObject,iTween.Hash("scale",orgScl,"islocal",true,"easetype",iTween.EaseType.spring,"time",0.25f,"delay",0.5f));
		CanInteractuate = true;
		switch(Upgrade)
		{
		case BuyUpgrade.TypeUpgrade.Acc:
			icon.material.mainTexture = accIcon;
			break;
		case BuyUpgrade.TypeUpgrade.Speed:
			icon.material.mainTexture = velIcon;
			break;
		case BuyUpgrade.TypeUpgrade.Turbo:
			icon.material.mainTexture = turboIcon;
			break;
		}
	}
	
	void OnDisable()
	{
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
				// PresentPrice holds the chosen stat's price TextMesh, and the panel's own Price
				// text gets a copy that CongratulationsAppears later parses.
				if(Upgrade == BuyUpgrade.TypeUpgrade.Acc)
				{
					PresentPrice = UpgradeAcc.FindChild("Price").GetComponent<TextMesh>();
				}
				else if(Upgrade == BuyUpgrade.TypeUpgrade.Speed)
				{
					PresentPrice = UpgradeSpeed.FindChild("Price").GetComponent<TextMesh>();
				}
				else if(Upgrade == BuyUpgrade.TypeUpgrade.Turbo)
				{
					PresentPrice = UpgradeTurbo.FindChild("Price").GetComponent<TextMesh>();
				}
				child.GetComponent<TextMesh>().text = PresentPrice.text;
			}
		}
	}

	void Update()
	{
		// Here the buy button is part of the else-if chain, so a click triggers at most one
		// button.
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
				ExitBuy();
				switch(Upgrade)
				{
					case BuyUpgrade.TypeUpgrade.Acc:
						// The event value is the level that would be bought next.
						GA.API.Design.NewEvent("Torneo:Stats:Aceleracion:Cerrar",LevelAcc+1);
						break;
					case BuyUpgrade.TypeUpgrade.Speed:
						GA.API.Design.NewEvent("Torneo:Stats:Velocidad:Cerrar",LevelSpeed+1);
						break;
					case BuyUpgrade.TypeUpgrade.Turbo:
						GA.API.Design.NewEvent("Torneo:Stats:Turbo:Cerrar",LevelTurbo+1);
						break;
				}
			}
			else if(RayImpact(BuyItemButton))
			{
				CongratulationsAppears();
			}
		}
	}

	private void CongratulationsAppears()
	{
		//ALGORITMO PARA COMPRA
		int PriceItem = int.Parse(transform.FindChild("Price").GetComponent<TextMesh>().text);
		CanInteractuate = false;
		if(Money.GameMoney >= PriceItem)
		{
			Money.GameMoney -= PriceItem;
			Money.SaveMoney();
			Money.HeaderMoney(HeaderMoney);
			IM.ShowPopUp(PopUpBasic.PredefMessage.Congratulations);
			if(Upgrade == BuyUpgrade.TypeUpgrade.Acc)
			{
				++LevelAcc;
				PlayerPrefs.SetInt("Acceleration",LevelAcc);
				// Fills the slot for the new level: going from level 3 to 4 fills uAcc[3].
				uAcc[LevelAcc-1].renderer.material.mainTexture = LevelFillAcc;
				TextMesh price = UpgradeAcc.FindChild("Price").GetComponent<TextMesh>();
				// Each purchase adds 100 to the price text, so 300 becomes 400.
				price.text = (int.Parse(price.text)+100).ToString();
				GA.API.Design.NewEvent("Torneo:Stats:Aceleracion:Compro",LevelAcc);
			}
			else if(Upgrade == BuyUpgrade.TypeUpgrade.Speed)
			{
				++LevelSpeed;
				PlayerPrefs.SetInt("Speed",LevelSpeed);
				uSpeed[LevelSpeed-1].renderer.material.mainTexture = LevelFillSpeed;
				TextMesh price = UpgradeSpeed.FindChild("Price").GetComponent<TextMesh>();
				price.text = (int.Parse(price.text)+100).ToString();
				GA.API.Design.NewEvent("Torneo:Stats:Velocidad:Compro",LevelSpeed);
			}
			else if(Upgrade == BuyUpgrade.TypeUpgrade.Turbo)
			{
				++LevelTurbo;
				PlayerPrefs.SetInt("Turbo",LevelTurbo);
				uTurbo[LevelTurbo-1].renderer.material.mainTexture = LevelFillTurbo;
				TextMesh price = UpgradeTurbo.FindChild("Price").GetComponent<TextMesh>();
				price.text = (int.Parse(price.text)+100).ToString();
				GA.API.Design.NewEvent("Torneo:Stats:Turbo:Compro",LevelTurbo);
			}
			// closedButton is still false on this path, so OnDisable leaves canInteractuate false.
			Invoke("ExitBuy",0.25f);
		}
		else
		{
			IM.ShowPopUp(PopUpBasic.PredefMessage.NoMoney);
		}
	}

	/// <summary>
	/// Multiplies each scene price by its level, so a base text of 100 at level 3 becomes 300. It
	/// expects the unscaled scene values, which is why it runs from SetUp.
	/// </summary>
	private void ReajustatePrices()
	{
		TextMesh acc = UpgradeAcc.FindChild("Price").GetComponent<TextMesh>();
		TextMesh vel = UpgradeSpeed.FindChild("Price").GetComponent<TextMesh>();
		TextMesh tur = UpgradeTurbo.FindChild("Price").GetComponent<TextMesh>();
		acc.text = (int.Parse(acc.text)*LevelAcc).ToString();
		vel.text = (int.Parse(vel.text)*LevelSpeed).ToString();
		tur.text = (int.Parse(tur.text)*LevelTurbo).ToString();
	}
	
	/// <summary>
	/// The fade lasts 0.25 s, and Unactivate is invoked just as it ends.
	/// </summary>
	public void ExitBuy()
	{
		//ANIMACION DE SALIDA
		iTween.ColorTo(gameObject,iTween.Hash("a",0,"time",0.25f));
		Invoke("Unactivate",0.25f);
	}

	private void Unactivate()
	{
		gameObject.SetActive(false);
	}

	private bool RayImpact(Collider _Col)
	{
		Ray myRay = MyCam.ScreenPointToRay(Input.mousePosition);
		RaycastHit myHit;
		// The hit test reaches as far as the camera's far clip plane, not a fixed distance.
		if(_Col.Raycast(myRay,out myHit,MyCam.farClipPlane))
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
