/*
 * Shade record holding code, name, alias and an active marker, all as strings; it prints as code,
 * a space, then alias.
 */
namespace FenviLix.Models.OrderBooking
{
	public class SSShade
	{
        public string SHADECODE { get; set; }
        public string SHADENAME { get; set; }
        public string SHADEALIAS { get; set; }
        public string SHADE_ACTIVE { get; set; }

        public override string ToString()
        {
            return SHADECODE + " " + SHADEALIAS;
        }
    }
}
