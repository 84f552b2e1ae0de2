/*
 * Shows Google Mobile Ads: a bottom smart banner and an interstitial, each created only when its
 * flag is set. hazirInterstitial tracks whether an interstitial is ready; it is cleared before
 * every request and set by the loaded callback once IsLoaded confirms. Closing a shown
 * interstitial requests the next one.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;


public class ReklamScript : MonoBehaviour
{
	public bool IsReklamBanner, IsReklamInterstitial;
	public string BannerID = "YOUR_BANNER_AD_UNIT_ID";
	public string InterstitialID = "YOUR_INTERSTITIAL_AD_UNIT_ID";
	

	InterstitialAd interstitial;
	BannerView bannerView;
	bool hazirInterstitial;

	void Awake()
	{

	}
	private void Start()
	{

		if (IsReklamInterstitial)
		{
			interstitial = new InterstitialAd(InterstitialID);

			interstitial.OnAdLoaded += Interstitial_OnAdLoaded;
			// Both handlers are attached before the first interstitial request below.
			interstitial.OnAdClosed += İnterstitial_OnAdClosed;
		}

		ReklamYukleBanner();
		ReklamYukleInterstitial();
	}

	/// <summary>
	/// A reload of the scene runs Start again, so the ads made here are destroyed with the script.
	/// </summary>
	void OnDestroy()
	{
		if (bannerView != null)
		{
			bannerView.Destroy();
		}
		if (interstitial != null)
		{
			interstitial.Destroy();
		}
	}

	/// <summary>
	/// When no interstitial is ready, a call requests one instead of showing anything, so a later
	/// call can show it.
	/// </summary>
	public void ReklamGosterInterstitial()
	{
		if (hazirInterstitial)
		{
			interstitial.Show();
		}
		else
		{
			ReklamYukleInterstitial();
		}
	}

	void ReklamYukleBanner()
	{
		if (IsReklamBanner)
		{

			bannerView = new BannerView(BannerID, AdSize.SmartBanner, AdPosition.Bottom);
			AdRequest reklamIstegi = new AdRequest.Builder().Build();
			bannerView.LoadAd(reklamIstegi);
		}
	}

	void ReklamYukleInterstitial()
	{
		if (IsReklamInterstitial)
		{
			hazirInterstitial = false;
			AdRequest reklamIstegi = new AdRequest.Builder().Build();
			interstitial.LoadAd(reklamIstegi);
		}
	}

	private void İnterstitial_OnAdClosed(object sender, System.EventArgs e)
	{
		ReklamYukleInterstitial();
	}

	private void Interstitial_OnAdLoaded(object sender, System.EventArgs e)
	{
		if (interstitial.IsLoaded())
		{
			hazirInterstitial = true;
		}
	}
}
