/*
 * Deletes the listed instances and returns each id's outcome in a CleanupResult.
 */
using System.Collections.Generic;

namespace ReportETLConfigure.Interfaces
{
    using DTOs;

    public interface IReportRepository
    {

        CleanupResult DeleteInstancesCompletely(List<int> instanceIds);
    }
}
