namespace GoogleMobileAds.Api
{
    using System;

    /// <summary>
    ///  The event arguments passed when an ad fails to load.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
        /// <summary>
        /// Gets a message describing why an ad failed to load.
        /// </summary>
        public string Message { get; set; }
    }
}
