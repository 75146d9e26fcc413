using System;

namespace Expand.Extensions
{
    /// <summary>
    /// Australian financial year helpers: the year runs 1 July to 30 June.
    /// </summary>
    public static class DateExtensionModule
    {
        /// <summary>
        /// The financial year of the date, labelled by its end year: 1 Jul 2023 to 30 Jun 2024 is 2024.
        /// </summary>
        public static int FinancialYear(DateTime d)
        {
            return d.Month >= 7 ? d.Year + 1 : d.Year;
        }

        /// <summary>
        /// The 1-based week of the financial year, counted in 7-day steps from 1 July.
        /// </summary>
        public static int FinancialYearWeek(DateTime d)
        {
            DateTime start = new DateTime(FinancialYear(d) - 1, 7, 1);
            return (d.Date - start).Days / 7 + 1;
        }
    }
}
