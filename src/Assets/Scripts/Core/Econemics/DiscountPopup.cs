/*
 * Holds one discount offer read from JSON. It has the two product IDs, a percentage, an active
 * flag and a date window parsed from dot-separated strings. IsAvailable checks whether the current
 * local time falls inside that window. GetTimeToEnd and GetFormattedTimer give and format the time
 * left using localized format strings.
 */
using System;
using Core.Items;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

namespace Core
{
	public sealed class DiscountData
	{
		private const string FormatCategory = "Menu.";
		/// <summary>
		/// These strings are lookup keys in the "Menu." localization category. The text returned
		/// for each is used as a three-argument composite format.
		/// </summary>
		private const string DayFormatKey  = "{0}d:{1}h:{2}m";
		private const string HourFormatKey = "{0}h:{1}m:{2}s";

        public readonly bool IsActive;
        public readonly DateTime StartDate;
        public readonly DateTime EndDate;
        public readonly string DiscountProductID;
		public readonly string DiscountedProductID;
		public readonly int DiscountPercent;

        /// <summary>
        /// Product models are not part of the JSON constructor and must be set after construction.
        /// </summary>
        public IProductModel DiscountProductModel { get; set; }
        public IProductModel DiscountedProductModel { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="Core.DiscountData"/> class.
		/// </summary>
		[JsonConstructor]
        public DiscountData(string discountProductID,
                            string discountedProductID, 
                            string startDate, string endDate, 
                            bool isActive, int discountPercent)
        {
            this.IsActive = isActive;

            this.DiscountProductID = discountProductID;
            this.DiscountedProductID = discountedProductID;
            this.StartDate = GetDate(startDate);
            this.EndDate = GetDate(endDate);
			this.DiscountPercent = discountPercent;
        }

		/// <summary>
		/// Gets the date.
		/// </summary>
		/// <returns>The date.</returns>
		/// <param name="date">Date.</param>
        private static DateTime GetDate(string date)
        {
			// Parts are day, month and year in that order. Fewer than three parts throws an index
			// error, non-numeric parts throw a FormatException, and the result is midnight of that
			// day.
			string[] fullDate = date.Split('.');

			int day = int.Parse(fullDate[0]);
			int month = int.Parse(fullDate[1]);
			int year = int.Parse(fullDate[2]);

			return new DateTime(year, month, day);
        }

		/// <summary>
		/// Determines whether this instance is available.
		/// </summary>
		/// <returns><c>true</c> if this instance is available; otherwise, <c>false</c>.</returns>
        public bool IsAvailable()
        {
            // The start date is inclusive and the end date exclusive, both compared against local
            // DateTime.Now.
            return DateTime.Compare(DateTime.Now, StartDate) >= 0 && DateTime.Compare(DateTime.Now, EndDate) < 0;
        }

		/// <summary>
		/// Gets the time to end.
		/// </summary>
		/// <returns>The time to end.</returns>
		public TimeSpan GetTimeToEnd()
		{
			// Becomes negative once EndDate has passed.
			return this.EndDate - DateTime.Now;
		}

        public static string GetFormattedTimer(TimeSpan value)
        {
            string format; 
            // Example: 1 day 2 h 30 m has TotalDays 1.1, so it uses the day format with (1, 2,
            // 30). A 5 h 4 m 3 s span uses the hour format with (5, 4, 3), and TotalHours is
            // truncated by the int cast.
            if (value.TotalDays >= 1d)
			{
                format = Localization.GetValueWithinCategory(FormatCategory, DayFormatKey);
                return string.Format(format, (int)value.TotalDays, value.Hours, value.Minutes);
			}
			
            format = Localization.GetValueWithinCategory(FormatCategory, HourFormatKey);
            return string.Format(format, (int)value.TotalHours, value.Minutes, value.Seconds);
        }
    }
}
