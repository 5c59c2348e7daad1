using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Represents an in-app purchase event listener.
    /// </summary>
    internal interface IInAppPurchaseListener
    {
        /// <summary>
        /// Notifies the listener that a in-app purchase event has occurred.
        /// </summary>
        void FireOnInAppPurchaseFinished(IInAppPurchaseResult result);

        /// <summary>
        /// Notifies the listener that a purchase event has occurred.
        /// </summary>
        bool FireIsValidPurchase(string sku);
    }
}
