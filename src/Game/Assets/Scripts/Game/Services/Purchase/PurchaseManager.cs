/*
 * Forwards store queries, purchases and restores to Billing.Store and keeps no state of its own.
 * BuyProductId passes the result callback through unchanged, and the static field holds the
 * product id for unlocking all levels.
 */
namespace GameLogic
{
    public class PurchaseManager
    {
        public static string UnlockAllLevelsProductId = "travel_mosaics_a_paris_tour_unlock";

        public PurchaseManager()
        {
        }

        public bool IsInitialized()
        {
            return Billing.Store.IsInitialized;
        }

        public string GetPurchasePrice(string productId)
        {
            return Billing.Store.GetPrice(productId);
        }

        public void BuyProductId(string productId, System.Action<bool> onResult)
        {
            Billing.Store.Buy(productId, onResult);
        }

        public void RestorePurchases()
        {
            Billing.Store.Restore();
        }
    }
}
