/*
 * Holds sale entries and parses their day.month.year strings into DateTime values. A sale is
 * available from the start of StartDate up to, but not including, the start of EndDate. The
 * remaining time is formatted through localized templates.
 */
using System;
using UnityEngine;

namespace GALMEZA.StoreSale
{
    public sealed class SaleConfigStorage
    {
        public SaleConfig[] ActionSurvival;
    }

    public sealed class SaleConfig
    {
        private const string FormatCategory = "Menu.";
        private const string DayFormatKey = "{0}d:{1}h:{2}m";
        private const string HourFormatKey = "{0}h:{1}m:{2}s";

        public string SKU;
        public bool Active;

        public DateTime StartDate;
        public DateTime EndDate;

        public SaleConfig(string sku, string active, string startDate, string endDate)
        {
            SKU = sku;
            // Only the exact string "1" makes the sale active.
            Active = active == "1";
            StartDate = GetDate(startDate);
            EndDate = GetDate(endDate);
        }

        private DateTime GetDate(string date)
        {
            // Expects three dot-separated numbers in day, month, year order; fewer parts or
            // non-numeric parts throw.
            string[] numbers = date.Split('.');

            int day = int.Parse(numbers[0]);
            int month = int.Parse(numbers[1]);
            int year = int.Parse(numbers[2]);

            return new DateTime(year, month, day);
        }

        public bool IsAvailable()
        {
            // Compares against local time; the start is inclusive and the end exclusive.
            return DateTime.Compare(DateTime.Now, StartDate) >= 0 &&
                DateTime.Compare(DateTime.Now, EndDate) < 0;
        }

        public TimeSpan GetTimeToEnd()
        {
            return EndDate - DateTime.Now;
        }

        public static string GetFormattedTimer(TimeSpan value)
        {
            string key;
            // At one day or more, shows days, hours and minutes, so 26.5 hours gives Days 1, Hours
            // 2, Minutes 30; below that, it shows hours, minutes and seconds.
            if (value.TotalDays >= 1)
            {
                // The key constant is looked up in the Menu category, and the returned text is
                // used as the format string.
                key = Localization.GetValueWithinCategory(FormatCategory, DayFormatKey);
                return string.Format(key, value.Days, value.Hours, value.Minutes);
            }
            else
            {
                key = Localization.GetValueWithinCategory(FormatCategory, HourFormatKey);
                return string.Format(key, value.Hours, value.Minutes, value.Seconds);
            }
        }
    }
}
