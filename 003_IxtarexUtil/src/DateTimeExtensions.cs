/*
 * Two static classes each keep a DateTime epoch field, and DateTimeExtension also holds an ISO
 * 8601 style pattern with quoted literal separators.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Util
{
    public static class DateTimeUtil
    {
        static DateTime epoch;
    }

    public static class DateTimeExtension
    {
        static DateTime epoch;
        public const string Iso8601Format = "yyyy'-'MM'-'dd' 'HH':'mm':'ss'Z'";
    }
}
