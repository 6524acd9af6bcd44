using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Registers the level and costume products with Unity IAP, and grants them through Opener when a
/// purchase arrives.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// These are static so the store references outlive this component. Once they are set, a later
	/// instance skips initialization.
	/// </summary>
	private static IStoreController m_StoreController;          // The Unity Purchasing system.
	private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
	
	/* levels to buy */
	
	public static string kProductIDLevelHalloween ="ru.taltevan.catrunner.levels.halloween";
	public static string kProductIDLevelWinter ="ru.taltevan.catrunner.levels.winter";
	public static string kProductIDLevelTrain ="ru.taltevan.catrunner.levels.train";
	public static string kProductIDLevelSpace ="ru.taltevan.catrunner.levels.space";
	
	
	/* cat skins to buy */
	
	public static string kProductIDCatBlueCollar ="ru.taltevan.catrunner.cat.bluecollar";
	public static string kProductIDCatPinkBow ="ru.taltevan.catrunner.cat.pinkbow";
	public static string kProductIDCatMoneyMaker ="ru.taltevan.catrunner.cat.moneymaker";
	public static string kProductIDCatVampire ="ru.taltevan.catrunner.cat.vampire";
	public static string kProductIDCatWitch ="ru.taltevan.catrunner.cat.witch";
	public static string kProductIDCatGhost1 ="ru.taltevan.catrunner.cat.ghost1";
	public static string kProductIDCatGhost2 ="ru.taltevan.catrunner.cat.ghost2";
	
	// Use this for initialization
	void Start ()
	{
		Debug.Log ("Purchaser : OnStart : "+gameObject.name);
		// If we haven't set up the Unity Purchasing reference
		if (m_StoreController == null) {
			InitializePurchasing ();
		}
		
		
	}
	
	
	/* init for IAP */
	public void InitializePurchasing() 
	{
		// If we have already connected to Purchasing ...
		if (IsInitialized())
		{
			// ... we are done here.
			return;
		}

		// Create a builder, first passing in a suite of Unity provided stores.
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		 

		

		/* puzzle to buy */
		builder.AddProduct(kProductIDLevelHalloween, 
			ProductType.NonConsumable, 
			new IDs(){{ kProductIDLevelHalloween, GooglePlay.Name }});

		builder.AddProduct(kProductIDLevelWinter, 
			ProductType.NonConsumable, 
			new IDs(){{ kProductIDLevelWinter, GooglePlay.Name }});

		builder.AddProduct(kProductIDLevelTrain, 
			ProductType.NonConsumable, 
			new IDs(){{ kProductIDLevelTrain, GooglePlay.Name }});

		builder.AddProduct(kProductIDLevelSpace, 
			ProductType.NonConsumable, 
			new IDs(){{ kProductIDLevelSpace, GooglePlay.Name }});
		
		/* cat costumes to buy */
		
		builder.AddProduct(kProductIDCatBlueCollar, 
			ProductType.NonConsumable, 
			new IDs(){{ kProductIDCatBlueCollar, GooglePlay.Name }});
		
		builder.AddProduct(kProductIDCatPinkBow, 
			ProductType.NonConsumable, 
			new IDs(){{ kProductIDCatPinkBow, GooglePlay.Name }});
		
		builder.AddProduct(kProductIDCatMoneyMaker, 
			ProductType.NonConsumable, 
			new IDs(){{ kProductIDCatMoneyMaker, GooglePlay.Name }});
		
		builder.AddProduct(kProductIDCatVampire, 
			ProductType.NonConsumable, 
			new IDs(){{ kProductIDCatVampire, GooglePlay.Name }});
		
		builder.AddProduct(kProductIDCatWitch, 
			ProductType.NonConsumable, 
			new IDs(){{ kProductIDCatWitch, GooglePlay.Name }});
		
		builder.AddProduct(kProductIDCatGhost1, 
			ProductType.NonConsumable, 
			new IDs(){{ kProductIDCatGhost1, GooglePlay.Name }});
		
		builder.AddProduct(kProductIDCatGhost2, 
			ProductType.NonConsumable, 
			new IDs(){{ kProductIDCatGhost2, GooglePlay.Name }});
		
		
		// Initialization finishes asynchronously. Until OnInitialized sets both references,
		// BuyProductID only logs and buys nothing. Every product is non-consumable and uses its
		// general id as its Google Play id.
		UnityPurchasing.Initialize (this, builder);


	}


	private bool IsInitialized()
	{
		// Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}
	
	/* bye for coins - cost */
	public void BuyLevelByCoins(LevelType levelType, int cost)
	{
		// Only a Winter purchase with a positive cost opens pieces 55 to 58 and takes coins. Any
		// other call only refreshes the lockers and saves. These ids must match startPices plus
		// the offset in LevelLocker.
		if(cost > 0 && LevelType.Winter.Equals(levelType))
		{
			Opener.openAccessLevel(55);
			Opener.openAccessLevel(56);
			Opener.openAccessLevel(57);
			Opener.openAccessLevel(58);
			// Needs an object named Player that carries a ScoreHandler.
			ScoreHandler scoreHandler = GameObject.Find("Player").GetComponent<ScoreHandler>();
			scoreHandler.Coins = scoreHandler.Coins - cost;
			scoreHandler.sendToHighScore(levelType);
		}
		LevelLocker.RefreshLevelLockers();
		PlayGamesCloudSaver.Instance.SaveToCloud();
	}
	
	/* bye for real money */
	public void BuyLevel(LevelType levelType)
	{
		Debug.Log("BuyLevel called for : "+levelType.ToString());
		// City has no product, so it falls through every branch and nothing is bought.
		if(LevelType.Halloween.Equals(levelType))
		{
			BuyProductID(kProductIDLevelHalloween);
			Debug.Log("BuyProductId for Halloween completed");
		}
		if(LevelType.Winter.Equals(levelType))
		{
			BuyProductID(kProductIDLevelWinter);
			Debug.Log("BuyProductId for Winter completed");
		}
		if(LevelType.Train.Equals(levelType))
		{
			BuyProductID(kProductIDLevelTrain);
			Debug.Log("BuyProductId for Train completed");
		}
		if(LevelType.Asteroids.Equals(levelType))
		{
			BuyProductID(kProductIDLevelSpace);
			Debug.Log("BuyProductId for Space completed");
		}
		
	}
	
	public void BuyCat(string catType)
	{
		Debug.Log("BuyCat called for : "+catType);
		// catType must equal one of the product ids exactly. Any other string starts no purchase.
		if(kProductIDCatBlueCollar.Equals(catType))
		{
			BuyProductID(kProductIDCatBlueCollar);
		}
		if(kProductIDCatPinkBow.Equals(catType))
		{
			BuyProductID(kProductIDCatPinkBow);
		}
		if(kProductIDCatMoneyMaker.Equals(catType))
		{
			BuyProductID(kProductIDCatMoneyMaker);
		}
		if(kProductIDCatVampire.Equals(catType))
		{
			BuyProductID(kProductIDCatVampire);
		}
		if(kProductIDCatWitch.Equals(catType))
		{
			BuyProductID(kProductIDCatWitch);
		}
		if(kProductIDCatGhost1.Equals(catType))
		{
			BuyProductID(kProductIDCatGhost1);
		}
		if(kProductIDCatGhost2.Equals(catType))
		{
			BuyProductID(kProductIDCatGhost2);
		}
	}

	/// <summary>
	/// A purchase starts only after initialization, and only for a product the store reports as
	/// available. Otherwise the request is only logged.
	/// </summary>
	private void BuyProductID(string productId)
	{
		// If Purchasing has been initialized ...
		if (IsInitialized())
		{
			// ... look up the Product reference with the general product identifier and the Purchasing 
			// system's products collection.
			Product product = m_StoreController.products.WithID(productId);
			
			// If the look up found a product for this device's store and that product is ready to be sold ... 
			if (product != null && product.availableToPurchase)
			{
				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
				// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
				// asynchronously.
				m_StoreController.InitiatePurchase(product);
			}
			// Otherwise ...
			else
			{
				// ... report the product look-up failure situation  
				Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		// Otherwise ...
		else
		{
			// ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
			// retrying initiailization.
			Debug.Log("BuyProductID FAIL. Not initialized.");
		}
	}


	/// <summary>
	/// Sets both references that IsInitialized checks. No purchase can start before both are set.
	/// </summary>
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		// Purchasing has succeeded initializing. Collect our Purchasing references.
		Debug.Log("OnInitialized: PASS");
		
		// Overall Purchasing system, configured with products for this application.
		m_StoreController = controller;
		// Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;
	}

	
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

	
	/// <summary>
	/// A level product opens the four piece ids of its level, which are the start piece plus 50. A
	/// costume product opens an id from 2 to 8 and switches the player to that costume.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) 
	{
		Debug.Log("ProcessPurchase called");
		/* levels */
		if (String.Equals(args.purchasedProduct.definition.id, kProductIDLevelHalloween, StringComparison.Ordinal))
		{
			// Halloween pieces 51 to 54, matching LevelLocker's start piece of 1.
			Opener.openAccessLevel(51);
			Opener.openAccessLevel(52);
			Opener.openAccessLevel(53);
			Opener.openAccessLevel(54);
			LevelLocker.RefreshLevelLockers();
		}
		else if (String.Equals(args.purchasedProduct.definition.id, kProductIDLevelWinter, StringComparison.Ordinal))
		{
			Opener.openAccessLevel(55);
			Opener.openAccessLevel(56);
			Opener.openAccessLevel(57);
			Opener.openAccessLevel(58);
			LevelLocker.RefreshLevelLockers();
		}
		else if (String.Equals(args.purchasedProduct.definition.id, kProductIDLevelTrain, StringComparison.Ordinal))
		{
			Opener.openAccessLevel(59);
			Opener.openAccessLevel(60);
			Opener.openAccessLevel(61);
			Opener.openAccessLevel(62);
			LevelLocker.RefreshLevelLockers();
		}
		else if (String.Equals(args.purchasedProduct.definition.id, kProductIDLevelSpace, StringComparison.Ordinal))
		{
			Opener.openAccessLevel(63);
			Opener.openAccessLevel(64);
			Opener.openAccessLevel(65);
			Opener.openAccessLevel(66);
			LevelLocker.RefreshLevelLockers();
		}
		/* cat costumes */
		else if (String.Equals(args.purchasedProduct.definition.id, kProductIDCatBlueCollar, StringComparison.Ordinal))
		{
			Opener.openAccessLevel(2);
			refreshCostume(2);
		}
		else if (String.Equals(args.purchasedProduct.definition.id, kProductIDCatPinkBow, StringComparison.Ordinal))
		{
			Opener.openAccessLevel(3);
			refreshCostume(3);
		}
		else if (String.Equals(args.purchasedProduct.definition.id, kProductIDCatMoneyMaker, StringComparison.Ordinal))
		{
			Opener.openAccessLevel(4);
			refreshCostume(4);
		}
		else if (String.Equals(args.purchasedProduct.definition.id, kProductIDCatVampire, StringComparison.Ordinal))
		{
			Opener.openAccessLevel(5);
			refreshCostume(5);
		}
		else if (String.Equals(args.purchasedProduct.definition.id, kProductIDCatWitch, StringComparison.Ordinal))
		{
			Opener.openAccessLevel(6);
			refreshCostume(6);
		}
		else if (String.Equals(args.purchasedProduct.definition.id, kProductIDCatGhost1, StringComparison.Ordinal))
		{
			Opener.openAccessLevel(7);
			refreshCostume(7);
		}
		else if (String.Equals(args.purchasedProduct.definition.id, kProductIDCatGhost2, StringComparison.Ordinal))
		{
			Opener.openAccessLevel(8);
			refreshCostume(8);
		}
		else {
			Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
		}
		
		// This also runs for unrecognized products. Complete is always returned, so the store will
		// not deliver this purchase again. The grant and the save must therefore finish before
		// returning.
		PlayGamesCloudSaver.Instance.SaveToCloud();
		// Return a flag indicating whether this product has completely been received, or if the application needs 
		// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
		// saving purchased products to the cloud, and when that save is delayed. 
		return PurchaseProcessingResult.Complete;
	}

	
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
		// this reason with the user to guide their troubleshooting actions.
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
		                        product.definition.storeSpecificId, failureReason));
	}
	
	/// <summary>
	/// Sets the static index first, so the new costume is recorded even when no CostumeSelector is
	/// found on Player.
	/// </summary>
	private void refreshCostume (int costumeIndex)
	{
		CostumeSelector.setCurrentCostumeIndex(costumeIndex);
		CostumeSelector cs = GameObject.Find("Player").GetComponent<CostumeSelector> ();
		if (cs != null) {
			cs.reselectCostume();
		}
	}

	
}
