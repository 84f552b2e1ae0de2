namespace GoogleMobileAds.Api
{
    using System;
    using System.Reflection;
    using GoogleMobileAds.Common;

    /// <summary>
    /// This Google Mobile Ads plugin API allows publishers to integrate Google Mobile Ads.
    /// </summary>
    public class MobileAds
    {
        /// <summary>
        /// The client that the developer uses to interface with this library.
        /// </summary>
        private static readonly IMobileAdsClient client = GetMobileAdsClient();

        /// <summary>
        /// Initializes a new instance of the <see cref="MobileAds"/> class.
        /// </summary>
        public MobileAds()
        {
        }

        /// <summary>
        /// Initialize the Google Mobile Ads SDK. This call is optional, as the SDK is already
        /// initialized when its ads are first initialized.
        /// </summary>
        /// <param name="appId">
        /// The AdMob app ID.
        /// </param>
        public static void Initialize(string appId)
        {
            // The client is created once, by the static initializer, on first use of MobileAds.
            client.Initialize(appId);
        }

        /// <summary>
        /// Gets the mobile ads client instance through reflection so that each available platform
        /// could provide its own implementation.
        /// </summary>
        /// <returns>The mobile ads client instance.</returns>
        private static IMobileAdsClient GetMobileAdsClient()
        {
            // Can't use typeof(GoogleMobileAdsClientFactory) because it doesn't exist on some
            // platforms.
            Type factoryClientType = Type.GetType(
                    "GoogleMobileAds.GoogleMobileAdsClientFactory," +
                    "Assembly-CSharp",
                    false);

            // If the factory type is not in Assembly-CSharp, factoryClientType is null and this
            // throws. Because it runs during static initialization, that failure surfaces on first
            // use of MobileAds.
            MethodInfo method = factoryClientType.GetMethod(
                    "MobileAdsInstance",
                    BindingFlags.Public | BindingFlags.Static);
            // MobileAdsInstance must be public, static and parameterless, so it is invoked with no
            // target and no arguments.
            return (IMobileAdsClient)method.Invoke(null, null);
        }
    }
}
