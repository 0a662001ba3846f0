/*
 * A voucher with its code, title, optional expiration and a catalog of prizes. Each PrizeCatalog
 * wraps one Prize. The nested Prize, Category and Flag types are separate from the namespace-level
 * types with similar roles. A reference to Flag inside VoucherList resolves to the nested Flag,
 * because C# looks up nested types before namespace members.
 */
using System;
using System.Collections.Generic;

namespace Rallanix.WSClient.Model
{
    public class VoucherList
    {
        public long Id { get; set; }
        /// <summary>
        /// A string, the same type as ExchangePrizesRQ.VoucherCode.
        /// </summary>
        public string VoucherCode { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Nullable, so a null value is distinct from DateTime.MinValue.
        /// </summary>
        public DateTime? ExpirationDate { get; set; }
        /// <summary>
        /// Null until assigned. Each entry holds exactly one Prize reference.
        /// </summary>
        public List<PrizeCatalog> PrizeCatalogList { get; set; }

        #region Classes
        public class PrizeCatalog
        {
            public Prize Prize { get; set; }
        }

        /// <summary>
        /// Has fields similar to PrizeCustomer, without currency, rating, images or promotion.
        /// </summary>
        public class Prize
        {
            public long Id { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public double Points { get; set; }
            public double MoneyValue { get; set; }
            public int Stock { get; set; }
            public int MaxToExchange { get; set; }
            public string PrizeCode { get; set; }
            public Category Category { get; set; }
            /// <summary>
            /// Refers to VoucherList.Flag, not to the Flag type declared beside Operator.
            /// </summary>
            public Flag Flags { get; set; }
            public string PathImage { get; set; }
            public string PathImageAbsolute { get; set; }
            public DateTime IssueDate { get; set; }
            /// <summary>
            /// ForeignId is a double, while Id and IdCatalog are longs.
            /// </summary>
            public double ForeignId { get; set; }
            public long IdCatalog { get; set; }
            public double MinimunPointsEP { get; set; }
            public double ShippingCostLocal { get; set; }
            public double ShippingCostForeign { get; set; }
        }

        /// <summary>
        /// Has the same fields as PrizeCategory, but with no flags and no picker support.
        /// </summary>
        public class Category
        {
            public long Id { get; set; }
            public string Description { get; set; }
            public long IdFather { get; set; }
            public int Order { get; set; }
            public string ImageFile { get; set; }
        }

        /// <summary>
        /// Adds Seasonal to the CustomerPrizeFlag fields.
        /// </summary>
        public class Flag
        {
            public bool Enabled { get; set; }
            /// <summary>
            /// Spelled Mixedpayment here and MixedPayment in CustomerPrizeFlag, so code that
            /// matches by name must use each spelling.
            /// </summary>
            public bool Mixedpayment { get; set; }
            public bool OnlyMoneyToPay { get; set; }
            public bool OutstandingPrize { get; set; }
            public bool Seasonal { get; set; }
        }
        #endregion
    }
}
