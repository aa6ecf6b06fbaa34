namespace Pics.Models
{
    /// <summary>
    /// Store product ids of the coin packs offered during the doubled-coin sale.
    /// </summary>
    public class StoreManager
    {
        public enum Purchased
        {
            Default,
            SaleHandful,
            SalePile,
            SaleBag,
            SaleSack,
            SaleChest,
            SaleMountain
        }

        private static readonly string[] Ids =
        {
            null, "coins_sale_handful", "coins_sale_pile", "coins_sale_bag", "coins_sale_sack", "coins_sale_chest",
            "coins_sale_mountain"
        };

        /// <summary>
        /// The product id of the pack, or null for Default, which keeps the button's own product.
        /// </summary>
        public static string PurchasedId(Purchased purchased)
        {
            return Ids[(int) purchased];
        }
    }
}
