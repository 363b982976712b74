// Stand-in for Android Native's AdMob part: AndroidAdMobController (banners and interstitial ads),
// GoogleMobileAdBanner and GADBannerSize. In memory: it keeps what was asked and
// says on the log what it would show (a banner shown or hidden, an interstitial).
using System.Collections.Generic;
using UnityEngine;

public enum GADBannerSize
{
	SMART_BANNER,
	BANNER
}

public class GoogleMobileAdBanner
{
	public bool visible;

	public void Show()
	{
		if (!visible) Debug.Log("AdMob: banner shown");
		visible = true;
	}

	public void Hide()
	{
		if (visible) Debug.Log("AdMob: banner hidden");
		visible = false;
	}

	/// <summary>Asks for a new ad; there is none to fetch.</summary>
	public void Refresh()
	{
	}
}

public class AndroidAdMobController : MonoBehaviour
{
	[System.NonSerialized] public List<GoogleMobileAdBanner> banners = new List<GoogleMobileAdBanner>();

	public string bannerUnitId;
	public string interstitialUnitId;
	public bool interstitialLoaded;
	public int interstitialsShown;

	[System.NonSerialized] bool mInited;

	public bool IsInited
	{
		get { return mInited; }
	}

	public void Init(string unitId)
	{
		bannerUnitId = unitId;
		if (interstitialUnitId == null) interstitialUnitId = unitId;
		mInited = true;
	}

	public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
	{
		if (banners == null) banners = new List<GoogleMobileAdBanner>();
		GoogleMobileAdBanner banner = new GoogleMobileAdBanner();
		banners.Add(banner);
		return banner;
	}

	public void ChangeInterstisialsUnitID(string unitId)
	{
		interstitialUnitId = unitId;
	}

	public void LoadInterstitialAd()
	{
		interstitialLoaded = true;
	}

	/// <summary>Loads an interstitial to be shown (the plug-in shows it once loaded).</summary>
	public void StartInterstitialAd()
	{
		interstitialLoaded = true;
	}

	public void ShowInterstitialAd()
	{
		interstitialsShown++;
		Debug.Log("AdMob: interstitial ad shown");
		interstitialLoaded = false;
	}
}
