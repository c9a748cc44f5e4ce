// Stand-in for the app store's billing service: a purchase answers unpaid unless a test says otherwise.
using System;

namespace Store
{
    public static class AppStore
    {
        // Whether purchases are paid; only a test sets it, and Engine.Reset puts back false.
        public static bool Paid;

        // Buys the named product and answers through one of the two callbacks, as the store's purchase events would.
        public static void Buy(string productId, Action paid, Action notPaid)
        {
            UnityEngine.Debug.Log("[Store] " + productId + (Paid ? ": paid" : ": not paid"));
            Action answer = Paid ? paid : notPaid;
            if (answer != null) answer();
        }

        internal static void Reset() { Paid = false; }
    }
}
