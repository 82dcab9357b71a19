#nullable enable
using System;
using System.Globalization;

namespace WELSAVEL.R2S.Model.Tags
{
    /// <summary>
    /// The "g" pattern is the short date followed by the short time, so seconds are dropped.
    /// </summary>
    public static class FormatHelper
    {
        /// <summary>
        /// Formats a UTC time as the client's local date and time, in the current culture's short form.
        /// </summary>
        public static string GetLocalTimeString(DateTime utcDateTime) => utcDateTime.ToClientTime().ToString("g", CultureInfo.CurrentCulture);
    }
}
