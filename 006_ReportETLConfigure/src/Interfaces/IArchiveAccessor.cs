/*
 * Disposable accessor that lists instance records for a given start and end date.
 */
using System;
using System.Collections.Generic;

namespace ReportETLConfigure.Interfaces
{
    using DTOs;
    using DB;
    public interface IArchiveAccessor:IDisposable
    {
        List<BomInstanceDATA> GetInstances(DateTime startDate, DateTime endDate);
    }
}
