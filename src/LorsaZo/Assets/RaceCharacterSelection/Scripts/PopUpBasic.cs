/*
 * Shows a short popup for a purchase result or lack of money, using localized text with English
 * fallbacks. SetUp subscribes Show to IM.ShowPopUp and records the anchor's original scale and the
 * background's alpha. Show activates the object, which triggers OnEnable's timer to call Hide
 * after 1.5 seconds; Hide shrinks and fades, and the fade's completion deactivates the object.
 * OnDisable then unlocks the buy screens and OptionsController.
 */
using UnityEngine;
using System.Collections;

public class PopUpBasic : MonoBehaviour {
	public enum PredefMessage {
		Congratulations,
		NoMoney,
		BuySuccefull,
		BuyFailed
	}
	public Renderer iconNoMoney, iconOK;
	public TextMesh popupMessage, popupMessageShadow;
	public TextMesh buttonOKText, buttonOKTextShadow;
	public GameObject back;
	public GameObject popUpAnchor;
	
	private Vector3 oScale;
	private float backAlpha = 0, time = 1.5f;
	
	public void SetUp () {
		IM.ShowPopUp += Show;
		iconNoMoney.enabled = false; iconOK.enabled = false;
		// These originals are the targets Show animates back to from zero.
		oScale = popUpAnchor.transform.localScale;
		backAlpha = back.renderer.material.color.a;
	}
	
	private void OnEnable () {
		// Runs each time the object becomes active, scheduling the automatic close.
		Invoke("Hide", 1.5f);
	}
	
	private void Show (PredefMessage message) {
		gameObject.SetActive(true);
		StopAllCoroutines();
		LocationText _lt = null;
		switch(message) {
		case PredefMessage.BuySuccefull:
			_lt = LocalizationManager.GetText("purOK");
			// Uses the English fallback when the lookup returns null, and passes the text to
			// StringBreaker with 20; the same text goes to the message and its shadow.
			popupMessageShadow.text = popupMessage.text = StringHelper.StringBreaker(_lt != null ? _lt.text : "Your purchase was succefully!", 20);
			iconNoMoney.enabled = false; iconOK.enabled = true;
			time = 1.5f;
			PlaySound.Play("CREAR-thanks-purchase");
			break;
		case PredefMessage.BuyFailed:
			_lt = LocalizationManager.GetText("purNo");
			popupMessageShadow.text = popupMessage.text = StringHelper.StringBreaker(_lt != null ? _lt.text : "Sorry, your purchase was failed!", 20);
			iconNoMoney.enabled = true; iconOK.enabled = false;
			time = 1.5f;
			break;
		case PredefMessage.Congratulations:
			_lt = LocalizationManager.GetText("purCong");
			popupMessageShadow.text = popupMessage.text = StringHelper.StringBreaker(_lt != null ? _lt.text : "Congratulations for your purchase!", 20);
			iconNoMoney.enabled = false; iconOK.enabled = true;
			time = 1.5f;
			PlaySound.Play("CREAR-thanks-purchase");
			break;
		case PredefMessage.NoMoney:
			_lt = LocalizationManager.GetText("purNoMoney");
			popupMessageShadow.text = popupMessage.text = StringHelper.StringBreaker(_lt != null ? _lt.text : "No enough money to purchase this!", 20);
			iconNoMoney.enabled = true; iconOK.enabled = false;
			time = 1.5f;
			break;
		}
		// The panel pops in from zero to its original scale with a spring ease, and the background
		// fades from transparent to its stored alpha.
		popUpAnchor.transform.localScale = Vector3.zero;
		iTween.ScaleTo(popUpAnchor, iTween.Hash("scale", oScale, "time", 0.5f, "easetype", iTween.EaseType.spring));
		
		Color color = back.renderer.material.color;
		color.a = 0;
		back.renderer.material.color = color;
		iTween.ColorTo(back, iTween.Hash("a", backAlpha, "time", 0.75f));
	}
	
	private void Hide () {
		iTween.ScaleTo(popUpAnchor, iTween.Hash("scale", Vector3.zero, "time", 0.25f, "easetype", iTween.EaseType.spring));
		// HideComplete is called on this object once the fade finishes, which is what deactivates
		// it.
		iTween.ColorTo(back, iTween.Hash("a", 0, "time", 0.25f, "oncomplete", "HideComplete", "oncompletetarget", gameObject));
	}
	
	/// <summary>
	/// Each buy screen is unlocked only if its instance exists.
	/// </summary>
	private void OnDisable () {
		if(BuyElement.inst != null)
			BuyElement.inst.CanInteractuate = true;
		if(BuyUpgrade.inst != null)
			BuyUpgrade.inst.CanInteractuate = true;
		if(BuyCharracter.inst != null)
			BuyCharracter.inst.CanInteractuate = true;
		OptionsController.canInteractuate = true;
	}
	
	private IEnumerator WaitToDisable () {
		yield return new WaitForSeconds(time);
		Hide();
	}
	
	private void HideComplete () {
		StopAllCoroutines();
		gameObject.SetActive(false);
	}
}
