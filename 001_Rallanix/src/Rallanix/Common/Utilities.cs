using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace Rallanix.Common
{
    /// <summary>
    /// Parsing and format helpers for the service answers, and the field validators.
    /// </summary>
    public static class Utilities
    {
        private static readonly Random random = new Random();

        /// <summary>
        /// Reads an XML number; a missing or invalid value gives 0.
        /// </summary>
        public static double ConvertDouble(this string value)
        {
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double result) ? result : 0;
        }

        /// <summary>
        /// Reads an XML date or date-time; a missing or invalid value gives DateTime.MinValue.
        /// </summary>
        public static DateTime ParseDate(this string value)
        {
            return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime result) ? result : DateTime.MinValue;
        }

        /// <summary>
        /// Reads an XML integer; a missing or invalid value gives 0.
        /// </summary>
        public static long SaveInt64(string value)
        {
            return long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out long result) ? result : 0;
        }

        public static string DateFormat(DateTime date)
        {
            return date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        public static bool IsNumber(string value)
        {
            return !string.IsNullOrEmpty(value) && value.All(char.IsDigit);
        }

        public static bool IsValidEmail(string value)
        {
            return !string.IsNullOrWhiteSpace(value)
                && Regex.IsMatch(value, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        /// <summary>
        /// A phone-sized screen, which shows two catalog columns instead of four.
        /// </summary>
        public static bool IsSmallDevice()
        {
            return Device.Idiom != TargetIdiom.Tablet;
        }

        public static string RandomDigits(int length)
        {
            lock (random)
                return new string(Enumerable.Range(0, length).Select(_ => (char)('0' + random.Next(10))).ToArray());
        }
    }
}
