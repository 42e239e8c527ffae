using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives the menu scene's module transitions. Each module fades its pieces in or out with iTween,
/// and is switched on before a fade-in or switched off only after a fade-out.
/// </summary>
public class InterfaceController : MonoBehaviour 
{
	//public variables
	//Camera and Camera animations
	public CameraNavigation CameraControl;
	public RotateCameraVehicle CameraRotationControl;
	//Static interface
	public GameObject ReturnButton;
	public GameObject Header;
	//Game interface menu modules
	public GameObject CustomizeModule;
	public GameObject CharracterModule;
	public GameObject CircuitModule;
	public GameObject StoreModule;
	public GameObject MultiplayerModule;
	//Message pop-up of the scene
	public PopUpBasic PopUp;
	//private variables
	//main interface
	private Transform CustomPoints;
	//Static interface
	private float ReturnButtonX;
	private float HeaderY;

	/// <summary>
	/// Positions are read before Start pushes the widgets off screen. StaticInterface(true) tweens
	/// back to these values, so this must run first.
	/// </summary>
	void Awake()
	{
		//Save the vector 3 values of the static interface for this play
		ReturnButtonX = ReturnButton.transform.localPosition.x;
		HeaderY = Header.transform.localPosition.y;
		PopUp.SetUp();
	}

	void OnDestroy()
	{
		IM.ShowPopUp = null;
	}

	void Start()
	{
		// The offset is the widget's own scale. For example, a button at x=5 with local scale x=2
		// moves to x=3, one width to the left; StaticInterface(false) uses the same offset from
		// the saved position.
		ReturnButton.transform.localPosition += Vector3.left * ReturnButton.transform.localScale.x;
		Header.transform.localPosition += Vector3.up * Header.transform.localScale.y;
		// Coming back from a tournament skips the main menu: the circuit module, the static
		// widgets and the header text are brought up directly.
		if(CameraNavigation.StartFromTournament)
		{
			CameraControl.CameraPoint = CameraNavigation.Module.Circ;
			StartCoroutine(CircuitInterface(true));
			StaticInterface(true);
			StartCoroutine(SesionHeader());
		}
	}

	/// <summary>
	/// True slides the widgets to their Awake positions after 3 s, the same wait the module
	/// coroutines use before appearing. False slides them out by one scale width or height with no
	/// delay.
	/// </summary>
	public void StaticInterface(bool Apear)
	{
		if(Apear)
		{
			iTween.MoveTo(ReturnButton, iTween.Hash("x", ReturnButtonX, "islocal", true, "delay", 3.0f));
			iTween.MoveTo(Header, iTween.Hash("y", HeaderY, "islocal", true, "delay", 3.0f));
			HeaderTextStart();
		}
		else
		{
			iTween.MoveTo(ReturnButton, iTween.Hash("x", ReturnButtonX - ReturnButton.transform.localScale.x, "islocal", true));
			iTween.MoveTo(Header, iTween.Hash("y", HeaderY + Header.transform.localScale.y, "islocal", true));
		}
	}

	public void CustomizeInterface(bool Arrives)
	{
		Transform CurrentInterface = CustomizeModule.transform.FindChild("CurrentCustomInterface");
		//if the customize interface come into the scene, do this shit
		if(Arrives)
		{
			CustomizeModule.SetActive(true);
			CameraControl.Vehicles.SetActive(true);
			// A child whose name starts with "pvt" before the first '_' is a pivot, and only its
			// first child is faded in. Alpha is forced to 0 first so every fade starts from
			// transparent.
			foreach (Transform Item in CurrentInterface)
			{
				string[] Split = Item.name.Split('_');
				//se Split[0] contiene pvt se realiza el codigo debajo
				if(Split[0] == "pvt")
				{
					Item.GetChild(0).renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
					iTween.ColorTo(Item.GetChild(0).gameObject, iTween.Hash("a", 1));
				}
				//si no solo se ejecuta esto
				else
				{
					Item.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
					iTween.ColorTo(Item.gameObject, iTween.Hash("a", 1));
				}
			}
		}
		//if the menu scene come into this module
		else
		{
			// When leaving, a pivot fades out all of its children, not only the first.
			foreach (Transform Item in CurrentInterface)
			{
				string[] Split = Item.name.Split('_');
				if(Split[0] == "pvt")
				{
					foreach (Transform Itemx in Item)
					{
						iTween.ColorTo(Itemx.gameObject, iTween.Hash("a", 0, "time", 0.25f));
					}
				}
				else
				{
					iTween.ColorTo(Item.gameObject, iTween.Hash("a", 0, "time", 0.25f));
				}
			}
			// Deactivation waits for the 0.25 s fade so the module is not switched off mid-tween.
			Invoke("CustomOff", 0.25f);
		}
	}
	
