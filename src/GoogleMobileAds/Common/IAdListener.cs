namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Represents an ad event listener.
    /// </summary>
    internal interface IAdListener
    {
        /// <summary>
        /// Notifies the listener that an ad is loaded.
        /// </summary>
        void FireAdLoaded();

        /// <summary>
        /// Notifies the listener that an ad failed to load.
        /// </summary>
        void FireAdFailedToLoad(string message);

        /// <summary>
        /// Notifies the listener that an ad is opened.
        /// </summary>
        void FireAdOpened();

        /// <summary>
        /// Notifies the listener that an ad is about to be closed.
        /// </summary>
        void FireAdClosing();

        /// <summary>
        /// Notifies the listener that an ad is closed.
        /// </summary>
        void FireAdClosed();

        /// <summary>
        /// Notifies the listener that an ad left the application (e.g. the user
        /// clicked through to the Play Store)
        /// </summary>
        void FireAdLeftApplication();
    }
}
