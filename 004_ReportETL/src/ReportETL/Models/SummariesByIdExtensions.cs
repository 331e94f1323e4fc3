/*
 * Removes each excluded id from an id-keyed summary dictionary and returns the ids that were
 * actually present. Null arguments throw, and absent ids are skipped.
 */
using System;
using System.Collections.Generic;

using ReportETLConfigure.DB;

namespace ReportETL.Models
{
  public static class SummariesByIdExtensions
  {
    public static List<int> RemoveExcludedInstances(this Dictionary<int, List<SummaryDATA>> summaries, IEnumerable<int> excludedInstanceIds)
    {
      if(summaries == null)
        throw new ArgumentNullException("summaries");
      if(excludedInstanceIds == null)
        throw new ArgumentNullException("excludedInstanceIds");


      List<int> removedInstanceIds = new List<int>();

      foreach(var excludedInstanceId in excludedInstanceIds)
      {
        // Remove returns false for a repeated id, so duplicates are reported once.
        if(summaries.Remove(excludedInstanceId))
          removedInstanceIds.Add(excludedInstanceId);
      }

      return removedInstanceIds;
    }
  }
}