	private void CustomOff()
	{
		CameraControl.Vehicles.SetActive(false);
		CustomizeModule.SetActive(false);
	}

	/// <summary>
	/// Swaps the pvt_Customize and pvt_Select buttons with the customisation points. The side
	/// fading out loses its colliders and the side fading in gains them, so only visible controls
	/// take clicks.
	/// </summary>
	public void TimeToCustomize(bool Apear)
	{
		// Stored in a field because ReturnToMain is called through Invoke, which passes no
		// arguments.
		CustomPoints = CustomizeModule.transform.FindChild("CustomPoints");
		Transform CurrentInterface = CustomizeModule.transform.FindChild("CurrentCustomInterface");
		if(Apear)
		{
			CameraBehaviour.State = CameraBehaviour.Phase.CustomMoto;
			foreach (Transform Item in CurrentInterface)
			{
				if(Item.name == "pvt_Customize" || Item.name == "pvt_Select")
				{
					Transform ItemSon = Item.GetChild(0);
					// r, g and b are kept and only the alpha is reset, so the fade always runs
					// across the full range even if an earlier tween stopped halfway.
					ItemSon.renderer.material.color = new Color(ItemSon.renderer.material.color.r, ItemSon.renderer.material.color.g, ItemSon.renderer.material.color.b, 1.0f);
					ItemSon.collider.enabled = false;
					iTween.ColorTo(ItemSon.gameObject, iTween.Hash("a", 0, "time", 0.25f));
				}
			}
			
			CustomPoints.gameObject.SetActive(true);
			foreach (Transform Item in CustomPoints)
			{
				Item.collider.enabled = true;
				Item.renderer.material.color = new Color(Item.renderer.material.color.r, Item.renderer.material.color.g, Item.renderer.material.color.b, 0.0f);
				iTween.ColorTo(Item.gameObject, iTween.Hash("a", 1, "time", 0.25f));
			}
		}
		else
		{
			CameraBehaviour.State = CameraBehaviour.Phase.SelectMoto;
			foreach (Transform Item in CurrentInterface)
			{
				if(Item.name == "pvt_Customize" || Item.name == "pvt_Select")
				{
					Transform ItemSon = Item.GetChild(0);
					ItemSon.renderer.material.color = new Color(ItemSon.renderer.material.color.r, ItemSon.renderer.material.color.g, ItemSon.renderer.material.color.b, 0.0f);
					ItemSon.collider.enabled = true;
					iTween.ColorTo(ItemSon.gameObject, iTween.Hash("a", 1, "time", 0.25f));
				}
			}
			foreach (Transform Item in CustomPoints)
			{
				Item.collider.enabled = false;
				Item.renderer.material.color = new Color(Item.renderer.material.color.r, Item.renderer.material.color.g, Item.renderer.material.color.b, 1.0f);
				iTween.ColorTo(Item.gameObject, iTween.Hash("a", 0, "time", 0.25f));
			}
			Invoke("ReturnToMain", 0.25f);
		}
	}
	
	private void ReturnToMain()
	{
		CustomPoints.gameObject.SetActive(true); 
	}

