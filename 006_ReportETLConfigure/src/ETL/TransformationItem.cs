/*
 * Filters out report rows whose numeric value exceeds a per-item threshold. IsApplicable picks the
 * concrete transformation type for an ETLItem, Prepare may set AbnormalThreshold from a report
 * database, and Trans then drops the rows above it and returns how many it removed. The NIC
 * subclass looks up the adapter's speed in a monthly view and turns it into a bytes-per-second
 * ceiling. Until Prepare changes it, the threshold is long.MaxValue and Trans removes nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Data.SqlClient;
using ReportETLConfigure.Log;
using ReportETLConfigure.DB;
using ReportETLConfigure.LIB;
using ReportETLConfigure.ETL;
using ReportETLConfigure.ETL.Item;

namespace ReportETLConfigure.ETL
{
    /// <summary>
    /// Base transformation that drops rows whose numeric value is above AbnormalThreshold;
    /// subclasses raise or lower that threshold in Prepare.
    /// </summary>
    public class TransformationItem
    {
        /// <summary>
        /// 1000,000,000,000,000bit = 1000,000,000,000Kbit = 1000,000,000Mbit = 1000,000Gbit = 1000Tbit = 1Pbit
        /// </summary>
        public const long NIC_SPEED_MAX = (long)1000*(long)1000*(long)1000*(long)1000*(long)1000;
        /// <summary>
        /// Only NicInfoBytesPerSec is checked; for any other item, trsType stays null and the
        /// result is false.
        /// </summary>
        public static bool IsApplicable(ETLItem item, out Type trsType)
        {
            bool applicable = false;
            trsType = null;
            if (NicInfoBytesPerSec.IsApplicable(item))
            {   trsType = typeof(NicInfoBytesPerSec);               applicable = true;
            }

            return applicable;
        }

        #region field,property
        public int InstanceSetupId { get; protected set; }
        public int WatchSetupId { get; protected set; }
        public bool Enable { get; protected set; }
        public long AbnormalThreshold { get; protected set; }
        #endregion field,property

        /// <summary>
        /// The item argument is not used here. Ids start at int.MinValue, and a threshold of
        /// long.MaxValue rejects nothing because no long is greater.
        /// </summary>
        public TransformationItem(ETLItem item)
        {
            this.InstanceSetupId = int.MinValue;
            this.WatchSetupId = int.MinValue;
            this.Enable = false;
            this.AbnormalThreshold = long.MaxValue;
        }
        /// <summary>
        /// Rows are gathered in a first pass and removed in a second, so the collection is not
        /// changed while it is being enumerated. Values that do not parse as long are kept, as are
        /// values equal to the threshold. Example: with a threshold of 250000000, the values
        /// "300000000", "250000000" and "n/a" lose only the first row, and 1 is returned.
        /// </summary>
        public virtual int Trans(ref ReportDATA rds)
        {
            // if value type is not number, then always return 0
            List<DATA> rejects = new List<DATA>();
            foreach (var r in rds)
            {
                long val = long.MinValue;
                if (long.TryParse(r.Value, out val))
                {   if (val > this.AbnormalThreshold)
                    {   rejects.Add(r);
                    }
                }
            }
            foreach (var r in rejects)
            {
                rds.Remove(r);
            }
            return rejects.Count;
        }
        /// <summary>
        /// The base Prepare leaves the threshold unchanged.
        /// </summary>
        public virtual void Prepare(ReportAccessor rds)
        {   // not anything
        }
    }
    /// <summary>
    /// converts the legacy network adapter bytes per sec data based on Windows Management to an expected Bom itemset
    /// 
    /// network adapter max bandwidth depend on hardware type of ones
    /// prepared for network adapter name, unsigned int for link speed
    /// </summary>
    public class NicInfoBytesPerSec : TransformationItem
    {
        /// <summary>
        /// Needs a PerfCounter in category "Network Interface" whose counter is "Bytes
        /// Received/sec" or "Bytes Sent/sec", and a non-empty instance name. The instance check
        /// runs last and can veto an otherwise matching counter. Any other ETLItem type gives
        /// false.
        /// </summary>
        public static bool IsApplicable(ETLItem item)
        {
            bool applicable = false;
            if (item is PerfCounter)
            {
                PerfCounter cntr = item as PerfCounter;
                if (cntr.Catg.Equals("Network Interface"))
                {
                    if (cntr.Cntr.Equals("Bytes Received/sec") || cntr.Cntr.Equals("Bytes Sent/sec"))
                    {
                        applicable = true;
                    }
                }
                if (string.IsNullOrEmpty(cntr.Instance))
                {   applicable = false;
                }
            }
            return applicable;
        }
        /// <summary>
        /// injected(tentative)
        /// </summary>
        public DateTime Date { get; private set; }
        /// <summary>
        /// One view per month of Date, named with a yyyyMM suffix; a new list is built on every
        /// read.
        /// </summary>
        public List<string> ViewName
        {
            get
            {
                return new List<string> { string.Format("v_NetworkInterfaceWin_{0}", Date.ToString("yyyyMM")) };
            }
        }

#pragma warning disable IDE0060 // 未使用のパラメーターを削除します
        /// <summary>
        /// injected(tentative)
        /// </summary>
        public string NicName { get; private set; }

#pragma warning restore IDE0060 // 未使用のパラメーターを削除します
        /// <summary>
        /// Enable and NicName follow IsApplicable; NicName is the counter instance that Prepare
        /// matches against adapter descriptions.
        /// </summary>
        private NicInfoBytesPerSec(ETLItem item)
            : base(item)
        {
            if (IsApplicable(item))
            {   this.Enable = true;
                this.NicName = (item as PerfCounter).Instance;
            }
            else
            {   this.Enable = false;
                this.NicName = string.Empty;
            }
        }
        /// <summary>
        /// Date chooses the monthly view, and iid selects the rows within it.
        /// </summary>
        public NicInfoBytesPerSec(ETLItem item, int iid, int wsid, DateTime dt)
            :this(item)
        {
            this.InstanceSetupId = iid;
            this.WatchSetupId = wsid;
            this.Date = dt;
        }

        public override void Prepare(ReportAccessor rda)
        {
            List<object> records = new List<object>();
            // The accessor is cast without a type check, so anything that is not a Bom6Report
            // makes report null and throws on IsOpen.
            Bom6Report report = rda as Bom6Report;
#pragma warning disable IDE0041 // 'is null' 式を使用する
            if (report.IsOpen)
            {
                // narrow down the table by NIC name
                bool flat = false;
                // {0} is the view name and {1} the instance setup id. The subquery keeps only the
                // rows with the latest archive_time for that instance, so a single snapshot of the
                // adapters is read.
                StringBuilder query = new StringBuilder();
                query.Append("select ");
                query.Append("   instance_setup_id ");
                query.Append("  ,Description ");
                query.Append("  ,IPAddress ");
                query.Append("  ,IPSubnet ");
                query.Append("  ,SpeedNetworkAdapter ");
                query.Append("  ,SpeedLinkSpeed ");
                query.Append("  ,ConfigManagerErrorCode ");
                query.Append(" from ");
                query.Append("  dbo.{0} ");
                query.Append(" where  ");
                query.Append("  instance_setup_id = {1} and archive_time = (select max(archive_time) from dbo.{0} where instance_setup_id = {1});");

                foreach (string viewname in this.ViewName)
                {
                    List<NetworkInterfaceDATA> ns;
                    string q = string.Format(query.ToString(),
                                                viewname, this.InstanceSetupId
                                            );

                    records.Clear();
                    // getAbnormalThreshold fills records with NetworkInterfaceDATA objects; rows
                    // it skips never reach the matching below.
                    report.ExecuteRead(q, getAbnormalThreshold, ref records);
                    if (!records.Count.Equals(0))
                    {   ns = records.Select(r => r as NetworkInterfaceDATA).ToList();
                        // An exact Description match is tried first. Only if it finds nothing is a
                        // substring match in either direction used; for example, NicName "Adapter
                        // [2]" contains the description "Adapter". If both fail, the next view is
                        // tried.
                        var dst = ns.Where(r => r.Description.Equals(this.NicName)).ToList();

                        // The assignment inside the condition sets flat to whether dst has any
                        // rows.
                        if (!(flat = !dst.Count.Equals(0)))
                        {   dst = ns.Where(r => this.NicName.IndexOf(r.Description) >= 0 || r.Description.IndexOf(this.NicName) >= 0).ToList();
                            if (!(flat = !dst.Count.Equals(0)))
                            {   continue;
                            }
                        }
                        // When several descriptions qualify, the first one in reader order is
                        // used.
                        var first = dst.First();
                        // Speed in bits per second is doubled for both directions and divided by 8
                        // to get bytes. Example: 1000000000 gives 250000000 bytes per second. A
                        // speed that was clamped to 0 is unusable and leaves the threshold as it is.
                        if (0 < first.Speed)
                        {   this.AbnormalThreshold = first.Speed * 2/*Duplex mode*/ / 8/*sec per byte*/;
                        }
                    }
                    // Stops at the first view that gave a match; flat stays true even when the
                    // matched speed was 0 and the threshold was left unchanged.
                    if (flat) break;
                }
            }
