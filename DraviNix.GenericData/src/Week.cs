/*
 * Week numbers use the current culture's calendar, with weeks starting on Monday and week 1 being
 * the first week that has four days in the new year. StartOfWeek returns the Monday at or before
 * the date, at midnight: a Sunday steps back 6 days, a Wednesday 2, and a Monday 0.
 */
using System;
using System.Globalization;

namespace DraviNix.GenericData
{
    public static class Week
    {
        public static int GetCurrentWeek()
        {
            return GetWeek(DateTime.Today);
        }

        public static int GetWeek(DateTime dateTime)
        {
            var currentCulture = CultureInfo.CurrentCulture;
            return currentCulture.Calendar.GetWeekOfYear(dateTime, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
        }

        public static DateTime StartOfWeek(this DateTime dt)
        {
            int diff = ((int)dt.DayOfWeek - 1 + 7) % 7;
            return dt.AddDays(-1 * diff).Date;
        }

    }
}
