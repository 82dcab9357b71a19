using System;

namespace WELSAVEL.R2S.Model
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Converts a time from the server (UTC, whether or not it is marked so) to the time zone of the client.
        /// </summary>
        public static DateTime ToClientTime(this DateTime dateTime)
        {
            // A value of unspecified kind is taken as UTC. A value already marked Local is
            // returned unchanged, so it is never shifted twice.
            return dateTime.Kind == DateTimeKind.Local ? dateTime : DateTime.SpecifyKind(dateTime, DateTimeKind.Utc).ToLocalTime();
        }
    }
}
