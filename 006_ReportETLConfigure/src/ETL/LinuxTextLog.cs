/*
 * Represents a text-log watch item. LogSource, LogType, SRC, LogLevel and ID are stored as child
 * elements of the XML element conf, while Category, WatchServer and WatchUser are plain
 * properties. Loading from an XML element stamps AddInfo with a single LogSource pair and sets
 * LogSource and Kind to ItemType. The seven-argument Parse fills the log fields and builds
 * DataAddInfo from eight pairs. The column-based Parse and Parse(setupId, addInfo) fill only base
 * fields and use the base formatters. Equality and hashing combine LogType, SourceName, LogLevel
 * and EventID, and every getter of those values creates its element when absent.
 */
using ReportETLConfigure.DB;
using ReportETLConfigure.LIB;
using System;
using System.Linq;
using System.Xml.Linq;

namespace ReportETLConfigure.ETL
{
    /// <summary>
    /// Each of the five XML-backed properties adds its child element to conf when it is missing, so
    /// reading any of them can change conf.
    /// </summary>
    public class LinuxTextLog : ETLItem
    {
        #region 定義EventLog.xml中標籤的Key值

        /// <summary>
        /// Event Logs xml配置檔 標籤
        /// </summary>		
        public static XName PLogSource = BomETLConfigure.ns + "LogSource";

        /// <summary>
        /// Event Logs xml配置檔 標籤
        /// </summary>		
        public static XName PLogType = BomETLConfigure.ns + "LogType";

        /// <summary>
        /// Event Logs xml配置檔 標籤
        /// </summary>		
        public static XName PSourceName = BomETLConfigure.ns + "SRC";

        /// <summary>
        /// Event Logs xml配置檔 標籤
        /// </summary>		
        public static XName PLogLevel = BomETLConfigure.ns + "LogLevel";

        /// <summary>
        /// Event Logs xml配置檔 標籤
        /// </summary>		
        public static XName PEventID = BomETLConfigure.ns + "ID";
        #endregion

        /// <summary>
        /// Key names for the Additional_Info pairs that formatDataAddInfo writes; sourceName and
        /// eventID use the short element names SRC and ID.
        /// </summary>
        private const string category = "Category";
        private const string watchServer = "WatchServer";
        private const string watchUser = "WatchUser";
        private const string logSource = "LogSource";
        private const string logType = "LogType";
        private const string sourceName = "SRC";
        private const string logLevel = "LogLevel";
        private const string eventID = "ID";
        /// <summary>
        /// 顯示在UI上Item的Kinde值
        /// </summary>
        public override string ListViewItemKind
        {
            get { return ItemKey; }
        }

        /// <summary>
        /// 顯示在UI上Item的Object值
        /// </summary>
        public override string ListViewItemObject
        {
            // The object and value columns are both blank for this item, so only the kind is
            // shown.
            get { return string.Empty; }
        }

        /// <summary>
        /// 顯示在UI上Item的Value值
        /// </summary>
        public override string ListViewItemValue
        {
            get { return string.Empty; } //顯示內容之數值
        }

        #region 實作 Equal , GetHashCode   (容許 LogType, Source Name, LogLevel, EventID相同則代表兩個 LinuxTextLog 物件相同)
        /// <summary>
        /// 評估 2個該物件是否相等 根據 LogType, Source Name, LogLevel, EventID判斷若四者都相等 則回傳true
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Items match only when LogType, SourceName and LogLevel are ordinally equal strings
            // and EventID is the same number. The getters create missing elements, so none of
            // these values is null.
            LinuxTextLog evLog = obj as LinuxTextLog;
            if (evLog == null)
                return false;
            // The fields are checked in a fixed order, and the method returns false at the first
            // one that differs.
            if (!(LogType.Equals(evLog.LogType)))
                return false;
            if (!(SourceName.Equals(evLog.SourceName)))
                return false;
            if (!(LogLevel.Equals(evLog.LogLevel)))
                return false;
            if (!(EventID.Equals(evLog.EventID)))
                return false;

