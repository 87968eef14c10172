/*
 * Gives each game type a fixed integer from 0 to 4, so a stored number keeps its meaning if
 * members are reordered.
 */
namespace launcher.Core.Enums
{
    internal enum E_GameType
    {
        eGTA_SA = 0,
        eGTA_CRe = 1,
        eGTA_CR7 = 2,
        eGTARmr = 3,
        eGTAAz = 4
    }
}
