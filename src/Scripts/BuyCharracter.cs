/*
 * Runs a panel for buying the selected character. Each time it is enabled, it writes the player's
 * coins and the character's price into its text, loads the character image and springs open. While
 * interaction is allowed, a left click is ray-tested against its colliders in a fixed order to buy
 * coin packs, close the panel or buy the character. The panel blocks options interaction while
 * open and gives it back on disable only after the close button. It also shows a popup when a
 * store purchase fails while the panel is enabled.
 */
using UnityEngine;

public class BuyCharracter : MonoBehaviour
{
	/// <summary>
	/// Holds the last instance whose Awake ran.
	/// </summary>
	public static BuyCharracter inst;
	public CharracterSelection CharSelect;
	public Camera MyCam;
	public Collider CloseButton;
	public Collider BuyItemButton;
	public Collider BuyMinButton;
	public Collider BuyMedButton;
	public Collider BuyMaxButton;
	public TextMesh HeaderMoney;

    [HideInInspector] public bool CanInteractuate = false;
	private bool closedButton = false;
	[HideInInspector] public bool ReturnToModule = false;
	
	public AudioSource TriviaGameSound;

	void Awake ()
	{
        inst = this;

        //Scale
        Vector3 scale = transform.localScale;

        //If true, we have a 4:3 format
        if (Screen.height < Screen.width)
        {
            // In landscape, x is scaled by (height/width) / (2/3). For example, 1920x1080 gives
            // 0.5625 / 0.6667 = 0.84375.
            float desiredRatio = 0.6666667f;
            float currentRatio = (float)Screen.height / (float)Screen.width;
            scale.x *= currentRatio / desiredRatio;
        }
        else
        {
            // In portrait, x is scaled by 0.75 / (width/height). For example, 768x1024 stays
            // unchanged and 1080x1920 gives 0.75 / 0.5625 ≈ 1.33.
            float desiredRatio = 0.75f;
            float currentRatio = (float)Screen.width / (float)Screen.height;

            scale.x *= desiredRatio / currentRatio;
        }

        transform.localScale = scale;

    }

	void OnEnable()
	{
		Prime31.StoreKitManager.purchaseFailedEvent += Fail;
		OptionsController.canInteractuate = false;
		// Resetting this means a purchase exit, which leaves it false, keeps options interaction
		// off in OnDisable.
		closedButton = false;

		CatchAllValues();

        // Captures the scale Awake set, so the spring tween grows the panel from zero back to it
        // over 0.25 s.
        Vector3 scale = transform.localScale;

		transform.localScale = Vector3.zero;
		iTween.ColorTo(this.gameObject, iTween.Hash("a", 1, "time", 0.25f));
		// Clears any tween still running on the BG child before fading it to half alpha.
		iTween.Stop(this.transform.FindChild("BG").gameObject);
		iTween.ColorTo(this.transform.FindChild("BG").gameObject, iTween.Hash("a", 0.5f, "time", 0.25f));
		iTween.ScaleTo(this.gameObject, iTween.Hash("scale", scale, "islocal", true, "easetype", iTween.EaseType.spring, "time", 0.25f));
		CanInteractuate = true;
		GA.API.Design.NewEvent("Torneo:Personajes:" + PlayerPrefs.GetString("SelectedChar", "Jake") + ":AbrioCompra");
	}

	void OnDisable()
	{
		Prime31.StoreKitManager.purchaseFailedEvent -= Fail;
		if(closedButton)
			OptionsController.canInteractuate = true;
	}

	void Fail(string error)
	{
		IM.ShowPopUp(PopUpBasic.PredefMessage.BuyFailed);
	}

	/// <summary>
	/// Fills the children that match by name and skips the rest. The previous image texture is
	/// unloaded before the new one loads. The image's y scale follows the texture's proportions:
	/// for example, 512x256 with x scale 2 gives y scale 1.
	/// </summary>
	void CatchAllValues()
	{
		foreach(Transform child in transform)
		{
			if(child.name == "MyMoney")
			{
				child.FindChild("Money").GetComponent<TextMesh>().text = Money.GameMoney.ToString();
			}
			else if(child.name == "Price")
			{
				child.GetComponent<TextMesh>().text = CharSelect.lastChar.price;
			}
			else if(child.name == "CharIMG")
			{
                if (child.renderer.material.mainTexture != null)
                    Resources.UnloadAsset(child.renderer.material.mainTexture);
                
                Texture content = Resources.Load("Textures/CharactersInterface/" + CharSelect.lastChar.name + "_3",typeof(Texture)) as Texture;
                child.renderer.material.mainTexture = content;

                
				child.localScale = new Vector3(child.localScale.x, ((float) content.height/(float)content.width)*child.localScale.x, 1);
			}
		}
	}

	void Update () 
	{
		// Only the first collider hit in this order handles the click.
		if(Input.GetMouseButtonDown(0) && CanInteractuate)
		{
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
				// Turns off interaction before the fade so the panel can't be clicked while it
				// fades out.
				closedButton = true;
				CanInteractuate = false;
				ExitBuy();
				GA.API.Design.NewEvent("Torneo:Personajes:" + PlayerPrefs.GetString("SelectedChar", "Jake") + ":Cerrar");
			}
			else if(RayImpact(BuyItemButton))
			{
				CongratulationsAppears();
			}
		}
	}

	void CongratulationsAppears()
	{
		CanInteractuate = false;
		// The price is read back from the Price text that CatchAllValues filled, so int.Parse
		// throws if that text is not an integer.
		int charPrice = int.Parse(this.transform.FindChild("Price").GetComponent<TextMesh>().text);
		if(Money.GameMoney >= charPrice)
		{
			Money.GameMoney -= charPrice;
			Money.SaveMoney();
			Money.HeaderMoney(HeaderMoney);
			IM.ShowPopUp(PopUpBasic.PredefMessage.Congratulations);
			CharSelect.UnlockCharacterSeed();
			// The fade-out starts 0.25 s after the congratulations popup.
			this.Invoke("ExitBuy", 0.25f);
			GA.API.Design.NewEvent("Torneo:Personajes:" + PlayerPrefs.GetString("SelectedChar", "Jake") + ":Compro");
		}
		else
		{
            IM.ShowPopUp(PopUpBasic.PredefMessage.NoMoney);
		}
	}

	/// <summary>
	/// Fades alpha to 0 over 0.25 s and deactivates the object when that time ends, which triggers
	/// OnDisable.
	/// </summary>
	public void ExitBuy()
	{
        
		iTween.ColorTo(this.gameObject, iTween.Hash("a", 0, "time", 0.25f));
		Invoke("Unactivate", 0.25f);
	}

	void Unactivate()
	{
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Tests the click ray against this collider only, out to the camera's far clip distance, so
	/// other objects in front don't block it. A hit punch-scales the button.
	/// </summary>
	bool RayImpact(Collider _Col)
	{
		Ray ray = MyCam.ScreenPointToRay(Input.mousePosition);
		
		RaycastHit hit;
		if (_Col.Raycast(ray, out hit, MyCam.farClipPlane))
		{
			iTween.PunchScale(_Col.gameObject, iTween.Hash("x",0.1f, "y", 0.1f, "islocal",true));
			return true;
		}
		return false;
	}


}