#pragma warning restore IDE0041 // 'is null' 式を使用する
        }
        /// <summary>
        /// tentative
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="records"></param>
        public void getAbnormalThreshold(SqlDataReader reader, ref List<object> records)
        {
            // Counts repeats of each normalized description so that duplicates get distinct names.
            Dictionary<string, int> dic = new Dictionary<string, int>();
            while (reader.Read())
            {
                // The cast throws InvalidCastException unless the column comes back as a 32-bit
                // int; the other columns go through ToString, so database nulls become empty
                // strings.
                int instance_setup_id = (int)reader["instance_setup_id"];
                string Description = reader["Description"].ToString();
                // This normalized form is what Prepare compares with NicName; for example,
                // "Adapter #2 (LAN)" becomes "Adapter _2 [LAN]".
                Description = Description.Replace('#', '_').Replace('/', '_').Replace('(', '[').Replace(')', ']').Trim();
                string IPAddress = reader["IPAddress"].ToString();
                string IPSubnet = reader["IPSubnet"].ToString();
                string SpeedNetworkAdapter = reader["SpeedNetworkAdapter"].ToString();
                string SpeedLinkSpeed = reader["SpeedLinkSpeed"].ToString();
                string ConfigManagerErrorCode = reader["ConfigManagerErrorCode"].ToString();
                // Trailing spaces are trimmed before the comparison, so padded text still matches.
                if (ConfigManagerErrorCode.TrimEnd().Equals("22"))
                {   continue;// invalid
                }
                NetworkInterfaceDATA data = new NetworkInterfaceDATA(instance_setup_id, Description, IPAddress, IPSubnet, SpeedNetworkAdapter, SpeedLinkSpeed, ConfigManagerErrorCode);
                if (!dic.ContainsKey(data.Description))
                {   dic.Add(data.Description, 0);
                }
                else
                {   dic[data.Description] += 1;
                    // The first occurrence keeps its name and later ones get " _1", " _2" and so
                    // on; three "Adapter" rows give "Adapter", "Adapter _1" and "Adapter _2".
                    data.Description = data.Description + $" _{dic[data.Description]}";
                }
                // max error resume
                if (0 > data.Speed || NIC_SPEED_MAX < data.Speed)
                {   data.Speed = 0;
                }
                // By now Speed lies between 0 and NIC_SPEED_MAX, because out-of-range values were
                // set to 0, which Prepare treats as no usable speed.
                records.Add(data);
            }
        }
    }
}
