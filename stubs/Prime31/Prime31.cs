// Stand-in of Prime31's StoreKit (App Store billing) and Game Center plug-ins: no store or player here.
// The store answers unpaid unless a test's own call sets paying; Game Center has no signed-in player.
using System;

namespace Prime31
{
	public class StoreKitTransaction
	{
		public string productIdentifier;
		public int quantity;
	}

	public static class StoreKitManager
	{
		public static event Action<StoreKitTransaction> purchaseSuccessfulEvent;
		public static event Action<string> purchaseFailedEvent;

		internal static void Answer(string productIdentifier, int quantity, bool paid)
		{
			if (paid)
			{
				if (purchaseSuccessfulEvent != null)
					purchaseSuccessfulEvent(new StoreKitTransaction { productIdentifier = productIdentifier, quantity = quantity });
			}
			else if (purchaseFailedEvent != null)
				purchaseFailedEvent("Payment for " + productIdentifier + " was not made");
		}
	}

	public static class StoreKitBinding
	{
		public static bool paying;

		public static void purchaseProduct(string productIdentifier, int quantity)
		{
			// Answers at once, inside this call, according to paying; the real plug-in's events
			// come later, from the store.
			StoreKitManager.Answer(productIdentifier, quantity, paying);
		}
	}

	public static class GameCenterManager
	{
		public static event Action<string> playerFailedToAuthenticateEvent;
		public static event Action<string> reportAchievementFailedEvent;

		internal static void Fail(Action<string> e, string error) { if (e != null) e(error); }
		internal static void AuthenticationFailed() { Fail(playerFailedToAuthenticateEvent, "No player is signed in to Game Center"); }
		internal static void AchievementFailed(string id) { Fail(reportAchievementFailedEvent, "No player is signed in to report " + id); }
	}

	public static class GameCenterBinding
	{
		public static bool isPlayerAuthenticated() { return false; }
		public static void authenticateLocalPlayer() { GameCenterManager.AuthenticationFailed(); }
		public static void reportAchievement(string achievementId, float percentComplete) { GameCenterManager.AchievementFailed(achievementId); }
		public static void showAchievements() { GameCenterManager.AuthenticationFailed(); }
	}
}
