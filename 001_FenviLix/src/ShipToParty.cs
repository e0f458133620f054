/*
 * Holds a ship-to party's address, name and code strings.
 */
namespace FenviLix
{
        public class ShipToParty
        {
            public string address { get; set; }
            public string name { get; set; }
            public string shipToParty { get; set; }
        }
}
