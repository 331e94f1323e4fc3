/*
 * EventLog is an event-log monitoring target whose settings live as child elements of the base
 * class's `conf` XML element. Its XML-backed properties each read or write one named child, adding
 * an empty child first if it is missing. Constructors and the static `Parse` overloads build items
 * from a target element, from database column values, from list-view columns, or from a stored
 * add-info string. They fill `AddInfo` and `DataAddInfo` with space-joined key/value pairs written
 * through the base `AddInfoKeyValueFormat`. Equality and hashing look only at LogType, SourceName,
 * LogLevel and EventID.
 */
using ReportETLConfigure.LIB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ReportETLConfigure.ETL
{
    /// <summary>
    /// EventLog target item
    /// </summary>
    public class EventLog : ETLItem
    {
        /// <summary>
        /// EventLog Namespace
        /// </summary>
        public static XName PLogSource = BomETLConfigure.ns + "LogSource";

        /// <summary>
        /// EventLog Namespace
        /// </summary>
        public static XName PLogType = BomETLConfigure.ns + "LogType";

        /// <summary>
        /// EventLog Namespace
        /// </summary>
        public static XName PSourceName = BomETLConfigure.ns + "SRC";

        /// <summary>
        /// EventLog Namespace
        /// </summary>
        public static XName PLogLevel = BomETLConfigure.ns + "LogLevel";

        /// <summary>
        /// EventLog Namespace
        /// </summary>
        public static XName PEventID = BomETLConfigure.ns + "ID";
        
        /// <summary>
        /// Add-Info: EventLog category key
        /// </summary>
        private const string category = "Category";

        /// <summary>
        /// Add-Info: EventLog watchServer key
        /// </summary>
        private const string watchServer = "WatchServer";

        /// <summary>
        /// Add-Info: EventLog watchUser key
        /// </summary>
        private const string watchUser = "WatchUser";

        /// <summary>
        /// Add-Info: EventLog LogSource key
        /// </summary>
        private const string logSource = "LogSource";

        /// <summary>
        /// Add-Info: EventLog LogType key
        /// </summary>
        private const string logType = "LogType";

        /// <summary>
        /// Add-Info: EventLog SourceName key
        /// </summary>
        private const string sourceName = "SRC";

        /// <summary>
        /// Add-Info: EventLog LogLevel key
        /// </summary>
        private const string logLevel = "LogLevel";

        /// <summary>
        /// Add-Info: EventLog EventID key
        /// </summary>
        private const string eventID = "ID";

        /// summary>Get ListView row-item "Kind" Text</summary>
        public override string ListViewItemKind
        {
            get {
                return ItemKey;
            }
        }

        /// summary>Get ListView row-item "Object" Text</summary>
        public override string ListViewItemObject
        {
            get {
                // The Object column shows `LogSource`, which the XML constructor sets to
                // "EventLog". An item made by the default constructor shows an empty string here
                // until `LogSource` is assigned.
                return LogSource;
            }
        }

        /// summary>Get ListView row-item "Value" Text</summary>
        public override string ListViewItemValue
        {
            get {
                // Event-log rows always show an empty Value column.
                return string.Empty;
            }
        }

        /// <summary>
        /// Item For Etc Key
        /// </summary>
        public static string ItemKey
        {
            get {
                return BomETLConfigure.CEventLog;
            }
        }

        /// <summary>
        /// EventLog kind
        /// </summary>
        public static string ItemType
        {
            get {
                return "EventLog";
            }
        }

        /// <summary>
        /// create ETC instance by parse XElement 
        /// </summary>
        /// <param name="elm">EventLog Formatted XElement</param>
        /// <param name="isExc">has Exclude tag</param>
        public EventLog(
            XElement elm,
            bool isExc = false
            ) : base(elm, isExc)
        {
            // `AddInfo` is replaced with the single LogSource pair built by `formatAddInfo`.
            // `LogSource` and `Kind` are then both set to "EventLog", and the `LogSource` write
            // adds a LogSource child to `conf` if there is none.
            AddInfo = formatAddInfo();
            LogSource = ItemType;
            Kind = ItemType;
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public EventLog()
            : base(new XElement(BomETLConfigure.PTarget,
                new XElement(PKind),
                new XElement(PObject),
                new XElement(PValue)
            ))
        {
        }

        /// <summary>
        /// EventLog LogSource
        /// </summary>
        public string LogSource
        {
            // Reading is not side-effect free: a missing LogSource child is added empty before its
            // value is returned. The second lookup therefore always finds an element, and the
            // getter returns "" rather than null.
            get {
                var target = PLogSource;
                var logSource = conf.Element(target);
                if (logSource == null)
                    conf.Add(new XElement(target));
                return conf.Element(target).Value;
            }
            // Assigning null throws `ArgumentNullException`, because `XElement.Value` rejects
            // null. The missing child is created first so that the assignment always has an
            // element to write to.
            set {
                var target = PLogSource;
                var logSource = conf.Element(target);
                if (logSource == null)
                    conf.Add(new XElement(target));
                conf.Element(target).Value = value;
            }
        }

        /// <summary>
        /// EventLog LogType
        /// </summary>
        public string LogType
        {
            // Same create-on-read pattern as `LogSource`, keyed on the LogType child. A fresh item
            // yields "", so `Equals` and `GetHashCode` can call methods on the result without a
            // null check.
            get {
                var target = PLogType;
                var logType = conf.Element(target);
                if (logType == null)
                    conf.Add(new XElement(target));
                return conf.Element(target).Value;
            }
            set {
                var target = PLogType;
                var logType = conf.Element(target);
                if (logType == null)
                    conf.Add(new XElement(target));
                conf.Element(target).Value = value;
            }
        }

        /// <summary>
        /// EventLog SourceName
        /// </summary>
        public string SourceName
        {
            // Backed by the child named "SRC" (`PSourceName`), not by an element called
            // SourceName. Add-info strings use the same "SRC" key through the `sourceName`
            // constant.
            get {
                var target = PSourceName;
                var sourceName = conf.Element(target);
                if (sourceName == null)
                    conf.Add(new XElement(target));
                return conf.Element(target).Value;
            }
            set {
                var target = PSourceName;
                var sourceName = conf.Element(target);
                if (sourceName == null)
                    conf.Add(new XElement(target));
                conf.Element(target).Value = value;
            }
        }

        /// <summary>
        /// EventLog LogLevel
        /// </summary>
        public string LogLevel
        {
            // Same create-on-read pattern, keyed on the LogLevel child. Both getter and setter add
            // the element when it is absent.
            get {
                var target = PLogLevel;
                var lgv = conf.Element(target);
                if (lgv == null)
                    conf.Add(new XElement(target));
                return conf.Element(target).Value;
            }
            set {
                var target = PLogLevel;
                var lgv = conf.Element(target);
                if (lgv == null)
                    conf.Add(new XElement(target));
                conf.Element(target).Value = value;
            }
        }

        /// <summary>
        /// EventLog ID
        /// </summary>
        public int EventID
        {
            // The stored ID is text, so reading converts it. When the ID child is absent it is
            // created with content 0, and "0" is then passed to the `ToInt` extension. The
            // property returns whatever `ToInt` places in its out argument.
            get {
                var target = PEventID;
                var evid = conf.Element(target);
                if(evid == null)
                    conf.Add(new XElement(target, 0));
                var val = int.MinValue;
                conf.Element(target).Value.ToInt(out val);
                return val;
            }
            // The number is stored as its decimal string, so setting 4625 writes the text "4625"
            // into the ID child. Unlike the getter, a missing child is added empty and filled only
            // by this assignment.
            set {
                var target = PEventID;
                var evid = conf.Element(target);
                if(evid == null)
                    conf.Add(new XElement(target));
                conf.Element(target).Value = value.ToString();
            }
        }

        /// <summary>
        ///Category
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// WatchServer
        /// </summary>
        public string WatchServer { get; set; }

        /// <summary>
        /// WatchUser
        /// </summary>
        public string WatchUser { get; set; }

        #region NT_XElementInterpret

        /// <summary>
        /// equals method for EventLog item
        /// </summary>
        /// <param name="obj">another object</param>
        /// <returns>Item is Equals or not</returns>
        public override bool Equals(object obj)
        {
            // Two event-log items are equal when these four XML-backed values match. `LogSource`,
            // `Category`, `WatchServer`, `WatchUser` and every base-class field are not compared.
            // Any other type, or null, compares unequal.
            var item = obj as EventLog;
            if (item == null)
                return false;

            // The getters add any missing children to both items' `conf`, so comparing two items
            // can change their XML. String comparison here is ordinal and case-sensitive.
            if (!LogType.Equals(item.LogType))
                return false;
            if (!SourceName.Equals(item.SourceName))
                return false;
            if (!LogLevel.Equals(item.LogLevel))
                return false;
            if (!EventID.Equals(item.EventID))
                return false;

            return true;
        }

        /// <summary>
        /// EventLog get hash-code
        /// </summary>
        /// <returns>hash-code</returns>
        public override int GetHashCode()
        {
            // Hashes the same four values that `Equals` compares, so equal items get equal hash
            // codes. XOR means the order of the fields does not affect the result.
            return LogType.GetHashCode()
                ^ SourceName.GetHashCode()
                ^ LogLevel.GetHashCode()
                ^ EventID.GetHashCode()
                ;
        }
        #endregion NT_XElementInterpret

        #region NT_DBMonitorTable
        /// <summary>
        /// Format Additional-Info holding the log source
        /// </summary>
        /// <returns>formatted additional_info</returns>
        private static string formatAddInfo()
        {
            // Builds one pair, LogSource with value "EventLog", through the base key/value format.
            // The join below therefore has a single element and adds no separator.
            var ctg = new Dictionary<string, string>()
            {
                { logSource, EventLog.ItemType },
            }
                .Select(r => { return string.Format(AddInfoKeyValueFormat, r.Key, r.Value); })
                .ToArray();
            var result = string.Join(" ", ctg);
            return result;
        }
        private static string formatDataAddInfo(
            string lt, string sn, string ll, int ei, 
            string ctg, string wSvr, string wUsr)
        {
            // Eight pairs: the fixed LogSource entry, the four event-log values, then `Category`,
            // `WatchServer` and `WatchUser`. The keys are distinct constants; adding a duplicate
            // key to this initializer would throw `ArgumentException` when it runs. A null value
            // formats as empty text after its key.
            var addinfo = new Dictionary<string, string>()
            {
                { logSource, ItemType },

                { logType, lt },
                { sourceName, sn },
                { eventID, ei.ToString() },
                { logLevel, ll },

                { category, ctg },
                { watchServer, wSvr },
                { watchUser, wUsr },
            }.Select(r => { return string.Format(AddInfoKeyValueFormat, r.Key, r.Value); })
            .ToArray();
            var result = string.Join(" ", addinfo);
            return result;
        }

        /// <summary>
        /// Auto Select Event-log kind
        /// </summary>
        /// <param name="monItem">target item</param>
        /// <returns>EventLog kind</returns>
        public static EventLog Parse(ReportETLConfigure.DB.MonitorItem monItem)
        {
            // Returns a new item built by the default constructor. Its XML-backed properties read
            // as empty strings and `EventID` as the `ToInt` result for "0".
            return new EventLog();
        }

        /// <summary>
        /// create ETC instance from DB values
        /// </summary>
        /// <param name="lt">LogType</param>
        /// <param name="sn">SourceName</param>
        /// <param name="ll">LogLevel</param>
        /// <param name="ei">ID</param>
        /// <param name="ctg">Category</param>
        /// <param name="wSvr">Watch Server</param>
        /// <param name="wUsr">Watch User</param>
        /// <returns>EventLog kind</returns>
        public static EventLog Parse(string lt, string sn, string ll, int ei, string ctg,string wSvr, string wUsr)
        {
            // The initializer runs after the default constructor, so each event-log setter writes
            // into the new `conf`. A null `lt`, `sn` or `ll` throws at that point. `Category`,
            // `WatchServer` and `WatchUser` are plain properties kept outside the XML; they are
            // stored only in `DataAddInfo`, which is built from the same arguments.
            var evLog = new EventLog()
            {
                LogType = lt,
                SourceName = sn,
                LogLevel = ll,
                EventID = ei,

                Category = ctg,
                WatchServer = wSvr,
                WatchUser = wUsr,

                DataAddInfo = formatDataAddInfo(lt, sn, ll, ei, ctg, wSvr, wUsr),
            };
            return evLog;
        }

        /// <summary>
        /// 一覧ではこちらメソッドを使用している為
        /// AddInfo-Format を使用する一覧版
        /// </summary>
        /// <param name="setId"></param>
        /// <param name="kind"></param>
        /// <param name="oName"></param>
        /// <param name="vName"></param>
        /// <param name="wScale"></param>
        /// <param name="wSymbol"></param>
        /// <param name="gEnable"></param>
        /// <param name="gId"></param>
        /// <param name="gName"></param>
        /// <param name="mEnable"></param>
        /// <param name="mId"></param>
        /// <param name="mName"></param>
        /// <param name="mYValue"></param>
        /// <param name="mYCond"></param>
        /// <param name="mRValue"></param>
        /// <param name="mRCond"></param>
        /// <returns></returns>
        public static EventLog Parse(long setId, string kind, string oName, string vName, string wScale, string wSymbol, int gEnable = 0, int gId = 0, string gName = "", int mEnable = 0, int mId = 0, string mName = "", string mYValue = "0", string mYCond = "0", string mRValue = "0", string mRCond = "0")
        {
            // List-view overload: only base fields are set. `AddInfo` and `DataAddInfo` come from
            // the base formatters with these same arguments. No event-log values are passed in, so
            // `LogType`, `SourceName`, `LogLevel` and `EventID` keep their empty or default
            // readings.
            return new EventLog()
            {
                Kind = kind,
                ObjectName = oName,
                ValueName = vName,
                Scale = wScale,
                Symbol = wSymbol,
                GrpEnable = gEnable,
                GrpId = gId,
                GrpName = gName,
                MonEnable = mEnable,
                MonId = mId,
                MonName = mName,
                MonY_Value = mYValue,
                MonY_Cond = mYCond,
                MonR_Value = mRValue,
                MonR_Cond = mRCond,
                AddInfo = baseFormatAddInfo(kind, oName, vName, wScale, wSymbol, mYValue, mYCond, mRValue, mRCond,
                    gEnable, gId, gName, mEnable, mId, mName),
                DataAddInfo = baseFormatDataAddInfo(kind, oName, vName, wScale, wSymbol, mYValue, mYCond, mRValue, mRCond)

            };
        }
        /// <summary>
        /// Rebuilds an item from a stored add-info string. The base fields are parsed into a
        /// temporary item, then copied over. The original string is kept as `AddInfo`, and
        /// `DataAddInfo` is regenerated afterwards.
        /// </summary>
        public static EventLog Parse(long setupId, string addInfo)
        {
            var evLog = new EventLog();
            evLog.SetupId = setupId;
            // `work` is a temporary base item built on this item's `conf`. The base parser fills
            // its fields, and each one is copied to `evLog` below.
            var work = new ETLItem(evLog.conf);
            // Passed by ref, so the fields copied below are read from whatever instance `work`
            // refers to after the parser returns.
            baseParseAddInfo(ref work, addInfo);
            evLog.Kind = work.Kind;
            evLog.ObjectName = work.ObjectName;
            evLog.ValueName = work.ValueName;
            evLog.Scale = work.Scale;
            evLog.Symbol = work.Symbol;
            evLog.GrpEnable = work.GrpEnable;
            evLog.GrpId = work.GrpId;
            evLog.GrpName = work.GrpName;
            evLog.MonEnable = work.MonEnable;
            evLog.MonId = work.MonId;
            evLog.MonName = work.MonName;
            evLog.MonY_Value = work.MonY_Value;
            evLog.MonY_Cond = work.MonY_Cond;
            evLog.MonR_Value = work.MonR_Value;
            evLog.MonR_Cond = work.MonR_Cond;
            // The incoming string is stored unchanged rather than re-formatted. `DataAddInfo` is
            // built only after every field has been copied, because the formatter reads them from
            // `evLog`. No event-log keys are parsed from the string here.
            evLog.AddInfo = addInfo;
            evLog.DataAddInfo = baseFormatDataAddInfo(
                evLog.Kind, evLog.ObjectName, evLog.ValueName, evLog.Scale, evLog.Symbol,
                evLog.MonY_Value, evLog.MonY_Cond, evLog.MonR_Value, evLog.MonR_Cond);
            return evLog;
        }
        #endregion NT_DBMonitorTable
    }
}
