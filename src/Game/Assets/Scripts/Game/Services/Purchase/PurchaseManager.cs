namespace GameLogic
{
    public class PurchaseManager
    {
        public static string UnlockAllLevelsProductId = "travel_mosaics_a_paris_tour_unlock";

        public PurchaseManager()
        {
        }
    }
}
