/*
 * Voucher data held as three strings, including the discount itself.
 */
namespace FenviLix.Mobile.Models.TechnicalHelp
{
    public class Voucher
    {
        public string Discount { get; set; }
        public string Description { get; set; }
        public string Code { get; set; }
    }
}
