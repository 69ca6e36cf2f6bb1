/*
 * A completed purchase, exposing its product id, that FinishPurchase completes.
 */
namespace GoogleMobileAds.Api
{
    public interface IInAppPurchaseResult
    {
        string ProductId { get; }

        void FinishPurchase();
    }
}
