/*
 * Wraps int.TryParse and DateTime.TryParse as string extensions that return success and hand back
 * the parsed value through an out parameter.
 */
using System;

namespace ReportETLConfigure.LIB
{
    public static class Extensions
    {
        public static bool ToInt(this string s, out int n)
        {
            return int.TryParse(s, out n);
        }
        public static bool ToDateTime(this string s, out DateTime d)
        {
            return DateTime.TryParse(s, out d);
        }
    }
}
