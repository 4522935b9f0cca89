// Stand-in for the phone's app store (billing is not rebuilt): every purchase is refused, unless a
// test's own call sets bSellForTests.
using System;

namespace Store
{
    public static class AppStore
    {
        public static bool bSellForTests = false;

        /// <summary>Answers at once whether the product was bought.</summary>
        public static void Purchase(string productId, Action<bool> onResult) => onResult(bSellForTests);
    }
}
