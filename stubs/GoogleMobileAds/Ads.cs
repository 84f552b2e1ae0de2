// Stand-in for the Google Mobile Ads plugin: the types the game uses. There is no network here:
// a load succeeds at once, and a shown interstitial is one console line and is closed at once.
using System;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Common
{
    public interface IMobileAdsClient
    {
        void Initialize(string appId);
    }
}

namespace GoogleMobileAds
{
    /// <summary>MobileAds finds this type by name in Assembly-CSharp.</summary>
    public class GoogleMobileAdsClientFactory
    {
        public static IMobileAdsClient MobileAdsInstance() => new MobileAdsClient();

        class MobileAdsClient : IMobileAdsClient
        {
            public void Initialize(string appId) => Console.WriteLine($"ad: initialized for {appId}");
        }
    }
}

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        readonly string name;

        AdSize(string name) { this.name = name; }

        public static AdSize SmartBanner { get; } = new AdSize("smart banner");

        public override string ToString() => name;
    }

    public enum AdPosition { Bottom }

    public class CustomNativeTemplateAd { }

    public class BannerView
    {
        readonly string adUnitId, place;

        public BannerView(string adUnitId, AdSize size, AdPosition position) { this.adUnitId = adUnitId; place = $"{size} at {position}".ToLowerInvariant(); }

        public void LoadAd(AdRequest request) => Console.WriteLine($"ad: banner {adUnitId} loaded, {place}");

        public void Destroy() => Console.WriteLine($"ad: banner {adUnitId} destroyed");
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;
        public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Console.WriteLine($"ad: interstitial {adUnitId} loaded");
            // OnAdLoaded fires inside LoadAd, before it returns, on the caller's thread; the real
            // plugin raises it later, after its network request ends.
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine($"ad: interstitial {adUnitId} shown, then closed");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() => Console.WriteLine($"ad: interstitial {adUnitId} destroyed");
    }
}
