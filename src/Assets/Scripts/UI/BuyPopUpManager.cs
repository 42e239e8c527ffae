/*
 * Shows a coin-pack popup whenever IM.ShowBuyPopUp fires. SetUp must run once to wire that event
 * and the button callbacks, and it then hides the object. While visible, the popup shows the
 * player's money and reports failed store purchases. The pack buttons request packs 1 to 3 from
 * Money.BuyMoreCoins.
 */
using UnityEngine;

public class BuyPopUpManager : MonoBehaviour {
	public BasicButton buttonClose;
	public TextMesh moneyText;
	public TextMesh myMoneyText;
	public BasicButton buttonPK01;
	public BasicButton buttonPK02;
	public BasicButton buttonPK03;

	public void SetUp()
	{
		IM.ShowBuyPopUp += OnShow;
		buttonClose.onClick += OnClickClose;
		buttonPK01.onClick += OnClickPK01;
		buttonPK02.onClick += OnClickPK02;
		buttonPK03.onClick += OnClickPK03;
		gameObject.SetActive(false);
	}

	void OnDestroy()
	{
	}

	void OnEnable()
	{
		Money.HeaderMoney(myMoneyText);
		Prime31.StoreKitManager.purchaseFailedEvent += Fail;
	}

	void OnDisable()
	{
		Prime31.StoreKitManager.purchaseFailedEvent -= Fail;
	}

	void Fail(string error)
	{
		IM.ShowPopUp(PopUpBasic.PredefMessage.BuyFailed);
	}

	void OnShow()
	{
		gameObject.SetActive(true);
	}
	void OnHide()
	{
		gameObject.SetActive(false);
	}

	void OnClickClose()
	{
		// The IsInvoking check keeps repeated close clicks from queuing several hides.
		if(!IsInvoking("OnHide"))
		{
			Invoke("OnHide",0.25f);
		}
	}

	void OnClickPK01()
	{
		Money.BuyMoreCoins(1);
	}

	void OnClickPK02()
	{
		Money.BuyMoreCoins(2);
	}

	void OnClickPK03()
	{
		Money.BuyMoreCoins(3);
	}
}
