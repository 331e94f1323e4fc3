/*
 * Reads and writes the transformation section of the configuration: a sampling interval plus lists
 * of performance counters and instances to exclude. The constructor picks each targets group by
 * the text of its meta child, which must equal a TransType name. When a group is absent it falls
 * back to the default interval or an empty list. Serialize writes the current Interval, EPCs and
 * EBomIns into a new element, so parsing and then serializing gives a normalized layout.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;
using System.Data;
using System.Data.SqlClient;
using ReportETLConfigure.Log;
using ReportETLConfigure.LIB;
using ReportETLConfigure.DB;
using ReportETLConfigure.ETL.Item;


namespace ReportETLConfigure.ETL
{
    /// <summary>
    /// task subject to apply transaction
    /// 
    /// <transformation>
    ///     <targets> # sampling
    ///         <kind>SamplingPeriod</kind>
    ///         <and>Day|Week|Month</and>
    ///     </targets>
    ///     <targets> # exclus instance
    ///         <kind>BomInstance</kind>
    ///         <target>
    ///             <kind><kind><!-- BomInstance -->
    ///             <object>InstanceId</object>
    ///             <value>{counter value}</value> # set instance id 
    ///         </target>
    ///         <target> ....
    ///     </targets>
    ///     <targets> # exclus counter
    ///         <kind>PerformanceCounter</kind>
    ///         <target>
    ///             <kind><kind><!-- PerformanceCounter -->
    ///             <object>\LogicalDisk(_Total)\Disk Bytes/sec/object>
    ///             <value>{counter value}</value>
    ///         </target>
    ///         <target> ...
    ///     </targets>
    /// </transformation>
    /// </summary>
    public class Transformation
    {
        #region enum
        public enum TransType
        {
            Invalid = 0,
            SamplingUnit,
            ExclusBomInstances,
            ExclusPerformanceCounter
        }
        #endregion enum
        #region properties
        /// <summary>
        /// Kept as passed to the constructor; Serialize builds from the properties and does not
        /// read it.
        /// </summary>
        protected XElement conf;
        public TransType TType { get; private set; }
        public SamplingInterval Interval { get; private set; }
        /// <summary>
        /// exclus PerformanceCounters before aggregation
        /// </summary>
        public List<PerfCounter> EPCs { get; private set; }
        /// <summary>
        /// exclus Instances by aggregation
        /// </summary>
        public List<BomInstance> EBomIns { get; private set; }
        #endregion properties

        #region constructor
        /// <summary>
        /// called by enumItems()
        /// </summary>
        public Transformation()
            : this( new XElement(
                    BomETLConfigure.PTransformation
                )
            )
        {
        }

        /// <summary>
        /// called by ETLConfigure class
        /// </summary>
        /// <param name="xe"></param>
        public Transformation(XElement xe)
        {
            this.conf = xe;
            // Each lookup uses SingleOrDefault, so two targets groups with the same meta text
            // throw InvalidOperationException, and a targets element with no meta child throws
            // when its Value is read. Groups whose meta text matches none of the names searched
            // for are ignored.
            XElement sum;

            // get sampling interval
            sum = conf.Elements(BomETLConfigure.PTargets).Where(r => r.Element(BomETLConfigure.PMeta).Value.Equals(TransType.SamplingUnit.ToString())).SingleOrDefault();
            // With no SamplingUnit group, the shared default interval is used.
            if(sum != null)
            {   Interval = new SamplingInterval(sum);
            }
            else
            {   Interval = SamplingInterval.DefaultInterval;
            }

            // exclus counters
            sum = conf.Elements(BomETLConfigure.PTargets)
                .Where(r => r.Element(BomETLConfigure.PMeta).Value.Equals(TransType.ExclusPerformanceCounter.ToString())).SingleOrDefault();

            // Every target child of the group becomes a PerfCounter; a group with no target
            // children gives an empty list.
            if (sum != null)
            {   EPCs = sum.Elements(BomETLConfigure.PTarget).Select(r => new PerfCounter(r, true)).ToList();
            }
            else
            {   EPCs = new List<PerfCounter>();
            }

            // exclus instances
            sum = conf.Elements(BomETLConfigure.PTargets)
                .Where(r => r.Element(BomETLConfigure.PMeta).Value.Equals(TransType.ExclusBomInstances.ToString())).SingleOrDefault();
            if (sum != null)
            {   EBomIns = sum.Elements(BomETLConfigure.PTarget).Select(r => new BomInstance(r)).ToList();
            }
            else
            {   EBomIns = new List<BomInstance>();
            }
        }
        #endregion constructor

        #region method
        /// <summary>
        /// Output order is the interval, then the excluded counters, then the excluded instances.
        /// Both exclusion groups are written even when their lists are empty, and the constructor
        /// reads them back as empty lists.
        /// </summary>
        public XElement Serialize()
        {
            Logger.Instance.Trace("");
            XElement transformation;
            // make base element
            transformation = new XElement(BomETLConfigure.PTransformation);

            // sampling unit
            transformation.Add(Interval.Serialize());
            
            // exclus counters
            XElement o = new XElement(BomETLConfigure.PTargets);
            // The meta text is the enum name, which is exactly what the constructor searches for.
            o.Add(new XElement(BomETLConfigure.PMeta, TransType.ExclusPerformanceCounter.ToString()));
            foreach (var counter in this.EPCs)
            {   o.Add(counter.Serialize());
            }
            transformation.Add(o);
            
            // exclus instances
            XElement ins = new XElement(BomETLConfigure.PTargets);
            ins.Add(new XElement(BomETLConfigure.PMeta, TransType.ExclusBomInstances.ToString()));
            foreach (var bi in this.EBomIns)
            {   ins.Add(bi.Serialize());
            }
            transformation.Add(ins);

            return transformation;
        }
        #endregion method
    }
}
