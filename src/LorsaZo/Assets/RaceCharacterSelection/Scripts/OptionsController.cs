/*
 * Runs the pre-race customize screen, which has three steps (Custom, Stats, Charr) and, inside
 * Custom, three part tabs (wheels, chassis, exhaust). SetUp must run first: it wires button clicks
 * and IM events to the handlers, which OnDestroy removes. The Next and Return buttons walk the
 * steps through the Goto methods, each of which hides the current step through DeactivateMenu
 * before showing its own. The static canInteractuate flag gates these handlers; upgrade buttons
 * clear it when the buy popup opens, and PopUpBasic sets it back when that popup is disabled.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class OptionsController : MonoBehaviour {
	public enum CustomState {
		Custom,
		Stats,
		Charr,
		Current
	}
	
	public GameObject 	menuCustom,
					  	menuStats,
						menuCharacters,
						partChasis,
						partWheels,
						partEscape,
						BuyPopUp;

	public CameraMovement 	MainCameraControl;
	public TournamentControl	ControlTorneo;
		
	/// <summary>
	/// Current customize step; its value decides what the Next and Return buttons do.
	/// </summary>
	private CustomState ThisState;
	
	public Camera MyCam;
	
	public BasicButton Return;
	public Texture buttonReturnMenu, buttonReturnGeneral;
	
	public BasicButton ToRun;
		
	public BasicButton buttonCustomize;
	public Texture buttonCustomizeTextN, buttonCustomizeText;
	
	public BasicButton buttonStats;
	public Texture buttonStatsTextN, buttonStatsText;
	
	public BasicButton buttonCharacter;
	public Texture buttonCharacterTextN, buttonCharacterText;
	
	public BasicButton CustomWheels;
	public Texture buttonWheelsTextN, buttonWheelsText;
	
	public BasicButton CustomChasis;
	public Texture buttonChasisTextN, buttonChasisText;
	
	public BasicButton CustomEscape;
	public Texture buttonEscapeTextN, buttonEscapeText;
	
	public BasicButton UpgradeAcc, UpgradeSpeed, UpgradeTurbo;
	
	public Collider collMoto, collItens;
	
	/// <summary>
	/// Static, so it is shared across every instance of this controller.
	/// </summary>
	private static bool loginGameCenter = false;
	
	public List<ShowAndHideAnim> animCustom = new List<ShowAndHideAnim>();
	public List<ShowAndHideAnim> animStats = new List<ShowAndHideAnim>();
	public List<ShowAndHideAnim> animChar = new List<ShowAndHideAnim>();
	
	//Swipe
	private Swipe tournamentSwipe;
	/// <summary>
	/// Original button scales, restored before each punch animation so repeated clicks start from
	/// the same size.
	/// </summary>
	private Vector3 scaleReturn, scaleRun;
	
	/// <summary>
	/// Static gate shared with PopUpBasic, which resets it to true when its popup is disabled.
	/// </summary>
	public static bool canInteractuate = true;
	
	public AudioSource escapeSound;
		
	public void SetUp () {
		CustomPart.canPutTheItem = true;
		TournamentFrame.Frame.cantSelect = false;
		ThisState = CustomState.Custom;
		
		//------------------------
		if(IM.startsIn == IM.StartPoint.Tournament) {
			Return.renderer.material.mainTexture = buttonReturnGeneral;
		} else {
			Return.renderer.material.mainTexture = buttonReturnMenu;
		}
		//-----------------------
		
		ToRun.onClick += ToRunClick;
		ShowAndHideAnim animToRun = ToRun.GetComponent<ShowAndHideAnim>();
		// Centers the Next button horizontally on screen by converting the screen midpoint to
		// world space and keeping the button's own y and z.
		Vector3 nToRun = MyCam.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
		Vector3 pToRun = ToRun.transform.position;
		pToRun.x = nToRun.x;
		ToRun.transform.position = pToRun;
		// The show animation slides the button in from 1.75 units above its resting local
		// position.
		animToRun.oPos = ToRun.transform.localPosition + Vector3.up * 1.75f;
		animToRun.dest = ToRun.transform.localPosition;
		scaleRun = ToRun.transform.localScale;
		
		Return.onClick += RetunClick;
		scaleReturn = Return.transform.localScale;
		
		CustomWheels.onClick += GotoWheelsMenu;
		CustomChasis.onClick += GotoChasisMenu;
		CustomEscape.onClick += GotoEscapeMenu;
		
		UpgradeAcc.onClick += BuyAcc;
		UpgradeSpeed.onClick += BuySpeed;
		UpgradeTurbo.onClick += BuyTurbo;
		
		IM.ShowCustomize += InitAnim;
		IM.ShowMainMenu += EndAnim;
		IM.ShowTournamentList += EndAnim;
		IM.ShowTournament += EndAnimT;
		
		// All three panels are hidden at once before their root objects are activated, so nothing
		// flashes on screen.
		foreach(ShowAndHideAnim basic in animCustom) {
			basic.HideImd();
		}
		foreach(ShowAndHideAnim basic in animStats) {
			basic.HideImd();
		}
		foreach(ShowAndHideAnim basic in animChar) {
			basic.HideImd();
		}
		menuCustom.SetActive(true);
		menuStats.SetActive(true);
		menuCharacters.SetActive(true);
		Money.PurchaseData();
		// The tournament list swipe is cached here so RetunClick can re-enable it when backing out
		// of a tournament.
		tournamentSwipe = ControlTorneo.transform.FindChild("TournamentContainer").GetComponent<Swipe>();
	}
	
	public void unscaleButtons () {
		ToRun.block = false; Return.block = false;
		ToRun.transform.localScale = scaleRun; Return.transform.localScale = scaleReturn;
	}
	
	/// <summary>
	/// Writes the same localized string into the child named son and into its "Shadow" twin so the
	/// text and its drop shadow always match.
	/// </summary>
	private void changeTextLanguage (GameObject obj, string son, string text) {
		LocationText _lt = LocalizationManager.GetText(text);
		obj.transform.FindChild(son).GetComponent<TextMesh>().text = _lt.text;
		obj.transform.FindChild(son + "Shadow").GetComponent<TextMesh>().text = _lt.text;
	}
	
	/// <summary>
	/// Detaches every handler added in SetUp so the IM events and the buttons keep no reference to
	/// a destroyed controller.
	/// </summary>
	private void OnDestroy () {
		ToRun.onClick -= ToRunClick;
		Return.onClick -= RetunClick;
		
		CustomWheels.onClick -= GotoWheelsMenu;
		CustomChasis.onClick -= GotoChasisMenu;
		CustomEscape.onClick -= GotoEscapeMenu;
		
		UpgradeAcc.onClick -= BuyAcc;
		UpgradeSpeed.onClick -= BuySpeed;
		UpgradeTurbo.onClick -= BuyTurbo;
		
		IM.ShowCustomize -= InitAnim;
		IM.ShowMainMenu -= EndAnim;
		IM.ShowTournamentList -= EndAnim;
		IM.ShowTournament -= EndAnimT;
	}
	
	private void InitAnim (CustomState state) {
		// Current means keep the last step.
		if(state != CustomState.Current)
			ThisState = state;
		EndAnim();
		// ThisState is set to a different step before each Goto call because every Goto returns
		// early when already in its own step; for example Custom becomes Charr so that
		// GotoCustomize runs and sets Custom again.
		switch(ThisState) {
		case CustomState.Custom:
			ThisState = CustomState.Charr;
			GotoCustomize();
			break;
		case CustomState.Charr:
			ThisState = CustomState.Stats;
			GotoCharacter();
			break;
		case CustomState.Stats:
			ThisState = CustomState.Charr;
			GotoStats();
			break;
		}
		// The part tab is reopened the same way, setting PartType to another value so the Goto
		// guard does not block it.
		switch(CustomPart.PartType) {
		case CustomPart.TypeOf.Chasis:
			CustomPart.PartType = CustomPart.TypeOf.Escape;
			GotoChasisMenu();
			break;
		case CustomPart.TypeOf.Escape:
			CustomPart.PartType = CustomPart.TypeOf.Chasis;
			GotoEscapeMenu();
			break;
		case CustomPart.TypeOf.Wheels:
			CustomPart.PartType = CustomPart.TypeOf.Escape;
			GotoWheelsMenu();
			break;
		}
	}
	
	private void EndAnimT (TournamentMode.TournamentDesc Torneo) {
		EndAnim();
	}
	
	private void EndAnim () {
		foreach(ShowAndHideAnim basic in animCustom) {
			basic.Hide();
		}
		foreach(ShowAndHideAnim basic in animStats) {
			basic.Hide();
		}
		foreach(ShowAndHideAnim basic in animChar) {
			basic.Hide();
		}
	}
	
	private void ToRunClick () {
		if(!canInteractuate) return;
		// Next advances Custom to Stats to Charr; from Charr it leaves for the tournament list.
		switch(ThisState) {
		case CustomState.Custom:
			GotoStats();
			break;
		case CustomState.Stats:
			GotoCharacter();
			break;
		case CustomState.Charr:
			GA.API.Design.NewEvent("Torneo:Avanzar");
			PlaySound.Play("BOTON-verde");
			IM.ShowTournamentList();
			break;
		}
		ToRun.transform.localScale = scaleRun; Return.transform.localScale = scaleReturn;
		iTween.PunchScale(Return.gameObject, iTween.Hash("amount", Vector3.one, "time", 0.5f));
		iTween.PunchScale(ToRun.gameObject, iTween.Hash("amount", Vector3.one, "time", 0.5f));
	}
	
	private void RetunClick () {
		if(!canInteractuate) return;
		// Return depends on where the camera is: within Customize it steps back Charr to Stats to
		// Custom and then to the main menu; from the tournament list it goes back to Customize at
		// its first step.
		switch(MainCameraControl.ThatState) {
		case CameraMovement.CameraState.Customize:
			switch(ThisState) {
			case CustomState.Charr:
				GotoStats();
				break;
			case CustomState.Stats:
				GotoCustomize();
				break;
			case CustomState.Custom:
				// Both buttons are blocked while leaving for the main menu; unscaleButtons clears
				// the block.
				Return.block = ToRun.block = true;
				GA.API.Design.NewEvent("Torneo:Atras:Menu");
				IM.ShowMainMenu();
				break;
			}
			break;
		case CameraMovement.CameraState.TournamentList:
			GA.API.Design.NewEvent("Torneo:Atras:Customizar");
			IM.ShowCustomize(CustomState.Custom);
			break;
		case CameraMovement.CameraState.Tournament:
			// Back is ignored while the tournament frame says selection can't happen.
			if(TournamentFrame.Frame.cantSelect) {
				return;
			}
			GA.API.Design.NewEvent("Torneo:Atras:TorneoLista");
			tournamentSwipe.enabled = true;
			IM.ShowTournamentList();
			break;
		}
	}
	
	private void GotoCustomize () {
		// Each Goto does nothing if already on its step or if interaction is locked.
		if(ThisState == CustomState.Custom || !canInteractuate) return;
		
		DeactivateMenu();
		ThisState = CustomState.Custom;
		
		Return.renderer.material.mainTexture = buttonReturnMenu;
		
		changeTextLanguage(ToRun.gameObject, "text", "btnNext");

		PlaySound.Play("BOTON-pintura");
		ActivateMenuCustom(true);
		GA.API.Design.NewEvent("Torneo:Customizar");
	}
	private void GotoStats () {
		if(ThisState == CustomState.Stats || !canInteractuate) return;
		
		DeactivateMenu();
		ThisState = CustomState.Stats;
		
		// Only Custom and Stats set the Return texture; Charr keeps whatever Stats set.
		Return.renderer.material.mainTexture = buttonReturnGeneral;
		
		changeTextLanguage(ToRun.gameObject, "text", "btnNext");

		PlaySound.Play("BOTON-mecanico");
		ActivateMenuStats(true);
		GA.API.Design.NewEvent("Torneo:Stats");
	}
	
	private void GotoCharacter () {
		if(ThisState == CustomState.Charr || !canInteractuate) return;
		
		DeactivateMenu();
		ThisState = CustomState.Charr;
		
		// The last step relabels Next as the ready button.
		changeTextLanguage(ToRun.gameObject, "text", "btnReady");

		PlaySound.Play("BOTON-personaje");
		ActivateMenuCharacters(true);
		GA.API.Design.NewEvent("Torneo:Personajes");
	}
	
	private void DeactivateMenu () {
		switch(ThisState) {
		case CustomState.Custom:
			ActivateMenuCustom(false);
			break;
		case CustomState.Stats:
			ActivateMenuStats(false);
			break;
		case CustomState.Charr:
			ActivateMenuCharacters(false);
			break;
		}
	}
	
	private void ActivateMenuCustom (bool activate) {
		buttonCustomize.renderer.material.mainTexture = activate ? buttonCustomizeText : buttonCustomizeTextN;
		// The active tab button grows to 1.3 times over 0.2 seconds and returns to 1 when
		// deactivated.
		iTween.ScaleTo(buttonCustomize.gameObject, iTween.Hash("scale", activate ? Vector3.one * 1.3f : Vector3.one, "time", 0.2f));
		if(activate) {
			foreach(ShowAndHideAnim anim in animCustom) {
				anim.Show();
			}
		} else {
			foreach(ShowAndHideAnim anim in animCustom) {
				anim.Hide();
			}
		}
		// Part and bike colliders are only enabled on the Custom step, so they can't be clicked on
		// the other steps.
		collItens.enabled = collMoto.enabled = activate;
	}
	
	private void ActivateMenuStats (bool activate) {
		buttonStats.renderer.material.mainTexture = activate ? buttonStatsText : buttonStatsTextN;
		iTween.ScaleTo(buttonStats.gameObject, iTween.Hash("scale", activate ? Vector3.one * 1.3f : Vector3.one, "time", 0.2f));
		if(activate) {
			foreach(ShowAndHideAnim anim in animStats) {
				anim.Show();
			}
		} else {
			foreach(ShowAndHideAnim anim in animStats) {
				anim.Hide();
			}
		}
	}
	
	private void ActivateMenuCharacters (bool activate) {
		buttonCharacter.renderer.material.mainTexture = activate ? buttonCharacterText : buttonCharacterTextN;
		iTween.ScaleTo(buttonCharacter.gameObject, iTween.Hash("scale", activate ? Vector3.one * 1.3f : Vector3.one, "time", 0.2f));
		if(activate) {
			foreach(ShowAndHideAnim anim in animChar) {
				anim.Show();
			}
		} else {
			foreach(ShowAndHideAnim anim in animChar) {
				anim.Hide();
			}
		}
	}
	
	private void GotoWheelsMenu () {
		// Same guard pattern as the step menus: switching to the current tab does nothing,
		// otherwise the old tab is hidden before the new one is shown.
		if(CustomPart.PartType == CustomPart.TypeOf.Wheels) return;
		
		DeactivateParts();
		CustomPart.PartType = CustomPart.TypeOf.Wheels;
		
		ActivateWheels(true);
		GA.API.Design.NewEvent("Torneo:Customizar:Ruedas");
	}
	
	private void GotoChasisMenu () {
		if(CustomPart.PartType == CustomPart.TypeOf.Chasis) return;
		
		DeactivateParts();
		CustomPart.PartType = CustomPart.TypeOf.Chasis;
		
		ActivateChasis(true);
		GA.API.Design.NewEvent("Torneo:Customizar:Chasis");
	}
	
	private void GotoEscapeMenu () {
		if(CustomPart.PartType == CustomPart.TypeOf.Escape) return;
		
		DeactivateParts();
		CustomPart.PartType = CustomPart.TypeOf.Escape;
		
		ActivateEscaoe(true);
		GA.API.Design.NewEvent("Torneo:Customizar:Mofles");
	}
	
	private void DeactivateParts () {
		switch(CustomPart.PartType) {
		//Ruedas
		case CustomPart.TypeOf.Wheels:
			ActivateWheels(false);
			break;
		//Cuerpo
		case CustomPart.TypeOf.Chasis:
			ActivateChasis(false);
			break;
		//Mofle
		case CustomPart.TypeOf.Escape:
			ActivateEscaoe(false);
			break;
		}
	}
	
	private void ActivateWheels (bool activate) {
		partWheels.SetActive(activate);
		CustomWheels.renderer.material.mainTexture = activate ? buttonWheelsText : buttonWheelsTextN;
		iTween.ScaleTo(CustomWheels.gameObject, iTween.Hash("scale", activate ? Vector3.one * 1.3f : Vector3.one, "time", 0.2f));
	}
	
	private void ActivateChasis (bool activate) {
		partChasis.SetActive(activate);
		CustomChasis.renderer.material.mainTexture = activate ? buttonChasisText : buttonChasisTextN;
		iTween.ScaleTo(CustomChasis.gameObject, iTween.Hash("scale", activate ? Vector3.one * 1.3f : Vector3.one, "time", 0.2f));
	}
	
	private void ActivateEscaoe (bool activate) {
		partEscape.SetActive(activate);
		CustomEscape.renderer.material.mainTexture = activate ? buttonEscapeText : buttonEscapeTextN;
		iTween.ScaleTo(CustomEscape.gameObject, iTween.Hash("scale", activate ? Vector3.one * 1.3f : Vector3.one, "time", 0.2f));
	}
	
	private void BuyAcc () {
		iTween.PunchScale(UpgradeAcc.transform.parent.FindChild("ButtonColor").gameObject, iTween.Hash("x", 0.15f, "y", 0.5f));
		// The upgrade type is stored before the cap check, so it changes even when no popup opens.
		BuyUpgrade.Upgrade = BuyUpgrade.TypeUpgrade.Acc;
		if(fullUpgrade(BuyUpgrade.Upgrade)) return;
		// Locks the screen until the popup is disabled, which sets the flag back.
		canInteractuate = false;
		BuyPopUp.SetActive(true);
	}
	
	private void BuySpeed () {
		iTween.PunchScale(UpgradeSpeed.transform.parent.FindChild("ButtonColor").gameObject, iTween.Hash("x", 0.15f, "y", 0.5f));
		BuyUpgrade.Upgrade = BuyUpgrade.TypeUpgrade.Speed;
		if(fullUpgrade(BuyUpgrade.Upgrade)) return;
		canInteractuate = false;
		BuyPopUp.SetActive(true);
	}
	
	private void BuyTurbo () {
		iTween.PunchScale(UpgradeTurbo.transform.parent.FindChild("ButtonColor").gameObject, iTween.Hash("x", 0.15f, "y", 0.5f));
		BuyUpgrade.Upgrade = BuyUpgrade.TypeUpgrade.Turbo;
		if(fullUpgrade(BuyUpgrade.Upgrade)) return;
		canInteractuate = false;
		BuyPopUp.SetActive(true);
	}
	
	/// <summary>
	/// Maps the upgrade to its PlayerPrefs key and reports it maxed at level 15 or more; a missing
	/// key reads as 0, so it is not full.
	/// </summary>
	private bool fullUpgrade (BuyUpgrade.TypeUpgrade UT) {
		string _sBuy = string.Empty;
		switch(UT) {
		case BuyUpgrade.TypeUpgrade.Acc:
			_sBuy = "Acceleration";
			break;
		case BuyUpgrade.TypeUpgrade.Speed:
			_sBuy = "Speed";
			break;
		case BuyUpgrade.TypeUpgrade.Turbo:
			_sBuy = "Turbo";
			break;
		}
		if(PlayerPrefs.GetInt(_sBuy) >= 15) {
			return true;
		}
		return false;
	}
}
