/*
 * Turns a level name into a Logger.Level by an exact, case-sensitive comparison with each enum
 * name.
 */
using System;

namespace ReportETLConfigure.Log
{
    internal static class Extensions
    {
        public static Logger.Level Parse(this string lvs)
        {
            // None is only a starting value; every branch below either assigns a level or throws.
            Logger.Level lv = Logger.Level.None;
            if (Logger.Level.Error.ToString().Equals(lvs))
            {
                lv = Logger.Level.Error;
            }
            else if (Logger.Level.Warn.ToString().Equals(lvs))
            {
                lv = Logger.Level.Warn;
            }
            else if (Logger.Level.Trace.ToString().Equals(lvs))
            {
                lv = Logger.Level.Trace;
            }
            else if (Logger.Level.Info.ToString().Equals(lvs))
            {
                lv = Logger.Level.Info;
            }
            else if (Logger.Level.Debug.ToString().Equals(lvs))
            {
                lv = Logger.Level.Debug;
            }
            else if (Logger.Level.None.ToString().Equals(lvs))
            {
                lv = Logger.Level.None;
            }
            else
            {
                // Any other text, including "debug", an empty string or null, throws
                // NotImplementedException carrying that text instead of falling back to None.
                throw new NotImplementedException(lvs);
            }
            return lv;
        }
    }
}
