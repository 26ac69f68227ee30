/*
 * Rounds a decimal with midpoints away from zero: 2.345 to two places gives 2.35, and -2.345 gives
 * -2.35.
 */
using System;

namespace DraviNix.GenericData
{
    public static class ExtensionMethods
    {
        public static decimal Afronden(this decimal Number, int Decimals)
        {
            return Math.Round(Number, Decimals, MidpointRounding.AwayFromZero);
        }
    }
}
