// Stand-in for the Cafe Bazaar in-app billing plugin (real-money purchases in the shop scene).
// There is no store here: every purchase answers "not paid", with no purchase token. Only a
// test's own call to AnswerPaid makes it answer otherwise.
using System;

namespace CafeBazaar
{
    public static class BazaarBilling
    {
        private static string paidToken;

        /// <summary>
        /// For tests: later purchases answer "paid" with this token; null goes back to "not paid".
        /// </summary>
        public static void AnswerPaid(string purchaseToken)
        {
            paidToken = purchaseToken;
        }

        /// <summary>
        /// Answers at once with paid and the purchase token, or not paid and null.
        /// </summary>
        public static void Purchase(string productId, Action<bool, string> result)
        {
            result(paidToken != null, paidToken);
        }
    }
}
