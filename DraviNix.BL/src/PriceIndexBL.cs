/*
 * Returns the price index rate in force on a reference date, read from the master database.
 */
using DraviNix.MasterData;
using DraviNix.GenericData;
using System;
using System.Linq;

namespace DraviNix.BL
{
	public class PriceIndexBL
	{
		public enum PriceIndexModes { MostRecent, FirstInCalendarYear, FirstInMobileYear }

		public static decimal GetPriceIndex(DateTime? date = null, PriceIndexModes PriceIndexMode = PriceIndexModes.MostRecent)
		{
			DraviNixMasterContext context = new DraviNixMasterContext();
			var referenceDate = date ?? DateTime.Today;
			switch (PriceIndexMode)
			{
				case PriceIndexModes.FirstInCalendarYear:
					referenceDate = new DateTime(referenceDate.Year, 1, 1);
					break;
				case PriceIndexModes.FirstInMobileYear:
					// The moving year starts one year back plus a day, so 15 March gives 16 March
					// of the previous year.
					referenceDate = referenceDate.AddYears(-1).AddDays(1);
					break;
			}
			// The newest index dated on or before the reference date wins. If there is none, 100
			// is returned.
			var ind = context.PriceIndexes.OrderByDescending(pi => pi.Date).Where(pi => pi.Date <= referenceDate).FirstOrDefault();
			return ind == null ? 100 : ind.Rate;
		}
	}
}
