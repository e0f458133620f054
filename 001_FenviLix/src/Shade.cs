/*
 * Plain data holder for a shade record; ToString gives the code and alias, e.g. code S1 with alias
 * Red shows as S1 Red.
 */
namespace FenviLix
{
    public class Shade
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
