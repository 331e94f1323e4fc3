/*
 * Models a virtual machine task log target in two variants, host agent and virtual center. The
 * host variant is picked from an XML Object element equal to HostAgent, an object name equal to
 * HostAgent, or a log source name equal to the host log source; anything else yields the virtual
 * center variant. Each variant carries a fixed LogSource. AddInfo holds that source as a LogSource
 * pair, placed after the base ETLItem text where there is one. DataAddInfo lists the log fields,
 * or only the base fields when a nonzero setup id is given. Equality uses Kind and LogSource.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using ReportETLConfigure.DB;
using ReportETLConfigure.LIB;

namespace ReportETLConfigure.ETL
{
    public class VMTasklog : ETLItem
    {
        public static XName PLogSource = BomETLConfigure.ns + "LogSource";
        public static XName PLogType = BomETLConfigure.ns + "LogType";
        public static XName PSourceName = BomETLConfigure.ns + "SRC";
        public static XName PLogLevel = BomETLConfigure.ns + "LogLevel";
        public static XName PEventID = BomETLConfigure.ns + "ID";

        /// <summary>
        /// Object name values that pick the variant; the remaining constants are the keys used in
        /// AddInfo and DataAddInfo text.
        /// </summary>
        protected const string isHostKey = "HostAgent";
        protected const string isVCenterKey = "VirtualCenter";
        protected const string category = "Category";
        protected const string watchServer = "WatchServer";
        protected const string watchUser = "WatchUser";
        protected const string logSource = "LogSource";
        protected const string logType = "LogType";
        protected const string sourceName = "SRC";
        protected const string logLevel = "LogLevel";
        protected const string eventID = "ID";

        public override string ListViewItemKind { get { return ItemKey; } }
        /// <summary>
        /// Lists the item by its fixed log source name, with no value column.
        /// </summary>
        public override string ListViewItemObject { get { return LogSource; } }
        public override string ListViewItemValue { get { return string.Empty; } }

        public static string ItemKey
        {
            get
            {
                return BomETLConfigure.CVMTasklog;
            }
        }
        public static string ItemType { get { return ItemKey; } }

        /// <summary>
        /// The log fields are plain properties, not kept in the XML. Constructors set only
        /// LogSource; the column-value Parse or parseAddInfo fills the rest.
        /// </summary>
        public string LogSource { get; set; }
        public string LogType { get; set; }
        public string SourceName { get; set; }
        public string LogLevel { get; set; }
        public int EventID { get; set; }
        public string Category { get; set; }
        public string WatchServer { get; set; }
        public string WatchUser { get; set; }

        /// <summary>
        /// Builds a fresh Target element with the given Kind and empty Object and Value, and
        /// records the variant's log source.
        /// </summary>
        protected VMTasklog(string itemtype, string logSource)
            : base(new XElement(BomETLConfigure.PTarget,
                new XElement(PKind, itemtype),
                new XElement(PObject),
                new XElement(PValue)))
        {
            LogSource = logSource;
        }

        /// <summary>
        /// Wraps an existing element, then sets Kind and LogSource from the variant, whatever the
        /// element held.
        /// </summary>
        protected VMTasklog(XElement xe, string kind, string logSource, bool isExc = false)
            : base(xe, isExc)
        {
            Kind = kind;
            LogSource = logSource;
        }

        public static VMTasklog Parse(XElement xe, bool isExc = false)
        {
            // ParseFromElement needs an Object element; HostAgent gives the host variant and any
            // other value the virtual center variant.
            var item = ParseFromElement(xe, isExc);

            return item;
        }

        /// <summary>
        /// Only the object name is used, and it picks the variant; no other monitor field is
        /// copied.
        /// </summary>
        public static VMTasklog Parse(MonitorItem monItem)
        {
            return ParseFromObjectName(monItem.ObjectName);
        }

        public static VMTasklog Parse(string ln, string sn, string ll, int ei, string ctg, string wSvr, string wUsr)
        {
            // ln both selects the variant and becomes LogType. TaskLog_HostAgent gives the host
            // variant and anything else the virtual center one. AddInfo is built from ln itself,
            // so an unknown ln is written there while LogSource stays TaskLog_VirtualCenter.
            var item = ParseFromSource(ln);
            item.LogType = ln;
            item.SourceName = sn;
            item.LogLevel = ll;
            item.EventID = ei;
            item.Category = ctg;
            item.WatchServer = wSvr;
            item.WatchUser = wUsr;

            // DataAddInfo here holds only the log pairs, without base ETLItem text.
            item.DataAddInfo = formatDataAddInfo(item.LogSource, ln, sn, ll, ei, ctg, wSvr, wUsr);

            return item;
        }

        public static VMTasklog Parse(long setupId, string addInfo)
        {
            // Only the LogSource key of addInfo picks the variant, and a missing key gives an
            // empty name and so the virtual center variant. The full string is then kept as
            // AddInfo.
            var item = ParseFromAddInfo(addInfo);
            item.SetupId = setupId;
            item.AddInfo = addInfo;

            // With a nonzero setup id, the base fields are copied from addInfo and DataAddInfo is
            // built from them alone. With zero, DataAddInfo is not set here and the log fields
            // other than LogSource stay unassigned.
            if (setupId != 0)
            {
                // A scratch ETLItem over this item's conf receives the parsed base fields, which
                // are then copied across.
                var baseItem = new ETLItem(item.conf);
                ETLItem.baseParseAddInfo(ref baseItem, addInfo);

                item.ObjectName = baseItem.ObjectName;
                item.ValueName = baseItem.ValueName;
                item.Scale = baseItem.Scale;
                item.Symbol = baseItem.Symbol;

                item.GrpEnable = baseItem.GrpEnable;
                item.GrpId = baseItem.GrpId;
                item.GrpName = baseItem.GrpName;

                item.MonEnable = baseItem.MonEnable;
                item.MonId = baseItem.MonId;
                item.MonName = baseItem.MonName;
                item.MonY_Value = baseItem.MonY_Value;
                item.MonY_Cond = baseItem.MonY_Cond;
                item.MonR_Value = baseItem.MonR_Value;
                item.MonR_Cond = baseItem.MonR_Cond;

                item.DataAddInfo = baseFormatDataAddInfo(item.Kind, item.ObjectName, item.ValueName, item.Scale, item.Symbol, item.MonY_Value, item.MonY_Cond, item.MonR_Value, item.MonR_Cond);
            }

            return item;
        }

        public static VMTasklog Parse(
            long setId,
            string kind, string oName, string vName, string wScale, string wSymbol,
            int gEnable = 0, int gId = 0, string gName = "",
            int mEnable = 0, int mId = 0, string mName = "",
            string mYValue = "0", string mYCond = "0", string mRValue = "0", string mRCond = "0")
        {
            // The variant comes from oName, and Kind is then overwritten with the kind argument.
            var item = ParseFromObjectName(oName);

            item.Kind = kind;
            item.ObjectName = oName;
            item.ValueName = vName;
            item.Scale = wScale;
            item.Symbol = wSymbol;

            item.GrpEnable = gEnable;
            item.GrpId = gId;
            item.GrpName = gName;

            item.MonEnable = mEnable;
            item.MonId = mId;
            item.MonName = mName;
            item.MonY_Value = mYValue;
            item.MonY_Cond = mYCond;
            item.MonR_Value = mRValue;
            item.MonR_Cond = mRCond;

            // localAddInfo holds only the variant's LogSource pair.
            var localAddInfo = formatAddInfo(item.LogSource);
            // With setId zero, AddInfo is just the LogSource pair and DataAddInfo the log pairs.
            // Only LogSource is filled at this point, so EventID is 0 and the other log fields
            // have not been assigned.
            if (setId == 0)
            {
                item.AddInfo = localAddInfo;
                item.DataAddInfo = formatDataAddInfo(item.LogSource, item.LogType, item.SourceName,
                    item.LogLevel, item.EventID, item.Category, item.WatchServer, item.WatchUser);
            }
            else
            {
                // Otherwise the base text comes first and the LogSource pair follows after one
                // space, or stands alone when the base text is empty; DataAddInfo then holds the
                // base fields only.
                var baseInfo = baseFormatAddInfo(kind, oName, vName, wScale, wSymbol,
                    mYValue, mYCond, mRValue, mRCond, gEnable, gId, gName, mEnable, mId, mName);
                if (String.IsNullOrEmpty(baseInfo))
                    item.AddInfo = localAddInfo;
                else
                    item.AddInfo = baseInfo + ' ' + localAddInfo;

                item.DataAddInfo = baseFormatDataAddInfo(kind, oName, vName, wScale, wSymbol,
                    mYValue, mYCond, mRValue, mRCond);
            }

            return item;
        }

        static VMTasklog ParseFromElement(XElement xe, bool isExc = false)
        {
            // A missing Object element throws.
            var elo = xe.Element(PObject);
            if (elo == null)
                throw new InvalidProgramException();

            VMTasklog item = null;
            if (elo.Value.Equals(isHostKey))
                item = new VMTasklogHost(xe, isExc);
            else
                item = new VMTasklogVCenter(xe, isExc);

            // AddInfo becomes the fixed LogSource pair of the chosen variant.
            item.AddInfo = formatAddInfo(item.LogSource);

            return item;
        }
        static VMTasklog ParseFromObjectName(string oName) {
            VMTasklog item = null;
            // oName must not be null. The match on HostAgent is exact and case-sensitive, and any
            // other name, including empty, gives the virtual center variant.
            if (oName.Equals(isHostKey))
                item = new VMTasklogHost();
            else
                item = new VMTasklogVCenter();

            item.AddInfo = formatAddInfo(item.LogSource);

            return item;
        }
        static VMTasklog ParseFromSource(string ln)
        {
            VMTasklog item = null;
            // Exact match on the host log source name; ObjectName is set to the object name key of
            // the chosen variant.
            if (ln.Equals(VMTasklogHost.LogSourceName))
            {
                item = new VMTasklogHost();
                item.ObjectName = isHostKey;
            }
            else
            {
                item = new VMTasklogVCenter();
                item.ObjectName = isVCenterKey;
            }

            item.AddInfo = formatAddInfo(ln);

            return item;
        }
        static VMTasklog ParseFromAddInfo(string addInfo)
        {
            string logSourceName = string.Empty;

            // The key is inserted into the AddInfoKeyValueParse pattern, whose val group captures
            // that key's value.
            string pLS = string.Format(AddInfoKeyValueParse, logSource);

            Match m = Regex.Match(addInfo, pLS);
            if (m.Success)
                logSourceName = m.Groups["val"].Value;

            return ParseFromSource(logSourceName);
        }

        static string formatAddInfo(string ls)
        {
            // Produces a single LogSource pair through AddInfoKeyValueFormat.
            var pair = new Dictionary<string, string>() { { logSource, ls } };
            var res = pair.Select(r => { return string.Format(AddInfoKeyValueFormat, r.Key, r.Value); }).ToArray();
            return string.Join(" ", res);
        }

        static string formatDataAddInfo(string ls, string ln, string sn, string ll, int ei, string ctg, string wSvr, string wUsr)
        {
            // Eight pairs joined with spaces, with EventID written by ToString and placed before
            // LogLevel in the text.
            var pair = new Dictionary<string, string>() {
                { logSource, ls }, { logType, ln }, { sourceName, sn },
                { eventID, ei.ToString() }, { logLevel, ll },
                { category, ctg }, { watchServer, wSvr }, { watchUser, wUsr }};
            var res = pair.Select(r => { return string.Format(AddInfoKeyValueFormat, r.Key, r.Value); }).ToArray();
            return string.Join(" ", res);
        }

        /// <summary>
        /// Looks up each listed key in addInfo and, where it matches, assigns the value through the
        /// branches below. Unmatched keys leave properties unchanged, and the result is true in
        /// every case.
        /// </summary>
        static bool parseAddInfo(ref VMTasklog item, string addInfo)
        {
            var isSuccess = true;
            var keys = new List<string>();
            keys.Add(logSource);
            keys.Add(logType);
            keys.Add(sourceName);
            keys.Add(eventID);
            keys.Add(logLevel);
            keys.Add(category);
            keys.Add(watchServer);
            keys.Add(watchUser);

            foreach (var k in keys)
            {
                var pattern = string.Format(AddInfoKeyValueParse, k);

                Match match = Regex.Match(addInfo, pattern);
                if (match.Success)
                {
                    var val = match.Groups["val"].Value;
                    if (k.Equals(logSource))
                        item.LogSource = val;
                    if (k.Equals(logType))
                        item.LogType = val;
                    if (k.Equals(sourceName))
                        item.SourceName = val;
                    if (k.Equals(eventID))
                    {
                        // EventID changes only when the text converts to an int; otherwise the
                        // earlier value stays.
                        int ei = 0;
                        if (LIB.Extensions.ToInt(val, out ei))
                            item.EventID = ei;
                    }
                    if (k.Equals(category))
                        item.Category = val;
                    if (k.Equals(watchServer))
                        item.WatchServer = val;
                    if (k.Equals(watchUser))
                        item.WatchUser = val;
                }
            }

            return isSuccess;
        }

        public override bool Equals(object obj)
        {
            // Equal when Kind and LogSource match; the other log fields and the base fields are
            // not compared.
            var target = obj as VMTasklog;
            if (target == null)
                return false;

            if (!this.Kind.Equals(target.Kind))
                return false;

            if (!this.LogSource.Equals(target.LogSource))
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            // Hashes the same two fields that Equals compares.
            return Kind.GetHashCode() ^ LogSource.GetHashCode();
        }
    }

    /// <summary>
    /// Host agent variant with the fixed log source TaskLog_HostAgent. The parameterless
    /// constructor also sets ObjectName to HostAgent, the value ParseFromObjectName maps back to
    /// this class.
    /// </summary>
    public class VMTasklogHost : VMTasklog
    {
        public static readonly string LogSourceName = "TaskLog_HostAgent";
        public static string ItemType { get { return BomETLConfigure.CVMTasklogHost; } }

        public VMTasklogHost()
            : base(ItemType, LogSourceName)
        {
            this.ObjectName = isHostKey;
        }

        public VMTasklogHost(XElement xe, bool isExc = false)
            : base(xe, ItemType, LogSourceName, isExc)
        {
        }
    }

    /// <summary>
    /// Virtual center variant, the fallback whenever a name does not match the host values.
    /// </summary>
    public class VMTasklogVCenter : VMTasklog
    {
        public static readonly string LogSourceName = "TaskLog_VirtualCenter";
        public static string ItemType { get { return BomETLConfigure.CVMTasklogVCenter; } }

        public VMTasklogVCenter()
            : base(ItemType, LogSourceName)
        {
            this.ObjectName = isVCenterKey;
        }
        public VMTasklogVCenter(XElement xe, bool isExc = false)
            : base(xe, ItemType, LogSourceName, isExc)
        {
        }
    }
}
