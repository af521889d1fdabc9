using System;

namespace Manhattan
{
    /// <summary>
    /// Native times are whole seconds since the Unix epoch, as in Progress.
    /// </summary>
    internal static class Epoch
    {
        internal static DateTime DateTimeFromUInt64(ulong i_seconds)
        {
            return DateTime.UnixEpoch.AddSeconds(i_seconds);
        }
    }
}
