namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Defines an interface for performing in-app purchase actions and
    /// retrieving information about the in-app purchase.
    /// </summary>
    public interface IInAppPurchaseResult
    {
        /// <summary>
        /// Finishes the in-app purchase.
        /// </summary>
        void FinishPurchase();

        /// <summary>
        /// Contains the product ID for the in-app purchase.
        /// </summary>
        string ProductId { get; }
    }
}
