/*
 * SQLite row type keyed by PRODUCTCODE; ToString shows the code and alias separated by a space.
 */
using SQLite;

namespace FenviLix
{
    public class Product
    {
        [PrimaryKey]
        public string PRODUCTCODE { set; get; }
        public string PRODUCTALIAS { set; get; }

        public override string ToString()
        {
            return PRODUCTCODE + " " + PRODUCTALIAS;
        }
    }
}
