/*
 * Two classes of the same shape, each pairing a product code with a shade code. Their ToString
 * joins the two without a separator, so product AB with shade 12 prints as AB12.
 */
using Xamarin.Forms;
using SQLite;

namespace FenviLix
{
    public class ProductShadeMaster
    {
        #region Public Properties
        public string ProductCode { get; set; }

        
        public string ShadeCode { get; set; }

        #endregion

        public override string ToString()
        {
            return this.ProductCode + this.ShadeCode;
        }
    }

    public class SSProductShadeMaster
    {
        #region Public Properties
        public string ProductCode { get; set; }


        public string ShadeCode { get; set; }
        #endregion

        public override string ToString()
        {
            return this.ProductCode + this.ShadeCode;
        }
    }
}
