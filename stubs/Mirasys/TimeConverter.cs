// Part of the Mirasys gateway stand-in (see GatewaySite.cs): frame times are ms since 1970, UTC.
using System;

namespace Mirasys.Clients.Gateway.SDK.Utility
{
    public static class TimeConverter
    {
        static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static long ToUtcTime(DateTime time)
        {
            return (long)(time.ToUniversalTime() - Epoch).TotalMilliseconds;
        }

        public static DateTime ToDateTime(long utcTime)
        {
            return Epoch.AddMilliseconds(utcTime);
        }
    }
}
