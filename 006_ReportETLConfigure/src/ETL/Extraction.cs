/*
 * Holds the extraction part of an ETL configuration. It reads one XML element into connection
 * details, a base date, a sampling interval and a single flat list of collection targets, and it
 * writes the same shape back out. The constructor finds each target category as a PTargets child
 * whose PMeta text names that category. It builds one item per PTarget child and appends the items
 * to TargetItems in a fixed category order. The typed Target* properties filter that shared list
 * by runtime type on every read, and Equals, the Get*List builders and Serialize all work through
 * those filtered views, while SetParam adjusts the list and interval against a Transformation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Item = ReportETLConfigure.ETL.Item;

namespace ReportETLConfigure.ETL
{
    /// <summary>
    /// Connection handling comes from ConnectionInfo, whose constructor reads the same element
    /// before this class reads its own children.
    /// </summary>
    public class Extraction : ConnectionInfo
    {
        /// <summary>
        /// Holds the source element, stored only after the constructor has confirmed that its name
        /// is PExtraction; the parameterless constructor's generated element ends up here as well.
        /// </summary>
        public XElement Conf { get; private set; }

        /// <summary>
        /// Single store for the targets of every category. Each typed view below is derived from
        /// it, so changing this list is the only way to change what those views return. Replacing
        /// it with null through the public setter makes the LINQ calls in those views throw
        /// ArgumentNullException.
        /// </summary>
        public List<ETLItem> TargetItems { get; set; }


        /// <summary>
        /// Returns a fresh list of the PerfCounter entries in TargetItems, kept in their stored
        /// order; the `is` test also matches subclasses. Because the list is rebuilt on each read,
        /// adding to or removing from the returned list leaves TargetItems unchanged. An absent
        /// category yields an empty list, not null.
        /// </summary>
        public List<PerfCounter> TargetPCs
        { get
            { if (!this.TargetItems.Where(r => r is PerfCounter).Count().Equals(0))
              { return this.TargetItems.Where(r => r is PerfCounter).Select(r => r as PerfCounter).ToList(); }
              return new List<PerfCounter>(); } }

        /// <summary>
        /// Same type filter as TargetPCs, applied to EventLog entries.
        /// </summary>
        public List<EventLog> TargetELs
        { get
            { if (!this.TargetItems.Where(r => r is EventLog).Count().Equals(0))
              { return this.TargetItems.Where(r => r is EventLog).Select(r => r as EventLog).ToList(); }
              return new List<EventLog>(); } }

        /// <summary>
        /// Ping entries. Each read scans TargetItems once for the count and again for the copy.
        /// </summary>
        public List<Ping> TargetPings
        { get
            { if (!this.TargetItems.Where(r => r is Ping).Count().Equals(0))
              { return this.TargetItems.Where(r => r is Ping).Select(r => r as Ping).ToList(); }
              return new List<Ping>(); } }

        /// <summary>
        /// NetworkInterface entries, returned as a new list on every access.
        /// </summary>
        public List<NetworkInterface> TargetNics
        { get
            { if (!this.TargetItems.Where(r => r is NetworkInterface).Count().Equals(0))
              { return this.TargetItems.Where(r => r is NetworkInterface).Select(r => r as NetworkInterface).ToList(); }
              return new List<NetworkInterface>(); } }

        /// <summary>
        /// NetworkAdapter here is the Item-namespace type chosen through the using alias. Its
        /// entries are loaded by TargetItemAdd rather than by an inline loop in the constructor.
        /// </summary>
        public List<Item.NetworkAdapter> TargetNetworkAdapters
        { get
            { if (!this.TargetItems.Where(r => r is Item.NetworkAdapter).Count().Equals(0))
              { return this.TargetItems.Where(r => r is Item.NetworkAdapter).Select(r => r as Item.NetworkAdapter).ToList(); }
              return new List<Item.NetworkAdapter>(); } }

        /// <summary>
        /// AllProc entries, filtered the same way.
        /// </summary>
        public List<AllProc> TargetAllProc
        { get
            { if (!this.TargetItems.Where(r => r is AllProc).Count().Equals(0))
              { return this.TargetItems.Where(r => r is AllProc).Select(r => r as AllProc).ToList(); }
              return new List<AllProc>(); } }

        /// <summary>
        /// Disk entries.
        /// </summary>
        public List<Disk> TargetDisk
        { get
            { if (!this.TargetItems.Where(r => r is Disk).Count().Equals(0))
              { return this.TargetItems.Where(r => r is Disk).Select(r => r as Disk).ToList(); }
              return new List<Disk>(); } }

        /// <summary>
        /// LinuxDisk entries.
        /// </summary>
        public List<LinuxDisk> TargetLinuxDisk
        { get
            { if (!this.TargetItems.Where(r => r is LinuxDisk).Count().Equals(0))
              { return this.TargetItems.Where(r => r is LinuxDisk).Select(r => r as LinuxDisk).ToList(); }
              return new List<LinuxDisk>(); } }

        /// <summary>
        /// LinuxNetworkInterface entries.
        /// </summary>
        public List<LinuxNetworkInterface> TargetLinuxNic
        { get
            { if (!this.TargetItems.Where(r => r is LinuxNetworkInterface).Count().Equals(0))
              { return this.TargetItems.Where(r => r is LinuxNetworkInterface).Select(r => r as LinuxNetworkInterface).ToList(); }
              return new List<LinuxNetworkInterface>(); } }

        /// <summary>
        /// LinuxTextLog entries.
        /// </summary>
        public List<LinuxTextLog> TargetLinuxTLs
        { get
            { if (!this.TargetItems.Where(r => r is LinuxTextLog).Count().Equals(0))
              { return this.TargetItems.Where(r => r is LinuxTextLog).Select(r => r as LinuxTextLog).ToList(); }
              return new List<LinuxTextLog>(); } }

        /// <summary>
        /// LinuxDiskStress entries.
        /// </summary>
        public List<LinuxDiskStress> TargetLinuxDiskStress
        { get
            { if (!this.TargetItems.Where(r => r is LinuxDiskStress).Count().Equals(0))
              { return this.TargetItems.Where(r => r is LinuxDiskStress).Select(r => r as LinuxDiskStress).ToList(); }
              return new List<LinuxDiskStress>(); } }

        /// <summary>
        /// VMEvtlog entries, which the constructor builds through VMEvtlog.Parse.
        /// </summary>
        public List<VMEvtlog> TargetVMELs
        { get
            { if (!this.TargetItems.Where(r => r is VMEvtlog).Count().Equals(0))
              { return this.TargetItems.Where(r => r is VMEvtlog).Select(r => r as VMEvtlog).ToList(); }
              return new List<VMEvtlog>(); } }

        /// <summary>
        /// VMPerf entries.
        /// </summary>
        public List<VMPerf> TargetVMPerfs
        { get
            { if (!this.TargetItems.Where(r => r is VMPerf).Count().Equals(0))
              { return this.TargetItems.Where(r => r is VMPerf).Select(r => r as VMPerf).ToList(); }
              return new List<VMPerf>(); } }

        /// <summary>
        /// VMStorage entries.
        /// </summary>
        public List<VMStorage> TargetVMStrgs
        { get
            { if (!this.TargetItems.Where(r => r is VMStorage).Count().Equals(0))
              { return this.TargetItems.Where(r => r is VMStorage).Select(r => r as VMStorage).ToList(); }
              return new List<VMStorage>(); } }

        /// <summary>
        /// VMTasklog entries.
        /// </summary>
        public List<VMTasklog> TargetVMTasklogs
        { get
            { if (!this.TargetItems.Where(r => r is VMTasklog).Count().Equals(0))
              { return this.TargetItems.Where(r => r is VMTasklog).Select(r => r as VMTasklog).ToList(); }
              return new List<VMTasklog>(); } }

        /// <summary>
        /// OtherItem entries, the catch-all category that is loaded last.
        /// </summary>
        public List<OtherItem> TargetOthers
        { get
            { if (!this.TargetItems.Where(r => r is OtherItem).Count().Equals(0))
              { return this.TargetItems.Where(r => r is OtherItem).Select(r => r as OtherItem).ToList(); }
              return new List<OtherItem>(); } }



        /// <summary>
        /// The constructor sets this either from the base-date group or from a default BaseDate, so
        /// it is non-null after construction unless the public setter replaces it. BaseDate,
        /// Equals, GetHashCode and Serialize all dereference it.
        /// </summary>
        public BaseDate BD { get; set; }

        /// <summary>
        /// Reads BD.Date on each access; no separate copy of the date is kept.
        /// </summary>
        public DateTime BaseDate
        { get { return this.BD.Date; } }

        
        //サンプリング間隔　
        public SamplingInterval Interval { get; private set; }





        /// <summary>
        /// Builds a minimal PExtraction element whose only child is a PConInfo holding a PMeta from
        /// application settings, then runs the XML constructor on it. With no PTargets children,
        /// every category lookup finds nothing. The result has a default BaseDate,
        /// SamplingInterval.DefaultInterval and an empty TargetItems.
        /// </summary>
        public Extraction()
        : this(new XElement(BomETLConfigure.PExtraction,
                            new XElement(ConnectionInfo.PConInfo,
                                         new XElement(BomETLConfigure.PMeta,
                                                      Properties.Settings.Default.PMetaBomArchive))))
        { }

        /// <summary>
        /// Generic version of the per-category loading that the constructor does inline. It finds
        /// the single PTargets group whose PMeta text equals metaDataName and appends one T for
        /// each PTarget child. T is built through reflection on a constructor that takes only an
        /// XElement, whereas the inline loaders pass a second false argument.
        /// </summary>
        private void TargetItemAdd<T>(string metaDataName)
            where T : ETLItem
        {
            // SingleOrDefault gives null when no group matches and throws
            // InvalidOperationException when two groups share the name. A PTargets without a PMeta
            // child makes the Value access throw NullReferenceException.
            XElement targets
                = this.Conf.Elements(BomETLConfigure.PTargets)
                           .Where(r => r.Element(BomETLConfigure.PMeta).Value.Equals(metaDataName))
                           .SingleOrDefault();

            // A missing group is not an error; the category simply contributes no items.
            if (targets != null)
            {
                Type t = typeof(T);
                // GetConstructor returns null when T has no public instance constructor with
                // exactly one XElement parameter.
                System.Reflection.ConstructorInfo ctor = t.GetConstructor(new Type[] { typeof(XElement) });
                if (ctor == null)
                {
                    // This is raised only when a matching group exists. A type without the
                    // constructor therefore goes unnoticed until a configuration actually contains
                    // that category.
                    throw new NotSupportedException("コンストラクタが定義されていません");
                }
                // Every item is built before any is added, so if one construction throws,
                // TargetItems gets none of this category's items. ctor.Invoke wraps such an
                // exception in TargetInvocationException.
                List<T> targetItems = targets.Elements(BomETLConfigure.PTarget)
                                        .Select(r => (T)ctor.Invoke(new object[] {r}))
                                        .ToList();
                foreach (T targetItem in targetItems)
                {
                    this.TargetItems.Add(targetItem);
                }
            }
        }
        
        /// <summary>
        /// base(xe) runs before this body. ConnectionInfo therefore reads xe before the name check
        /// below, and a wrongly named element reaches the base constructor before
        /// InvalidProgramException is raised with the expected name as its message.
        /// </summary>
        public Extraction(XElement xe)
        : base(xe)
        {
            // Created before the name check so that the category loaders below always have a list
            // to append to.
            this.TargetItems = new List<ETLItem>();

            // Conf is assigned only on a name match; everything below reads from Conf.
            if (xe.Name.Equals(BomETLConfigure.PExtraction))
            { this.Conf = xe; }
            else
            { throw new System.InvalidProgramException(BomETLConfigure.PExtraction.ToString()); }

            //サンプリング元
            XElement targets = this.Conf.Element(BomETLConfigure.PMeta);
            // A missing PMeta child leaves the inherited Meta as the base constructor set it.
            if (targets != null)
            { this.Meta = targets.Value; }

            //集計基準日
            targets = this.Conf.Elements(BomETLConfigure.PTargets)
                               .Where(r => r.Element(BomETLConfigure.PMeta).Value.Equals(BomETLConfigure.CBaseDate))
                               .SingleOrDefault();

            // Without a base-date group a default BaseDate is used, so BD is never null when the
            // constructor finishes.
            if (targets != null)
            { this.BD = new BaseDate(targets); }
            else
            { this.BD = new BaseDate(); }

            //サンプリング間隔
            targets = this.Conf.Elements(BomETLConfigure.PTargets)
                               .Where(r => r.Element(BomETLConfigure.PMeta).Value.Equals(BomETLConfigure.CSamplingUnit))
                               .SingleOrDefault();

            // Without a sampling-unit group, SamplingInterval.DefaultInterval is assigned, so
            // Interval is set on every path through the constructor.
            if (targets != null)
            { this.Interval = new SamplingInterval(targets); }
            else
            { this.Interval = SamplingInterval.DefaultInterval; }


            //サンプリング対象 MARK: パフォーマンスカウンター
            targets = this.Conf.Elements(BomETLConfigure.PTargets)
                               .Where(r => r.Element(BomETLConfigure.PMeta).Value.Equals(BomETLConfigure.CPerfCounter))
                               .SingleOrDefault();

            // The PerfCounter group is optional. When present, each PTarget child becomes one
            // PerfCounter built with false as its second argument. Each later category appends
            // after this one, so TargetItems follows the category order of this constructor.
            if (targets != null)
            { 
                // ToList materialises every item before the loop, so a failing construction adds
                // none of this group.
                foreach (PerfCounter targetItem in targets.Elements(BomETLConfigure.PTarget)
                                                          .Select(r => new PerfCounter(r, false))
                                                          .ToList())
                {
                    this.TargetItems.Add(targetItem);
                }
            }

            //サンプリング対象 MARK: イベントログ
            targets = this.Conf.Elements(BomETLConfigure.PTargets)
                               .Where(r => r.Element(BomETLConfigure.PMeta).Value.Equals(BomETLConfigure.CEventLog))
                               .SingleOrDefault();

            // Event-log targets go in after perf counters, using the same optional-group lookup.
            if (targets != null)
            { 
                foreach (EventLog targetItem in targets.Elements(BomETLConfigure.PTarget)
                                                       .Select(r => new EventLog(r, false))
                                                       .ToList())
                {
                    this.TargetItems.Add(targetItem);
                }
            }

            //サンプリング対象 MARK: ping
            targets = this.Conf.Elements(BomETLConfigure.PTargets)
                               .Where(r => r.Element(BomETLConfigure.PMeta).Value.Equals(BomETLConfigure.CPing))
                               .SingleOrDefault();

            // Ping targets; a duplicated ping group makes SingleOrDefault throw here.
            if (targets != null)
            { 
                foreach (Ping targetItem in targets.Elements(BomETLConfigure.PTarget)
                                                   .Select(r => new Ping(r, false))
                                                   .ToList())
                {
                    this.TargetItems.Add(targetItem);
                }
            }

            //サンプリング対象 MARK: Network Interface v4.0
            targets = this.Conf.Elements(BomETLConfigure.PTargets)
                               .Where(r => r.Element(BomETLConfigure.PMeta).Value.Equals(BomETLConfigure.CNetworkInterface))
                               .SingleOrDefault();

            // Network-interface targets, built with the two-argument constructor.
            if (targets != null)
            {
                foreach (NetworkInterface targetItem in targets.Elements(BomETLConfigure.PTarget)
                                                               .Select(r => new NetworkInterface(r, false))
                                                               .ToList())
                {
                    this.TargetItems.Add(targetItem);
                }
            }

            //サンプリング対象 MARK: NetworkAdapter
            TargetItemAdd<Item.NetworkAdapter>(BomETLConfigure.CNetworkAdapter);

            //サンプリング対象 MARK: All Process
            targets = this.Conf.Elements(BomETLConfigure.PTargets)
                               .Where(r => r.Element(BomETLConfigure.PMeta).Value.Equals(BomETLConfigure.CAllProc))
                               .SingleOrDefault();

            // All-process targets come after the network adapters that TargetItemAdd has just
            // loaded.
            if (targets != null)
            { 
                foreach (AllProc targetItem in targets.Elements(BomETLConfigure.PTarget)
                                                      .Select(r => new AllProc(r, false))
                                                      .ToList())
                {
                    this.TargetItems.Add(targetItem);
                }
            }

            //サンプリング対象 MARK: Disk v4.0
            targets = this.Conf.Elements(BomETLConfigure.PTargets)
                               .Where(r => r.Element(BomETLConfigure.PMeta).Value.Equals(BomETLConfigure.CDisk))
                               .SingleOrDefault();

            // Windows disk targets.
            if (targets != null)
            {
                foreach (Disk targetItem in targets.Elements(BomETLConfigure.PTarget)
                                                   .Select(r => new Disk(r, false))
                                                   .ToList())
                {
                    this.TargetItems.Add(targetItem);
                }
            }

            //サンプリング対象 MARK: Linux Disk
            targets = this.Conf.Elements(BomETLConfigure.PTargets)
                               .Where(r => r.Element(BomETLConfigure.PMeta).Value.Equals(BomETLConfigure.CLinuxDisk))
                               .SingleOrDefault();

            // Linux disk targets are kept as their own category, separate from Disk.
            if (targets != null)
            {
                foreach (LinuxDisk targetItem in targets.Elements(BomETLConfigure.PTarget)
                                                   .Select(r => new LinuxDisk(r, false))
                                                   .ToList())
                {
                    this.TargetItems.Add(targetItem);
                }
            }

            //サンプリング対象 MARK: LinuxNetworkInterface
            targets = this.Conf.Elements(BomETLConfigure.PTargets)
                               .Where(r => r.Element(BomETLConfigure.PMeta).Value.Equals(BomETLConfigure.CLinuxNetworkInterface))
                               .SingleOrDefault();

            // Linux network-interface targets.
            if (targets != null)
            {
                foreach (LinuxNetworkInterface targetItem in targets.Elements(BomETLConfigure.PTarget)
                                                                    .Select(r => new LinuxNetworkInterface(r, false))
                                                                    .ToList())
                {
                    this.TargetItems.Add(targetItem);
                }
            }

            //サンプリング対象 MARK: LinuxTextLog
            targets = this.Conf.Elements(BomETLConfigure.PTargets)
                               .Where(r => r.Element(BomETLConfigure.PMeta).Value.Equals(BomETLConfigure.CLinuxTextLog))
                               .SingleOrDefault();

            // Linux text-log targets.
            if (targets != null)
            {
                foreach (LinuxTextLog targetItem in targets.Elements(BomETLConfigure.PTarget)
                                                           .Select(r => new LinuxTextLog(r, false))
                                                           .ToList())
                {
                    this.TargetItems.Add(targetItem);
                }
            }

            //サンプリング対象 MARK: LinuxDiskStress
            targets = this.Conf.Elements(BomETLConfigure.PTargets)
                               .Where(r => r.Element(BomETLConfigure.PMeta).Value.Equals(BomETLConfigure.CLinuxDiskStress))
                               .SingleOrDefault();

            // Linux disk-stress targets.
            if (targets != null)
            {
                foreach (LinuxDiskStress targetItem in targets.Elements(BomETLConfigure.PTarget)
                                                              .Select(r => new LinuxDiskStress(r, false))
                                                              .ToList())
                {
                    this.TargetItems.Add(targetItem);
                }
            }

            //サンプリング対象 MARK: VM Event log
            targets = this.Conf.Elements(BomETLConfigure.PTargets)
                               .Where(r => r.Element(BomETLConfigure.PMeta).Value.Equals(BomETLConfigure.CVMEvtlog))
                               .SingleOrDefault();

            // The VM categories use static Parse methods instead of constructors, still passing
            // false as the second argument.
            if (targets != null)
            {
                foreach (VMEvtlog targetItem in targets.Elements(BomETLConfigure.PTarget)
                                                       .Select(r => VMEvtlog.Parse(r, false))
                                                       .ToList())
                {
                    this.TargetItems.Add(targetItem);
                }
            }

            //サンプリング対象 MARK: VM Performance
            targets = this.Conf.Elements(BomETLConfigure.PTargets)
                               .Where(r => r.Element(BomETLConfigure.PMeta).Value.Equals(BomETLConfigure.CVMPerf))
                               .SingleOrDefault();

            // VM performance targets, built through VMPerf.Parse.
            if (targets != null)
            {
                foreach (VMPerf targetItem in targets.Elements(BomETLConfigure.PTarget)
                                                     .Select(r => VMPerf.Parse(r, false))
                                                     .ToList())
                {
                    this.TargetItems.Add(targetItem);
                }
            }

            //サンプリング対象 MARK: VM Storage
            targets = this.Conf.Elements(BomETLConfigure.PTargets)
                               .Where(r => r.Element(BomETLConfigure.PMeta).Value.Equals(BomETLConfigure.CVMStrg))
                               .SingleOrDefault();

            // VM storage targets, built through VMStorage.Parse.
            if (targets != null)
            {
                foreach (VMStorage targetItem in targets.Elements(BomETLConfigure.PTarget)
                                                        .Select(r => VMStorage.Parse(r, false))
                                                        .ToList())
                {
                    this.TargetItems.Add(targetItem);
                }
            }

            //サンプリング対象 MARK: VM TaskLog
            targets = this.Conf.Elements(BomETLConfigure.PTargets)
                               .Where(r => r.Element(BomETLConfigure.PMeta).Value.Equals(BomETLConfigure.CVMTasklog))
                               .SingleOrDefault();

            // VM task-log targets, built through VMTasklog.Parse.
            if (targets != null)
            {
                foreach (VMTasklog targetItem in targets.Elements(BomETLConfigure.PTarget)
                                                        .Select(r => VMTasklog.Parse(r, false))
                                                        .ToList())
                {
                    this.TargetItems.Add(targetItem);
                }
            }

            //サンプリング対象 MARK: その他
            targets = this.Conf.Elements(BomETLConfigure.PTargets)
                               .Where(r => r.Element(BomETLConfigure.PMeta).Value.Equals(BomETLConfigure.COther))
                               .SingleOrDefault();

            // Items of the catch-all category are appended last, so they follow every typed
            // category in TargetItems.
            if (targets != null)
            {
                foreach (OtherItem targetItem in targets.Elements(BomETLConfigure.PTarget)
                                                        .Select(r => new OtherItem(r, false))
                                                        .ToList())
                {
                    this.TargetItems.Add(targetItem);
                }
            }
        }

        /// <summary>
        /// Merges settings from a Transformation. It removes excluded perf counters from
        /// TargetItems and takes the transformation's interval when the values differ, and it
        /// always returns 0. Example: TargetItems [pc1, pc2, el1] with trs.EPCs [pc2] becomes [pc1,
        /// el1], while event logs are never touched.
        /// </summary>
        public int SetParam(Transformation trs)
        {
            //サンプリング対象
            if (!this.TargetPCs.Count.Equals(0))
            {
                // Contains and Remove rely on the items' Equals. Remove drops only the first equal
                // entry, so a counter stored twice keeps one copy.
                foreach(PerfCounter excludeItem in trs.EPCs)
                {
                    if(this.TargetItems.Contains(excludeItem))
                    {
                        this.TargetItems.Remove(excludeItem);
                    }
                }
            }

            //サンプリング間隔
            if (this.Interval != null)
            {
                // Only Value is compared. When it differs, the transformation's own instance is
                // assigned, so both objects then refer to the same SamplingInterval.
                if (!this.Interval.Value.Equals(trs.Interval.Value))
                {
                    this.Interval = trs.Interval;
                }
            }


            return 0;
        }

        /// <summary>
        /// Two extractions are equal when their connection info, base date and term, interval value
        /// and each compared category's set of targets all match. Categories are compared as sets,
        /// so order and duplicates do not matter. A non-Extraction or null argument returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            Extraction target = obj as Extraction;
            if (target == null)
            {
                return false;
            }

            // The other object's connection info is obtained through ConnectInfo(), and
            // base.Equals decides which connection fields count.
            if (!base.Equals(target.ConnectInfo())) { return false; }

            //集計基準日
            if (!this.BD.Date.Equals(target.BD.Date)) { return false; }
            // The term is compared here, but GetHashCode uses only the date, which still gives
            // equal objects equal hashes.
            if (!this.BD.TermOfMonths.Equals(target.BD.TermOfMonths)) { return false; }

            
            //サンプリング間隔
            if (!this.Interval.Value.Equals(target.Interval.Value)) { return false; }


            //サンプリング対象 MARK: パフォーマンスカウンター
            if (!this.TargetPCs.Count.Equals(0))
            {
                // Except uses the items' Equals and GetHashCode and yields distinct elements, so
                // both directions must be empty for the sets to match. Example: this {A, B}
                // against target {A, B, C} gives an empty first difference but {C} in the second,
                // so the result is false.
                if(!this.TargetPCs.Except(target.TargetPCs).Count().Equals(0)) { return false; }
                // This second direction catches targets that only the other object has.
                if(!target.TargetPCs.Except(this.TargetPCs).Count().Equals(0)) { return false; }
            }
            else
            {
                // When this side has no perf counters, the other side must have none as well.
                if(!target.TargetPCs.Count.Equals(0)) { return false; }
            }


            //サンプリング対象 MARK: イベントログ
            if (!this.TargetELs.Count.Equals(0))
            {
                // Same two-way set test for event logs; each side of the comparison rebuilds its
                // filtered list on every access.
                if(!this.TargetELs.Except(target.TargetELs).Count().Equals(0)) { return false; }
                if(!target.TargetELs.Except(this.TargetELs).Count().Equals(0)) { return false; }
            }
            else
            {
                if(!target.TargetELs.Count.Equals(0)) { return false; }
            }


            //サンプリング対象 MARK: ping
            if (!this.TargetPings.Count.Equals(0))
            {
                // Ping targets compared as sets: [P, P] against [P] counts as equal because Except
                // removes duplicates.
                if (!this.TargetPings.Except(target.TargetPings).Count().Equals(0)) { return false; }
                if (!target.TargetPings.Except(this.TargetPings).Count().Equals(0)) { return false; }
            }
            else
            {
                if (!target.TargetPings.Count.Equals(0)) { return false; }
            }


            //サンプリング対象 MARK: Network Interface v4.0
            if (!this.TargetNics.Count.Equals(0))
            {
                // Network interfaces, using the same two-way difference.
                if (!this.TargetNics.Except(target.TargetNics).Count().Equals(0)) { return false; }
                if (!target.TargetNics.Except(this.TargetNics).Count().Equals(0)) { return false; }
            }
            else
            {
                if (!target.TargetNics.Count.Equals(0)) { return false; }
            }


            //サンプリング対象 MARK: All Process
            if (!this.TargetAllProc.Count.Equals(0))
            {
                // All-process targets.
                if (!this.TargetAllProc.Except(target.TargetAllProc).Count().Equals(0)) { return false; }
                if (!target.TargetAllProc.Except(this.TargetAllProc).Count().Equals(0)) { return false; }
            }
            else
            {
                if (!target.TargetAllProc.Count.Equals(0)) { return false; }
            }


            //サンプリング対象 MARK: Disk v4.0
            if (!this.TargetDisk.Count.Equals(0))
            {
                // Windows disk targets.
                if (!this.TargetDisk.Except(target.TargetDisk).Count().Equals(0)) { return false; }
                if (!target.TargetDisk.Except(this.TargetDisk).Count().Equals(0)) { return false; }
            }
            else
            {
                if (!target.TargetDisk.Count.Equals(0)) { return false; }
            }


            //サンプリング対象 MARK: Linux Disk
            if (!this.TargetLinuxDisk.Count.Equals(0))
            {
                // Linux disk targets.
                if (!this.TargetLinuxDisk.Except(target.TargetLinuxDisk).Count().Equals(0)) { return false; }
                if (!target.TargetLinuxDisk.Except(this.TargetLinuxDisk).Count().Equals(0)) { return false; }
            }
            else
            {
                if (!target.TargetLinuxDisk.Count.Equals(0)) { return false; }
            }


            //サンプリング対象 MARK: LinuxNetworkInterface
            if (!this.TargetLinuxNic.Count.Equals(0))
            {
                // Linux network interfaces.
                if (!this.TargetLinuxNic.Except(target.TargetLinuxNic).Count().Equals(0)) { return false; }
                if (!target.TargetLinuxNic.Except(this.TargetLinuxNic).Count().Equals(0)) { return false; }
            }
            else
            {
                if (!target.TargetLinuxNic.Count.Equals(0)) { return false; }
            }


            //サンプリング対象 MARK: LinuxTextLog
            if (!this.TargetLinuxTLs.Count.Equals(0))
            {
                // Linux text logs.
                if (!this.TargetLinuxTLs.Except(target.TargetLinuxTLs).Count().Equals(0)) { return false; }
                if (!target.TargetLinuxTLs.Except(this.TargetLinuxTLs).Count().Equals(0)) { return false; }
            }
            else
            {
                if (!target.TargetLinuxTLs.Count.Equals(0)) { return false; }
            }


            //サンプリング対象 MARK: LinuxDiskStress
            if (!this.TargetLinuxDiskStress.Count.Equals(0))
            {
                // Linux disk-stress targets.
                if (!this.TargetLinuxDiskStress.Except(target.TargetLinuxDiskStress).Count().Equals(0)) { return false; }
                if (!target.TargetLinuxDiskStress.Except(this.TargetLinuxDiskStress).Count().Equals(0)) { return false; }
            }
            else
            {
                if (!target.TargetLinuxDiskStress.Count.Equals(0)) { return false; }
            }


            //サンプリング対象 MARK: VM Event Log
            if (!this.TargetVMELs.Count.Equals(0))
            {
                // VM event logs.
                if (!this.TargetVMELs.Except(target.TargetVMELs).Count().Equals(0)) { return false; }
                if (!target.TargetVMELs.Except(this.TargetVMELs).Count().Equals(0)) { return false; }
            }
            else
            {
                if (!target.TargetVMELs.Count.Equals(0)) { return false; }
            }


            //サンプリング対象 MARK: VM Performance
            if (!this.TargetVMPerfs.Count.Equals(0))
            {
                // VM performance targets.
                if (!this.TargetVMPerfs.Except(target.TargetVMPerfs).Count().Equals(0)) { return false; }
                if (!target.TargetVMPerfs.Except(this.TargetVMPerfs).Count().Equals(0)) { return false; }
            }
            else
            {
                if (!target.TargetVMPerfs.Count.Equals(0)) { return false; }
            }


            //サンプリング対象 MARK: VM Storage
            if (!this.TargetVMStrgs.Count.Equals(0))
            {
                // VM storage targets.
                if (!this.TargetVMStrgs.Except(target.TargetVMStrgs).Count().Equals(0)) { return false; }
                if (!target.TargetVMStrgs.Except(this.TargetVMStrgs).Count().Equals(0)) { return false; }
            }
            else
            {
                if (!target.TargetVMStrgs.Count.Equals(0)) { return false; }
            }


            //サンプリング対象 MARK: VM Task Log
            if (!this.TargetVMTasklogs.Count.Equals(0))
            {
                // VM task logs.
                if (!this.TargetVMTasklogs.Except(target.TargetVMTasklogs).Count().Equals(0)) { return false; }
                if (!target.TargetVMTasklogs.Except(this.TargetVMTasklogs).Count().Equals(0)) { return false; }
            }
            else
            {
                if (!target.TargetVMTasklogs.Count.Equals(0)) { return false; }
            }


            //サンプリング対象 MARK: その他
            if (!this.TargetOthers.Count.Equals(0))
            {
                // Catch-all items, compared last.
                if (!this.TargetOthers.Except(target.TargetOthers).Count().Equals(0)) { return false; }
                if (!target.TargetOthers.Except(this.TargetOthers).Count().Equals(0)) { return false; }
            }
            else
            {
                if (!target.TargetOthers.Count.Equals(0)) { return false; }
            }

            // Reached only after every compared part has matched.
            return true;
        }

        /// <summary>
        /// Hashes the base date and the interval, which Equals compares, so equal objects hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            // Objects that differ only in their targets or connection info get the same hash,
            // which is allowed because Equals still tells them apart.
            return this.BD.Date.GetHashCode() ^ this.Interval.Value.GetHashCode();
        }


        /// <summary>
        /// Builds one category group: a PTargets element whose first child is a PMeta carrying
        /// contentName, followed by each item's Conf. The constructor's lookup reads exactly this
        /// shape back, so contentName must be the same constant used when loading.
        /// </summary>
        private XElement GetXElement<T>(string contentName, List<T> targetItems) 
            where T : ETLItem
        {
            XElement xe = new XElement(BomETLConfigure.PTargets);

            xe.Add(new XElement(BomETLConfigure.PMeta, contentName));

            foreach(T item in targetItems)
            {
                // XElement.Add clones an element that already has a parent. A Conf still attached
                // to another tree is therefore copied into the group, and the other tree is left
                // as it was.
                xe.Add(item.Conf);
            }

            return xe;
        }

        /// <summary>
        /// Writes the perf-counter group. An empty category still produces a PTargets holding only
        /// its PMeta, which the constructor reads back as zero items.
        /// </summary>
        public XElement GetPcList() 
        {
            XElement xe = new XElement(BomETLConfigure.PTargets);

            xe.Add(new XElement(BomETLConfigure.PMeta, BomETLConfigure.CPerfCounter));

            foreach(PerfCounter pc in this.TargetPCs)
            {
                xe.Add(pc.Conf);
            }

            return xe;
        }


        /// <summary>
        /// Event-log group, in the same PTargets, PMeta and Conf layout.
        /// </summary>
        public XElement GetEventLogList() 
        {
            XElement xe = new XElement(BomETLConfigure.PTargets);

            xe.Add(new XElement(BomETLConfigure.PMeta, BomETLConfigure.CEventLog));

            foreach(EventLog el in this.TargetELs)
            {
                xe.Add(el.Conf);
            }

            return xe;
        }


        /// <summary>
        /// Ping group.
        /// </summary>
        public XElement GetPingList() 
        {
            XElement xe = new XElement(BomETLConfigure.PTargets);

            xe.Add(new XElement(BomETLConfigure.PMeta, BomETLConfigure.CPing));

            foreach(Ping ng in this.TargetPings)
            {
                xe.Add(ng.Conf);
            }

            return xe;
        }


        /// <summary>
        /// Network-interface group.
        /// </summary>
        public XElement GetNicList() 
        {
            XElement xe = new XElement(BomETLConfigure.PTargets);

            xe.Add(new XElement(BomETLConfigure.PMeta, BomETLConfigure.CNetworkInterface));

            foreach(NetworkInterface ni in this.TargetNics)
            {
                xe.Add(ni.Conf);
            }

            return xe;
        }

        /// <summary>
        /// Delegates to GetXElement, producing the same layout as the hand-written builders around
        /// it.
        /// </summary>
        public XElement GetNetworkAdapterList()
        {
            return GetXElement<Item.NetworkAdapter>(BomETLConfigure.CNetworkAdapter, this.TargetNetworkAdapters);
        }


        /// <summary>
        /// All-process group.
        /// </summary>
        public XElement GetAllProcList() 
        {
            XElement xe = new XElement(BomETLConfigure.PTargets);

            xe.Add(new XElement(BomETLConfigure.PMeta, BomETLConfigure.CAllProc));

            foreach(AllProc ap in this.TargetAllProc)
            {
                xe.Add(ap.Conf);
            }

            return xe;
        }


        /// <summary>
        /// Windows disk group.
        /// </summary>
        public XElement GetDiskList() 
        {
            XElement xe = new XElement(BomETLConfigure.PTargets);

            xe.Add(new XElement(BomETLConfigure.PMeta, BomETLConfigure.CDisk));

            foreach(Disk d in this.TargetDisk)
            {
                xe.Add(d.Conf);
            }

            return xe;
        }


        /// <summary>
        /// Linux disk group.
        /// </summary>
        public XElement GetLinuxDiskList() 
        {
            XElement xe = new XElement(BomETLConfigure.PTargets);

            xe.Add(new XElement(BomETLConfigure.PMeta, BomETLConfigure.CLinuxDisk));

            foreach(LinuxDisk ld in this.TargetLinuxDisk)
            {
                xe.Add(ld.Conf);
            }

            return xe;
        }


        /// <summary>
        /// Linux network-interface group.
        /// </summary>
        public XElement GetLinuxNicList() 
        {
            XElement xe = new XElement(BomETLConfigure.PTargets);

            xe.Add(new XElement(BomETLConfigure.PMeta, BomETLConfigure.CLinuxNetworkInterface));

            foreach(LinuxNetworkInterface lni in this.TargetLinuxNic)
            {
                xe.Add(lni.Conf);
            }

            return xe;
        }


        /// <summary>
        /// Linux text-log group.
        /// </summary>
        public XElement GetLinuxTLsList() 
        {
            XElement xe = new XElement(BomETLConfigure.PTargets);

            xe.Add(new XElement(BomETLConfigure.PMeta, BomETLConfigure.CLinuxTextLog));

            foreach(LinuxTextLog ltl in this.TargetLinuxTLs)
            {
                xe.Add(ltl.Conf);
            }

            return xe;
        }


        /// <summary>
        /// Linux disk-stress group.
        /// </summary>
        public XElement GetLinuxDiskStressList() 
        {
            XElement xe = new XElement(BomETLConfigure.PTargets);

            xe.Add(new XElement(BomETLConfigure.PMeta, BomETLConfigure.CLinuxDiskStress));

            foreach(LinuxDiskStress lds in this.TargetLinuxDiskStress)
            {
                xe.Add(lds.Conf);
            }

            return xe;
        }




        /// <summary>
        /// VM event-log group.
        /// </summary>
        public XElement GetVMEvtlogsList()
        {
            XElement xe = new XElement(BomETLConfigure.PTargets);

            xe.Add(new XElement(BomETLConfigure.PMeta, BomETLConfigure.CVMEvtlog));

            foreach(VMEvtlog re in this.TargetVMELs)
            {
                xe.Add(re.Conf);
            }

            return xe;
        }


        /// <summary>
        /// VM performance group.
        /// </summary>
        public XElement GetVMPerfList() 
        {
            XElement xe = new XElement(BomETLConfigure.PTargets);

            xe.Add(new XElement(BomETLConfigure.PMeta, BomETLConfigure.CVMPerf));

            foreach(VMPerf vp in this.TargetVMPerfs)
            {
                xe.Add(vp.Conf);
            }

            return xe;
        }


        /// <summary>
        /// VM storage group.
        /// </summary>
        public XElement GetVMStrgList() 
        {
            XElement xe = new XElement(BomETLConfigure.PTargets);

            xe.Add(new XElement(BomETLConfigure.PMeta, BomETLConfigure.CVMStrg));

            foreach(VMStorage vs in this.TargetVMStrgs)
            {
                xe.Add(vs.Conf);
            }

            return xe;
        }


        /// <summary>
        /// VM task-log group.
        /// </summary>
        public XElement GetVMTasklogList() 
        {
            XElement xe = new XElement(BomETLConfigure.PTargets);

            xe.Add(new XElement(BomETLConfigure.PMeta, BomETLConfigure.CVMTasklog));

            foreach(VMTasklog vt in this.TargetVMTasklogs)
            {
                xe.Add(vt.Conf);
            }

            return xe;
        }

        /// <summary>
        /// Catch-all group, which uses the COther name that the constructor looks for.
        /// </summary>
        public XElement GetOtherItemList() 
        {
            XElement xe = new XElement(BomETLConfigure.PTargets);

            xe.Add(new XElement(BomETLConfigure.PMeta, BomETLConfigure.COther));

            foreach(OtherItem o in this.TargetOthers)
            {
                xe.Add(o.Conf);
            }

            return xe;
        }



        /// <summary>
        /// Writes a PExtraction element with connection info from the base class, then the base
        /// date, then one group per category. Categories are written in the same order the
        /// constructor loads them, and every category appears even when it is empty.
        /// </summary>
        public override XElement Serialize()
        {
            XElement xe = new XElement(BomETLConfigure.PExtraction);

            //接続情報
            xe.Add(base.Serialize());

            //集計基準日
            xe.Add(this.BD.Serialize());

            //サンプリング対象
            xe.Add(this.GetPcList());

            // Event logs follow perf counters, as they do when loading.
            xe.Add(this.GetEventLogList());

            xe.Add(this.GetPingList());

            xe.Add(this.GetNicList());

            // Network adapters sit between the interface and all-process groups, matching the
            // position of TargetItemAdd in the constructor.
            xe.Add(this.GetNetworkAdapterList());

            xe.Add(this.GetAllProcList());

            xe.Add(this.GetDiskList());

            xe.Add(this.GetLinuxDiskList());

            xe.Add(this.GetLinuxNicList());

            xe.Add(this.GetLinuxTLsList());

            xe.Add(this.GetLinuxDiskStressList());

            xe.Add(this.GetVMEvtlogsList());

            xe.Add(this.GetVMPerfList());

            xe.Add(this.GetVMStrgList());

            xe.Add(this.GetVMTasklogList());

            // The catch-all group is written last.
            xe.Add(this.GetOtherItemList());

            return xe;
        }

        /// <summary>
        /// Same layout as Serialize(), except that the connection section comes from conInfo. xe is
        /// passed to it by ref, so that call may add to the element or replace it before the
        /// remaining groups are added.
        /// </summary>
        public XElement Serialize(DbConnectInfo conInfo)
        {
            XElement xe = new XElement(BomETLConfigure.PExtraction);

            //接続情報
            conInfo.Serialize(ref xe);

            //集計基準日
            xe.Add(this.BD.Serialize());

            //サンプリング対象
            xe.Add(this.GetPcList());

            // From here on the groups match the parameterless Serialize one for one.
            xe.Add(this.GetEventLogList());

            xe.Add(this.GetPingList());

            xe.Add(this.GetNicList());

            xe.Add(this.GetNetworkAdapterList());

            xe.Add(this.GetAllProcList());

            xe.Add(this.GetDiskList());

            xe.Add(this.GetLinuxDiskList());

            xe.Add(this.GetLinuxNicList());

            xe.Add(this.GetLinuxTLsList());

            xe.Add(this.GetLinuxDiskStressList());

            xe.Add(this.GetVMEvtlogsList());

            xe.Add(this.GetVMPerfList());

            xe.Add(this.GetVMStrgList());

            xe.Add(this.GetVMTasklogList());

            // The catch-all group closes the element here too.
            xe.Add(this.GetOtherItemList());

            return xe;
        }
    }
}
