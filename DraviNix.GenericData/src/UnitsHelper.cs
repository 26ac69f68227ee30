/*
 * Tells whether a unit is one of the five weight units; null gives false, and the int overload
 * casts without a range check, so codes with no Units member also give false.
 */
using System;
using System.Linq;

namespace DraviNix.GenericData
{
    public class UnitsHelper
    {
        public static bool IsWeight(Units? SelectedUnit)
        {
            if (SelectedUnit == null)
                return false;
            return (
                new Units[] { Units.Gram, Units.DeciGram, Units.HectoGram, Units.KiloGram, Units.Ton}
                ).Contains(SelectedUnit.Value);
        }

        public static bool IsWeight(int SelectedUnit)
        {
            return IsWeight((Units)SelectedUnit);
        }
    }
}
