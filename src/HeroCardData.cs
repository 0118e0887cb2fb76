/*
 * Holds one hero card's nSN plus its unlock and empty flags.
 */
namespace HotFix
{
    public class HeroCardData
    {
        public int nSN;
        public bool bUnLock;
        public bool bEmpty = false;

    }
}
