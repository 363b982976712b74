/*
 * Manages the ad-removal purchase and the banner ad. Awake publishes adScript, connects services,
 * and initializes billing only when PlayerPrefs does not already hold "HasBeenBought". Start wires
 * the buttons and runs getStore, which settles the purchase state once billing is ready and stores
 * it in "AdsRemoved". During gameplay, opening or closing settings and the journal then toggles
 * the banner, and a successful purchase hides the panel and the banner. Only the exact string
 * "HasBeenBought" counts as purchased; any other value counts as not bought.
 */
using UnityEngine;
using System.Collections;

public class iAPbillingAds : MonoBehaviour 
{
	//ads
	public const string BANNER_AD 					= "YOUR_BANNER_AD_UNIT_ID";
	public const string INSTERSTITIAL_AD 			= "YOUR_INTERSTITIAL_AD_UNIT_ID";

	// gp
	public const string AD_REMOVAL_PRODUCT_android 	= "ad_removal";
	public const string AD_REMOVAL_PRODUCT_ios 		= "001";

	//scripts
	public static iAPbillingAds adScript;

	//ui
	public GameObject removeAdsButton;
	public GameObject restoreAdsButton;

	public GameObject removeAdsPanel;
	public GameObject restoreAdsPanel;

	//hide for ads
	public GameObject buttonSettings;
	public GameObject buttonJournal;

	//check for non gameplay
	public bool isMainMenu = false;

	void Awake()
	{
		adScript = this;
		AchievementsTracker.connectToGPServices();
		Destroy(restoreAdsPanel);
		
		if (PlayerPrefs.GetString("AdsRemoved") != "HasBeenBought")
		{
			GPaymnetManagerExample.init();
		}
	}
	

	void Start ()
	{
		UIEventListener.Get(buttonSettings).onClick += showHideQualityAds; 
		// In the main menu the journal button is not hooked, and showHideQualityAds returns early
		// there anyway.
		if (!isMainMenu)
			UIEventListener.Get(buttonJournal).onClick += showHideQualityAds;
		if (PlayerPrefs.GetString("AdsRemoved") != "HasBeenBought")
			UIEventListener.Get(removeAdsButton).onClick += buyAdRemoval;
		
		StartCoroutine(getStore());
	}

	void OnDestroy()
	{
		// When ads are bought, the listener was never added or was already removed, so it is only
		// removed in the other case.
		if (PlayerPrefs.GetString("AdsRemoved") != "HasBeenBought")
			UIEventListener.Get(removeAdsButton).onClick -= buyAdRemoval;
	}

	IEnumerator getStore()
	{

		// Remove Them
		if (PlayerPrefs.GetString("AdsRemoved") == "HasBeenBought")
		{
			UIEventListener.Get(removeAdsButton).onClick -= buyAdRemoval;
			UISettings.SetActiveRecursively(removeAdsPanel,false);
			yield break;
		}
		else 
		{
			// With no network and no recorded purchase, a message is shown and the app quits once
			// the message reference becomes null.
			if (Application.internetReachability == NetworkReachability.NotReachable) 
			{
				var iAPError = AndroidMessage.Create("Network connection is required", "To play offline, first make a connection, and remove the ads, or keep a steady connection.");
				while(iAPError != null)
				{
					yield return 0;
				}
				Application.Quit();
			}
			else
			{
				//wait till inited
				while (!GPaymnetManagerExample.isInited)
				{
					yield return 0;
				}
				if (hasBoughtAdProduct())
				{
					UIEventListener.Get(removeAdsButton).onClick -= buyAdRemoval;
					UISettings.SetActiveRecursively(removeAdsPanel,false);
					PlayerPrefs.SetString("AdsRemoved", "HasBeenBought");
				}
				else
				{
					// Not bought: the script listens for the purchase event and writes a
					// non-matching flag, so later checks treat ads as active. The banner appears
					// here only in the main menu.
					Singletone<AndroidInAppPurchaseManager>.instance.addEventListener("on_product_purchased", adRemovalPurchased_android); 			
					PlayerPrefs.SetString("AdsRemoved", "HasNOTBeenBoughtPleaseBuy...");
					if (isMainMenu)
					{
						displayAdMobBanner();
					}
				}
			}
		}
	}

	bool hasBoughtAdProduct()
	{
		if (Singletone<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(AD_REMOVAL_PRODUCT_android)) 
		{
			return true;
		} 
		return false;
	}

	void buyAdRemoval(GameObject go)
	{
		if (GPaymnetManagerExample.isInited) 
		{
			Singletone<AndroidInAppPurchaseManager>.instance.purchase(AD_REMOVAL_PRODUCT_android); 
		}
	}

	void adRemovalPurchased_android(CEvent e) 
	{
		BillingResult result = e.data as BillingResult; 
		// Only a successful result removes the ads; otherwise the panel and the listener stay in
		// place.
		if(result.isSuccess) 
		{
			UIEventListener.Get(removeAdsButton).onClick -= buyAdRemoval;
			UISettings.SetActiveRecursively(removeAdsPanel,false);
			PlayerPrefs.SetString("AdsRemoved", "HasBeenBought");
			Singletone<AndroidAdMobController>.instance.banners[0].Hide();
		}
	}

	public void restoreIAPPurchases(GameObject go)
	{
		InAppPurchaseManager.instance.restorePurchases();
	}


	public void showHideQualityAds(GameObject go)
	{
		if (isMainMenu)
			return;

		if (PlayerPrefs.GetString("AdsRemoved") == "HasBeenBought") return;
		StartCoroutine(checkAdDisplay());
	}

	IEnumerator checkAdDisplay()
	{
		// Yields one frame so the settingsOpen and journalOpen flags are read on the next frame,
		// after the rest of the current click handling.
		yield return 0;
		if (AI.playerAI.settingsOpen || AI.playerAI.journalOpen || isMainMenu)
		{
			displayAdMobBanner();
		}
		else
		{
			Singletone<AndroidAdMobController>.instance.banners[0].Hide();
			Singletone<AndroidAdMobController>.instance.banners[0].Refresh();
		}
	}

	void displayAdMobBanner()
	{
		// Init and banner creation happen only once. Later calls only show the first banner, which
		// sits at the bottom center.
		if (!Singletone<AndroidAdMobController>.instance.IsInited)
		{
			Singletone<AndroidAdMobController>.instance.Init(BANNER_AD);
			Singletone<AndroidAdMobController>.instance.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER);
		}
		Singletone<AndroidAdMobController>.instance.banners[0].Show();
	}
}
