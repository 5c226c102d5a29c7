/*
 * Renders stored UTC times as local "day.month.year hour:minute" text; the nullable form gives an
 * empty string for null.
 */
using System;

namespace briberia.Core
{
    public static class DateTimeExtensions
    {
        public const string Format = "dd.MM.yyyy HH:mm";

        public static string FromUTCToLocalFormattedString(this DateTime utc)
        {
            // SpecifyKind makes ToLocalTime treat the value as UTC even when its Kind is
            // Unspecified or Local.
            return DateTime.SpecifyKind(utc, DateTimeKind.Utc).ToLocalTime().ToString(Format);
        }

        public static string FromUTCNullableToLocalFormattedString(this DateTime? utc)
        {
            return utc?.FromUTCToLocalFormattedString() ?? "";
        }
    }
}
