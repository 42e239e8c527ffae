/*
 * Keeps the player's coin total in the static GameMoney, persisted in PlayerPrefs under "Money".
 * Purchases go through StoreKit: BuyMoreCoins hooks PurchaseSuccessful and requests a product, and
 * a successful transaction is credited by AddMoney from its product identifier and then saved.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;


public class Money : MonoBehaviour {

	//Identificadores
	public const int MAX_MONEY = 9999999;
	public const string BigBank = "com.elrador.zallevel.bigbank";
	public const string PKMoney = "com.elrador.zallevel.cnpk00";
	public const string PKMoney01 = "com.elrador.zallevel.cnpk001";
	public const string PKMoney02 = "com.elrador.zallevel.cnpk002";
	public const string PKMoney03 = "com.elrador.zallevel.cnpk003";
	
	public static int GameMoney;
	private static Dictionary<string, int> de;
	public static string buyStat = string.Empty;
	
	public static void SaveMoney () {
		// The in-memory total may pass the cap after AddMoney, but the stored value is clamped to
		// MAX_MONEY.
		PlayerPrefs.SetInt("Money", GameMoney < MAX_MONEY ? GameMoney : MAX_MONEY);
	}
	
	public static void MoneyAchievement () { GameCenterBinding.reportAchievement(BigBank, 100); }
	
	private static void LoadMoney () {		
		// A missing "Money" key yields a starting balance of 200.
		GameMoney = PlayerPrefs.GetInt("Money", 200);
	}
	
	public static void HeaderMoney (TextMesh text) {
		LoadMoney();
		// Re-reads the saved total first, then zero-pads to seven digits: 200 shows as "0000200".
		text.text = string.Format("{0:0000000}", GameMoney);
	}
	
	public static void PurchaseData ()
	{
		// Removing before adding keeps exactly one handler registered even though SetUp and
		// BuyMoreCoins both call this, so one purchase is not credited twice.
		StoreKitManager.purchaseSuccessfulEvent -= PurchaseSuccessful;
		StoreKitManager.purchaseSuccessfulEvent += PurchaseSuccessful;
	}
	
	private static void PurchaseSuccessful (StoreKitTransaction transaction) {
		AddMoney(transaction.productIdentifier);
	}
	
	public static void BuyMoreCoins(int TypeBuy) {
		PurchaseData();
		// The product id is PKMoney with the number appended: TypeBuy 1 gives PKMoney01.
		StoreKitBinding.purchaseProduct(PKMoney + TypeBuy, 1);
	}
	
	public static void AddMoney (string idCode) {
		//Set the number of new money
		switch (idCode) {
		case PKMoney01:
			GameMoney += 5000;
			break;
		case PKMoney02:
			GameMoney += 12000;
			break;
		case PKMoney03:
			GameMoney += 25000;
			break;
		}
		SaveMoney();
	}
}
