/*
 * Integer rank codes for titles, from Baronny at 0 up to RoyalDomain at 5.
 */
namespace Elements
{
    public class Title
    {
        public const int Baronny = 0;
        public const int Viscounty = 1;
        public const int County = 2;
        public const int Marquisate = 3;
        public const int Dutchy = 4;
        public const int RoyalDomain = 5;


    }
}