	public void CustomizeStats(bool Apear)
	{
		Transform CurrentInterface = CustomizeModule.transform.FindChild("CurrentCustomInterface");
		if(Apear)
		{
			foreach (Transform Item in CurrentInterface)
			{
				string[] Split = Item.name.Split('_');
				//se Split[0] contiene pvt se realiza el codigo debajo
				if(Split[0] == "pvt")
				{
					foreach (Transform Itemx in Item)
					{
						if(Itemx.collider){Itemx.collider.enabled = true;}
						// Only a fully opaque item is reset to transparent white. An item caught
						// mid-fade keeps its alpha and fades up from there.
						if(Itemx.renderer.material.color.a == 1){Itemx.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);}
						// The 1 s delay holds the stats back until other transitions have started;
						// the fade itself takes 0.1 s.
						iTween.ColorTo(Itemx.gameObject, iTween.Hash("a", 1, "time", 0.1f, "delay", 1.0f));
					}
				}
				//si no solo se ejecuta esto
				else
				{
					if(Item.collider){Item.collider.enabled = true;}
					if(Item.renderer.material.color.a == 1){Item.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);}
					iTween.ColorTo(Item.gameObject, iTween.Hash("a", 1, "time", 0.1f, "delay", 1.0f));
				}
			}
		}
		else
		{
			foreach (Transform Item in CurrentInterface)
			{
				string[] Split = Item.name.Split('_');
				if(Split[0] == "pvt")
				{
					foreach (Transform Itemx in Item)
					{
						if(Itemx.collider){Itemx.collider.enabled = false;}
						iTween.ColorTo(Itemx.gameObject, iTween.Hash("a", 0, "time", 0.1f));
					}
				}
				else
				{
					if(Item.collider){Item.collider.enabled = false;}
					iTween.ColorTo(Item.gameObject, iTween.Hash("a", 0, "time", 0.1f));
				}
			}
		}
	}
	
	/// <summary>
	/// Coroutine, so it must be started with StartCoroutine. Entering waits 3 s before showing
	/// anything.
	/// </summary>
	public IEnumerator CharractersInterface(bool Active)
	{
		//If the arrived animation is active
		if(Active)
		{
			//el inicio de la aparicion del select charracter interface se realiza despues de muchos segundos :/
			yield return new WaitForSeconds(3.0f);
			
			CharracterModule.SetActive(true);
			CameraControl.Charracters.SetActive(true);
			foreach (Transform Item in CharracterModule.transform)
			{
				string[] Split = Item.name.Split('_');
				//se Split[0] contiene pvt se realiza el codigo debajo
				if(Split[0] == "pvt")
				{
					foreach (Transform Itemx in Item)
					{
						if(Itemx.collider){Itemx.collider.enabled = true;}
						Itemx.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
						iTween.ColorTo(Itemx.gameObject, iTween.Hash("a", 1, "time", 0.25f));
					}
				}
				//si no solo se ejecuta esto
				else
				{
					if(Item.collider){Item.collider.enabled = true;}
					Item.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
					iTween.ColorTo(Item.gameObject, iTween.Hash("a", 1, "time", 0.25f));
				}
			}
		}
		else
		{
			foreach (Transform Item in CharracterModule.transform)
			{
				string[] Split = Item.name.Split('_');
				if(Split[0] == "pvt")
				{
					foreach (Transform Itemx in Item)
					{
						if(Itemx.collider){Itemx.collider.enabled = false;}
						Itemx.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
						iTween.ColorTo(Itemx.gameObject, iTween.Hash("a", 0, "time", 0.25f));
					}
				}
				else
				{
					if(Item.collider){Item.collider.enabled = false;}
					Item.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
					iTween.ColorTo(Item.gameObject, iTween.Hash("a", 0, "time", 0.25f));
				}
			}
			// The fade-out takes 0.25 s, but the module and the character objects stay active
			// until 3 s have passed.
			yield return new WaitForSeconds(3.0f);
			CharracterModule.SetActive(false);
			CameraControl.Charracters.SetActive(false);
		}
	}
	
	/// <summary>
	/// While the store is shown, this object carries the MainCamera tag, so Camera.main (used by
	/// ItemStore's raycasts) resolves to it. On leaving, the tag goes back to the menu camera
	/// before the fade.
	/// </summary>
	public IEnumerator StoreInterface(bool Active)
	{
		//If the arrived animation is active
		if(Active)
		{
			//Se le quita el maintag a la camara menu para que no renderice esta
			CameraControl.gameObject.tag = "Untagged";
			//y se le agrega a esta camara baratary
			gameObject.tag = "MainCamera";
			//el inicio de la aparicion del Store interface se realiza despues de muchos segundos :/
			yield return new WaitForSeconds(3.0f);
			StoreModule.SetActive(true);
			//collider y color del bicho
			foreach (Transform Item in StoreModule.transform.GetChild(0))
			{
				if(Item.collider){Item.collider.enabled = true;}
				Item.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
				iTween.ColorTo(Item.gameObject, iTween.Hash("a", 1, "time", 0.25f));
			}
		}
		else
		{
			//Se le devuelve el maintag a la camara menu
			CameraControl.gameObject.tag = "MainCamera";
			//y se le quita a esta camara
			gameObject.tag = "Untagged";
			foreach (Transform Item in StoreModule.transform.GetChild(0))
			{
				if(Item.collider){Item.collider.enabled = false;}
				Item.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				iTween.ColorTo(Item.gameObject, iTween.Hash("a", 0, "time", 0.25f));
			}
			yield return new WaitForSeconds(3.0f);
			StoreModule.SetActive(false);
		}
	}
	
	public IEnumerator CircuitInterface(bool Active)
	{
		//If the arrived animation is active
		if(Active)
		{
			yield return new WaitForSeconds(3.0f);
			CircuitModule.SetActive(true);
			foreach (Transform Item in CircuitModule.transform)
			{
				if(Item.collider){Item.collider.enabled = true;}
				// A child with no renderer is treated as a group: its own children fade instead,
				// while its collider is still toggled.
				if(Item.renderer)
				{
					Item.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
					iTween.ColorTo(Item.gameObject, iTween.Hash("a", 1, "time", 0.25f));
				}	
				else
				{
					foreach (Transform Child in Item)
					{
						Child.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
						iTween.ColorTo(Child.gameObject, iTween.Hash("a", 1, "time", 0.25f));
					}
				}
			}
		}
		else
		{
			foreach (Transform Item in CircuitModule.transform)
			{
				if(Item.collider){Item.collider.enabled = false;}
				if(Item.renderer)
				{
					Item.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
					iTween.ColorTo(Item.gameObject, iTween.Hash("a", 0, "time", 0.25f));
				}	
				else
				{
					foreach (Transform Child in Item)
					{
						Child.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
						iTween.ColorTo(Child.gameObject, iTween.Hash("a", 0, "time", 0.25f));
					}
				}
			}
			yield return new WaitForSeconds(3.0f);
			CircuitModule.SetActive(false);
		}
	}
	
	/// <summary>
	/// Leaving neither fades nor deactivates the module. It resets MultState to TypeConnection and
	/// keeps only the TypeConnection step active, so the next visit starts at the first step.
	/// </summary>
	public IEnumerator MultiplayerInterface(bool Active)
	{
		//If the arrived animation is active
		if(Active)
		{
			yield return new WaitForSeconds(3.0f);
			MultiplayerModule.SetActive(true);
			MultiplayerModule.GetComponent<MultiplayerConnection>().enabled = true;
			foreach (Transform Son in MultiplayerModule.transform.FindChild("TypeConnection"))
			{
				Son.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
				iTween.ColorTo(Son.gameObject, iTween.Hash("a", 1));
			}
		}
		else
		{
			MultiplayerModule.GetComponent<MultiplayerConnection>().MultState = MultiplayerConnection.Propieties.TypeConnection;
			//vuelve al primer paso: el tipo de conexion
			foreach (Transform Step in MultiplayerModule.transform)
				Step.gameObject.SetActive(Step.name == "TypeConnection");
		}
	}

	/// <summary>
	/// Only Custom, Store and Mult set text here. For any other module the header keeps whatever it
	/// showed before; SesionHeader covers Char, Circ and Custom.
	/// </summary>
	public void HeaderTextStart()
	{
		//castear el componente 3d text del header de la escena
		TextMesh HeaderTxt = Header.transform.GetChild(0).GetComponent<TextMesh>();
		//Escribe en el 3 text segun el estado en el que se encuentre la camara.
		if(CameraControl.CameraPoint == CameraNavigation.Module.Custom)
			HeaderTxt.text = "SELECT\nVEHICLE";
		else if(CameraControl.CameraPoint == CameraNavigation.Module.Store)
			HeaderTxt.text = "STORE";
		else if(CameraControl.CameraPoint == CameraNavigation.Module.Mult)
			HeaderTxt.text = "MULTIPLAYER";
	}
	
	/// <summary>
	/// The return button is disabled for 0.25 + 2.75 = 3 s, matching the module delays, so it
	/// cannot start a new transition mid-way. Clearing StartFromTournament at the end makes the
	/// next load of this scene open normally.
	/// </summary>
	public IEnumerator SesionHeader()
	{
		//Desactivar los botones
		ReturnButton.collider.enabled = false;
		//castear el componente 3d text del header de la escena
		TextMesh HeaderTxt = Header.transform.GetChild(0).GetComponent<TextMesh>();
		//color del header hacia cero
		iTween.ColorTo(HeaderTxt.gameObject, iTween.Hash("a", 0, "time", 0.25f));
		//se espera 0.25s
		yield return new WaitForSeconds(0.25f);
		//Escribe en el 3 text segun el estado en el que se encuentre la camara.
		if(CameraControl.CameraPoint == CameraNavigation.Module.Char)
			HeaderTxt.text = "SELECT\nCHARACTER";
		else if(CameraControl.CameraPoint == CameraNavigation.Module.Circ)
			HeaderTxt.text = "SELECT\nCIRCUIT";
		else if(CameraControl.CameraPoint == CameraNavigation.Module.Custom)
			HeaderTxt.text = "SELECT\nVEHICLE";
		
		//color del header hacia uno
		iTween.ColorTo(HeaderTxt.gameObject, iTween.Hash("a", 1, "time", 0.25f));
		//se espera 2.75
		yield return new WaitForSeconds(2.75f);
		//Activar los botones
		ReturnButton.collider.enabled = true;
		//Quitarle la bandera a la cam para no obligarla a conservar el mismo destino
		CameraNavigation.StartFromTournament = false;
	}
}