            return true;
        }
        /// <summary>
        /// 比照產生 hash code ( LogType, Source Name, LogLevel, EventID四者進行 XOR 運算)
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Combines the same four values that Equals compares, so equal items always hash
            // alike; EventID contributes its int hash, which is the number itself.
            return LogType.GetHashCode() ^ SourceName.GetHashCode() ^ LogLevel.GetHashCode() ^ EventID.GetHashCode();
        }
        #endregion


        #region 建構函數

        /// <summary>
        /// Builds just one pair, LogSource set to ItemType, and includes none of the log fields
        /// that formatDataAddInfo adds.
        /// </summary>
        private static string formatAddInfo()
        {
            var tmp = new[] { 
                new { key = logSource, val = ItemType },
            }.Select(r => string.Format(AddInfoKeyValueFormat, r.key, r.val));

            // With a single pair the join adds no spaces, so AddInfo is exactly that pair.
            return string.Join(" ", tmp.ToArray());
        }

        /// <summary>
        /// Writes eight pairs in a fixed order: LogSource (always ItemType), LogType, SRC, ID,
        /// LogLevel, Category, WatchServer, WatchUser, joined by single spaces. The ID is written
        /// as its decimal text, and a null string value formats as empty.
        /// </summary>
        private static string formatDataAddInfo(string lt, string sn, string ll, int ei, string ctg, string wSvr, string wUsr)
        {
            var tmp = new[] { 
                new { key = logSource, val = ItemType },
                new { key = logType, val = lt },
                new { key = sourceName, val = sn },
                new { key = eventID, val = ei.ToString() },
                new { key = logLevel, val = ll },
                new { key = category, val = ctg },
                new { key = watchServer, val = wSvr },
                new { key = watchUser, val = wUsr }
            }.Select(r => string.Format(AddInfoKeyValueFormat, r.key, r.val));

            return string.Join(" ", tmp.ToArray());
        }

        /// <summary>
        /// 解析設定檔 建構函數
        /// </summary>
        /// <param name="elm">xml檔案中Target element</param>
        /// <param name="isExc">mark此物件是否為排除項</param>
        public LinuxTextLog(XElement elm, bool isExc = false)
            : base(elm, isExc)
        {
            // The base constructor has already read elm. Loading from XML then replaces AddInfo
            // with the single LogSource pair and sets LogSource and Kind to ItemType, whatever the
            // element held before.
            AddInfo = formatAddInfo();
            LogSource = ItemType;
            Kind = ItemType;
        }

        /// <summary>
        /// 預設建構函數
        /// </summary>
        public LinuxTextLog()
            : base(new XElement(
                BomETLConfigure.PTarget,
                new XElement(ETLItem.PKind),
                new XElement(ETLItem.PObject),
                new XElement(ETLItem.PValue)
            ))
        {

        }
        #endregion

        /// <summary>
        /// 回傳此Item的類型
        /// </summary>
        public static string ItemKey
        {
            // ItemKey comes from the BomETLConfigure constant, while ItemType is the literal
            // LinuxTextLog. The list view kind uses ItemKey, but LogSource, Kind and the LogSource
            // pair use ItemType.
            get { return BomETLConfigure.CLinuxTextLog; }
        }

        /// <summary>
        /// 回傳此Item的類型
        /// </summary>
        public static string ItemType
        {
            get { return "LinuxTextLog"; }
        }

        #region 各種屬性             
        public string LogSource
        {
            get
            {
                // LogSource is stored in a LogSource child of conf; the XML constructor always
                // sets it to ItemType.
                XName name = PLogSource;
                XElement Pname = conf.Element(name);
                //查看是否有Name這個Element 若不存在 則重新在xml中建立一個
                if (Pname == null)
                    conf.Add(new XElement(name));
                //回傳Name值
                return conf.Element(name).Value;
            }
            set
            {
                XName name = PLogSource;
                // The setter adds the element first so that it can assign Value on a conf that
                // lacks LogSource.
                XElement Pname = conf.Element(name);
                //查看是否有Name這個Element 若不存在 則重新在xml中建立一個
                if (Pname == null)
                    conf.Add(new XElement(name));
                //改變Name值
                conf.Element(name).Value = value;
            }
        }
        /// <summary>
        /// 此事件記錄日誌的名稱
        /// </summary>
        public string LogType
        {
            get
            {
                // The create-if-missing step gives an empty string for a conf without LogType,
                // which Equals and GetHashCode rely on.
                XName name = PLogType;
                XElement Pname = conf.Element(name);
                //查看是否有Name這個Element 若不存在 則重新在xml中建立一個
                if (Pname == null)
                    conf.Add(new XElement(name));
                //回傳Name值
                return conf.Element(name).Value;
            }
            set
            {
                XName name = PLogType;
                XElement Pname = conf.Element(name);
                //查看是否有Name這個Element 若不存在 則重新在xml中建立一個
                if (Pname == null)
                    conf.Add(new XElement(name));
                //改變Name值
                conf.Element(name).Value = value;
            }
        }

        /// <summary>
        /// 事件來源名稱
        /// </summary>
        public string SourceName
        {
            get
            {
                // Stored under the short element name SRC, which is also the key used for its
                // pair.
                XName name = PSourceName;
                XElement Pname = conf.Element(name);
                //查看是否有這個Element 若不存在 則重新在xml中建立一個
                if (Pname == null)
                    conf.Add(new XElement(name));
                //回傳值
                return conf.Element(name).Value;
            }
            set
            {
                XName name = PSourceName;
                XElement Pname = conf.Element(name);
                //查看是否有這個Element 若不存在 則重新在xml中建立一個
                if (Pname == null)
                    conf.Add(new XElement(name));
                //改變值
                conf.Element(name).Value = value;
            }
        }

        /// <summary>
        /// 記錄層級類型
        /// </summary>
        public string LogLevel
        {
            get
            {
                // Same create-if-missing pattern, for the LogLevel element.
                XName name = PLogLevel;
                XElement Pname = conf.Element(name);
                //查看是否有 Element 若不存在 則重新在xml中建立一個
                if (Pname == null)
                    conf.Add(new XElement(name));
                //回傳值
                return conf.Element(name).Value;
            }
            set
            {
                XName name = PLogLevel;
                XElement Pname = conf.Element(name);
                //查看是否有 Element 若不存在 則重新在xml中建立一個
                if (Pname == null)
                    conf.Add(new XElement(name));
                //改變值
                conf.Element(name).Value = value;
            }
        }

        /// <summary>
        /// 事件 ID
        /// </summary>
        public int EventID
        {
            // A missing ID element is created with the value 0 before parsing, so the XML gains an
            // ID of 0 on the first read.
            get
            {
                //回傳 ID 的 Element
                XElement Pname = conf.Element(PEventID);
                //若沒此Element 為 0
                if (Pname == null)
                    conf.Add(new XElement(PEventID, 0));
                // If ToInt fails to parse, what is returned depends on how Extensions.ToInt sets
                // its out value; the Int32.MinValue start value does not survive an out call.
                int number = Int32.MinValue;
                LIB.Extensions.ToInt(conf.Element(PEventID).Value, out number);
                return number;
            }
            set
            {
                // The setter writes the number as decimal text, the form the getter parses back;
                // 42 is stored as 42.
                XName name = PEventID;
                XElement Pname = conf.Element(name);
                //查看是否有ID 這個Element 若不存在 則重新在xml中建立一個
                if (Pname == null)
                    conf.Add(new XElement(name));
                //改變ID值
                conf.Element(name).Value = value.ToString();
            }
        }

        /// <summary>
        /// Category, WatchServer and WatchUser are not stored in conf. They exist only on the
        /// object and in the pairs built by formatDataAddInfo.
        /// </summary>
        public string Category
        {
            set;
            get;
        }

        public string WatchServer
        {
            set;
            get;
        }

        public string WatchUser
        {
            set;
            get;
        }

        #endregion

        /// <summary>
        /// 從監控項目挑出相關資訊 給予ETL格式的各項值
        /// </summary>
        /// <param name="monItem"></param>
        /// <returns></returns>
        public static LinuxTextLog Parse(MonitorItem monItem)
        {
            var item = new LinuxTextLog();

            return item;
        }   

        /// <summary>
        /// 從DB來的欄位 賦予各項值
        /// </summary>
        /// <param name="lt"></param>
        /// <param name="sn"></param>
        /// <param name="ll"></param>
        /// <param name="ei"></param>
        /// <param name="ctg"></param>
        /// <param name="wSvr"></param>
        /// <param name="wUsr"></param>
        /// <returns></returns>
        public static LinuxTextLog Parse(string lt, string sn, string ll, int ei, string ctg, string wSvr, string wUsr)
        {
            // The initializer runs after the default constructor, whose Kind element is empty.
            // LogType, SourceName, LogLevel and EventID are written into conf, while Kind, AddInfo
            // and SetupId are not assigned here.
            var item = new LinuxTextLog()
            {
                LogType = lt,
                SourceName = sn,
                LogLevel = ll,
                EventID = ei,
                Category = ctg,
                WatchServer = wSvr,
                WatchUser = wUsr,
                DataAddInfo = formatDataAddInfo(
                    lt,
                    sn,
                    ll,
                    ei,
                    ctg,
                    wSvr,
                    wUsr
                )
            };


            return item;
        }

        /// <summary>
        /// 從DB來的欄位 賦予各項值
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
        public static LinuxTextLog Parse(long setId, string kind, string oName, string vName, string wScale, string wSymbol, 
            int gEnable = 0, int gId = 0, string gName = "",
            int mEnable = 0, int mId = 0, string mName = "",
            string mYValue = "0",
            string mYCond = "0",
            string mRValue = "0",
            string mRCond = "0")
        {
            // Only base fields are assigned, so LogType, SourceName, LogLevel and EventID keep the
            // empty defaults of a new item.
            var item = new LinuxTextLog();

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
            // Both strings come from the base formatters alone, so no LogSource or other log pairs
            // are appended, unlike the AddInfo the XML constructor builds.
            item.AddInfo = ETLItem.baseFormatAddInfo(kind, oName, vName, wScale, wSymbol, mYValue, mYCond, mRValue, mRCond, gEnable, gId, gName, mEnable, mId, mName);
            item.DataAddInfo = ETLItem.baseFormatDataAddInfo(kind, oName, vName, wScale, wSymbol, mYValue, mYCond, mRValue, mRCond);

            return item;
        }
        /// <summary>
        /// 從DB來拉的Additional_Info欄位 賦予各項值
        /// </summary>
        /// <param name="setupId"></param>
        /// <param name="addInfo"></param>
        /// <returns></returns>
        public static LinuxTextLog Parse(long setupId, string addInfo)
        {
            // The default item has an empty Kind element until the copied base fields assign Kind.
            var item = new LinuxTextLog();
            item.SetupId = setupId;

            // baseItem shares item's conf, so the base parser fills item's XML directly. LogType,
            // SRC, LogLevel and ID are not read from addInfo.
            var baseItem = new ETLItem(item.conf);
            ETLItem.baseParseAddInfo(ref baseItem, addInfo);
            item.Kind = baseItem.Kind;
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
            // AddInfo is kept as the given text. DataAddInfo is rebuilt from the copied base
            // fields only, with no log pairs.
            item.AddInfo = addInfo;
            item.DataAddInfo = ETLItem.baseFormatDataAddInfo(item.Kind, item.ObjectName, item.ValueName, item.Scale, item.Symbol, item.MonY_Value, item.MonY_Cond, item.MonR_Value, item.MonR_Cond);

            return item;
        }
    }
}
