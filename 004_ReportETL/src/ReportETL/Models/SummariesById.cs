/*
 * Named dictionary type mapping an integer id to its list of SummaryDATA, with a copying
 * constructor.
 */
using System.Collections.Generic;

using ReportETLConfigure.DB;

namespace ReportETL.Models
{
  public class SummariesById : Dictionary<int, List<SummaryDATA>>
  {
    public SummariesById()
    {
    }

    public SummariesById(IDictionary<int, List<SummaryDATA>> dictionary)
         : base(dictionary)
    {
    }
  }
}
