// Stand-in for the platform store's billing client (in-app purchases): nothing is paid for here.
using System;
using System.Collections.Generic;

namespace Billing
{
    public static class Store
    {
        private const string Price = "$2.99";

        private static readonly HashSet<string> PaidProducts = new HashSet<string>();

        public static bool IsInitialized { get; private set; } = true;

        public static string GetPrice(string productId)
        {
            // Same fixed price for every product; the id is ignored.
            return Price;
        }

        // Answers whether the product is paid for; a purchase made here is never paid.
        public static void Buy(string productId, Action<bool> onResult)
        {
            onResult(PaidProducts.Contains(productId));
        }

        // Nothing was bought through this store, so there is nothing to restore.
        public static void Restore()
        {
        }

        // Only a test's own call marks a product paid.
        public static void SetPaidForTest(string productId)
        {
            PaidProducts.Add(productId);
        }

        // Only a test's own call leaves the store uninitialised (no connection to it).
        public static void SetUninitializedForTest()
        {
            IsInitialized = false;
        }

        // A test's call back to the start: initialised, nothing paid.
        public static void ResetForTest()
        {
            IsInitialized = true;
            PaidProducts.Clear();
        }
    }
}
