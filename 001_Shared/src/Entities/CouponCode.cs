/*
 * Describes a discount code with an optional percentage and a flag named Uses.
 */
namespace Eclipse.Logbook.Entities
{
    public class CouponCode
    {
        public string Code { get; set; }
        public bool Uses { get; set; }
        public decimal? DiscountPercent { get; set; }
    }
}
