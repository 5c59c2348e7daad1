namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Defines a handler object to a InAppPurchaseListener.
    /// </summary>
    public interface IInAppPurchaseHandler
    {
        /// <summary>
        /// This method is invoked when an in-app purchase occurs.
        /// </summary>
        void OnInAppPurchaseFinished(IInAppPurchaseResult result);

        /// <summary>
        /// This method is queried when an in-app purchase occurs.
        /// </summary>
        bool IsValidPurchase(string sku);

        /// <summary>
        /// Contains the Android public key used for verification during the in-app
        /// purchase callback.
        /// </summary>
        string AndroidPublicKey { get; }
    }
}
