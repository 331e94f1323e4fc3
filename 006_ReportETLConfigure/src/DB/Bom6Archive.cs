using System;
using System.Collections.Generic;
using ReportETLConfigure.Interfaces;

namespace ReportETLConfigure.DB
{
    /// <summary>
    /// Reads the archive database (bom6_archive): instances, monitor items, collected values and
    /// inventories.
    /// </summary>
    public class Bom6Archive : ArchiveAccessor, IArchiveAccessor
    {
        public Bom6Archive(ReportETLConfigure.ETL.ConnectionInfo ci)
            : base(ci.Server, ci.Name, ci.UserPlain, ci.PassPlain,
                   ci.DbConTimeOut, ci.DbConRetryCnt, ci.DbConRetryInt, ci.DbCmdTimeOut,
                   ci.TrustedCon, ci.Pooling, ci.MaxPoolSize, ci.MinPoolSize)
        {
        }

        public List<BomInstanceDATA> GetInstances(DateTime startDate, DateTime endDate)
        {
            var instances = new List<BomInstanceDATA>();
            if (!GetInstances(startDate, endDate, ref instances))
            {
                throw new InvalidOperationException(LastErrorMsg);
            }

            return instances;
        }
    }
}
