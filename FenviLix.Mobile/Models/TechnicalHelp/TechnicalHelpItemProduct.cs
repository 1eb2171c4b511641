/*
 * Product entry data whose full store URL is recomputed on each read from a shared base and a
 * relative path.
 */
using FenviLix.Mobile.Helpers;

namespace FenviLix.Mobile.Models.TechnicalHelp
{
    public class TechnicalHelpItemProduct
    {
        public string Title { get; set; }

        public string Description { get; set; }

        public string ImageSource { get; set; }

        public string StoreRelativeUrl { get; set; }

        /// <summary>
        /// The two parts are joined directly, with no separator inserted between them.
        /// </summary>
        public string StoreFullUrl => $"{Constants.BRIRENIA_WEB}{StoreRelativeUrl}";
    }
}
