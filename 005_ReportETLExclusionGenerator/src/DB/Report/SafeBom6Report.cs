/*
 * Wraps the Bom6Report base so that disposing it, as a using block does, calls Close(true) before
 * the base Dispose.
 */
using System;
using ReportETLConfigure.DB;
using ReportETLConfigure.ETL;

namespace ReportETLExclusionGenerator.DB.Report
{
    public class SafeBom6Report : Bom6Report, IDisposable
    {
        public SafeBom6Report(DateTime exe_time, ConnectionInfo ci) : base(exe_time, ci) 
        {
        }

        public override void Dispose()
        {
            base.Close(true);
            base.Dispose();
        }
    }
}
