/*
 * Describes one in-app purchase offer: its SKU, type, owning mandant and trainer, descriptions,
 * price and flags. PageShoppingCartOverview collects every entry's SKU for a product lookup and
 * shows a ViewShoppingCartContainer only for active entries. The container shows strCurrency,
 * strDescShort and dateInsertDate.
 */
using System;


using System.Net.Http;

using System.Reflection.Emit;


namespace norriTo
{
    public class ClassInAppPurchase
    {
        /// <summary>
        /// Each entry's SKU goes into the array that PageShoppingCartOverview passes to
        /// GetProducIntormation, whether or not the entry is active.
        /// </summary>
        public string strUid { get; set; } = "";
        public string strSku { get; set; } = "";

        public ClassUtils.enuIapType IapType { get; set; } = ClassUtils.enuIapType.SubscriptionRenew;

        // used in SubscriptionRenew only
        public int intSubscriptionDurationInMonth { get; set; } = 1;

        public string strMandantUid { get; set; } = "";
        public string strLanguage { get; set; } = "";

        public string strTrainerUid { get; set; } = "";
        public string strTrainerName { get; set; } = "";
        public string strTrainerNameF { get; set; } = "";

        public string strDescShort { get; set; } = "";
        public string strDescLong { get; set; } = "";

        public DateTime dateInsertDate { get; set; } = System.DateTime.ParseExact("01/01/1900", "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);

        public int intSortorder { get; set; }

        /// <summary>
        /// Entries with this false get no container on the overview page.
        /// </summary>
        public bool boolIsActive { get; set; }
        public bool boolIsFree { get; set; }

        public bool boolOwnedByUser { get; set; } // true read to use

        public int intRating { get; set; }

        public double doublePrice { get; set; } // netPrice like 1.99

        /// <summary>
        /// ViewShoppingCartContainer replaces its buy label with this value only when it is longer
        /// than one character.
        /// </summary>
        public string strCurrency { get; set; } = ""; // eg €

        public ClassInAppPurchase()
        {
        }
    }
}
