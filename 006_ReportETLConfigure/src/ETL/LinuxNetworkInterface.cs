/*
 * Models one network counter item for the ETL configuration. Counter is stored in the XML element
 * conf, while Instance and Diff are plain properties. The long Parse splits an object name like
 * \Network(eth0)\RxBytes into Instance and Counter and takes Diff from a -Diff: option. It then
 * builds AddInfo with Category, Counter, Instance and Diff pairs after the base part, while
 * DataAddInfo gets only Category, Counter and Instance. Parse(setupId, addInfo) reads those pairs
 * back through parseAddInfo, then splits the object name again, and that split decides the final
 * Instance and Counter. Equality rests on Counter alone.
 */
using ReportETLConfigure.DB;
using ReportETLConfigure.LIB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace ReportETLConfigure.ETL
{
    /// <summary>
    /// Only Counter is backed by conf here. Its getter adds an empty Counter child when one is
    /// missing, so reading it can change conf.
    /// </summary>
    public class LinuxNetworkInterface : ETLItem
    {
        #region 定義xml中標籤的Key值

        /// <summary>
        /// xml配置檔 標籤
        /// </summary>		
        public static XName PCounter = BomETLConfigure.ns + "Counter";
        #endregion
        /// <summary>
        /// Key names for the Additional_Info pairs. parseAddInfo searches for Counter, Instance and
        /// Diff but not Category, which is the fixed Ctgr.
        /// </summary>
        private const string category = "Category";
        private const string counter = "Counter";
        private const string instance = "Instance";
        private const string diff = "Diff";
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
            // The object column shows the counter name only; the instance is not displayed.
            get { return Counter; }
        }

        /// <summary>
        /// 顯示在UI上Item的Value值
        /// </summary>
        public override string ListViewItemValue
        {
            get { return string.Empty; } //顯示內容之數值
        }

        /// <summary>
        /// 回傳此Item的類型
        /// </summary>
        public static string ItemKey
        {
            get { return BomETLConfigure.CLinuxNetworkInterface; }
        }

        /// <summary>
        /// 回傳此Item的類型
        /// </summary>
        public static string ItemType
        {
            get { return ItemKey; }
        }

        /// <summary>
        /// ctgr
        /// </summary>
        public string Ctgr
        {
            get
            {
                // Constant category, written as the Category pair in both AddInfo and DataAddInfo.
                return "Network";
            }
        }

        /// <summary>
        /// 計數器名稱
        /// </summary>
        public string Counter
        {
            get
            {
                XName name = PCounter;
                // The create-if-missing step makes the getter return an empty string, never null,
                // for a conf without Counter; Equals and GetHashCode depend on this.
                XElement Pname = conf.Element(name);
                //查看是否有Name這個Element 若不存在 則重新在xml中建立一個
                if (Pname == null)
                    conf.Add(new XElement(name));
                //回傳Name值
                return conf.Element(name).Value;
            }
            set
            {
                XName name = PCounter;
                XElement Pname = conf.Element(name);
                //查看是否有Name這個Element 若不存在 則重新在xml中建立一個
                if (Pname == null)
                    conf.Add(new XElement(name));
                //改變Name值
                conf.Element(name).Value = value;
            }
        }

        /// <summary>
        /// Instance and Diff live only on the object, not in conf, and are null until a Parse or
        /// parseAddInfo sets them.
        /// </summary>
        public string Instance { set; get; }
        public string Diff { set; get; }

        public string WatchObjNameAddInfo
        {
            get
            {
                // Escapes the SQL Server LIKE wildcards _, [, ], ^ and % with a backslash so that,
                // used with EscapeString, they match themselves; Bytes_Received becomes
                // Bytes\_Received.
                string addinfo = this.Counter.Replace("_", "\\_").Replace("[", "\\[").Replace("]", "\\]").Replace("^", "\\^").Replace("%", "\\%");
                // The verbatim \\ is an escaped backslash for LIKE, and %% matches any instance.
                // The result \\Network(%%)\\Bytes\_Received therefore matches
                // \Network(eth0)\Bytes_Received for every instance name.
                return string.Format(@"\\Network(%%)\\{0}",addinfo);
            }
        }

        public static string EscapeString
        {
            // Clause that declares backslash as the LIKE escape character used by
            // WatchObjNameAddInfo.
            get { return @"ESCAPE '\'"; }
        }

        #region 建構函數

        /// <summary>
        /// 預設建構函數
        /// </summary>
        public LinuxNetworkInterface()
            : base(new XElement(
                BomETLConfigure.PTarget,
                new XElement(ETLItem.PKind, ItemType),
                new XElement(ETLItem.PObject),
                new XElement(ETLItem.PValue)
            ))
        {

        }

        /// <summary>
        /// 解析設定檔 建構函數
        /// </summary>
        /// <param name="xe">xml檔案中Target element</param>
        /// <param name="isExc">mark此物件是否為排除項</param>
        public LinuxNetworkInterface(XElement xe, bool isExc = false)
            : base(xe, isExc)
        {

        }

        #endregion
        /// <summary>
        /// 從DB拉出監控項目,分解出ETL需求格式資料
        /// </summary>
        /// <param name="monItem"></param>
        /// <returns></returns>
        public static LinuxNetworkInterface Parse(MonitorItem monItem)
        {
            // Only setup id, type, names, scale, symbol and option come from the monitor item; the
            // group, monitor and threshold arguments are the long Parse's defaults.
            return Parse(monItem.WatchSetupId, monItem.MonitorType, monItem.ObjectName, monItem.ValueName, monItem.WatchScale, monItem.WatchSymbol, monItem.Option, 0, 0, "", 0, 0, "", "0", "0", "0", "0");
        }


        /// <summary>
        /// 從DB來的Additional_Info欄位 賦予各項值
        /// </summary>
        /// <param name="setupId"></param>
        /// <param name="addInfo"></param>
        /// <returns></returns>
        public static LinuxNetworkInterface Parse(long setupId, string addInfo)
        {
            // The default item starts with its Kind element set to ItemType before addInfo is
            // parsed.
            LinuxNetworkInterface item = new LinuxNetworkInterface();
            item.SetupId = setupId;
            // parseAddInfo sets Counter, Instance, Diff and the base fields. It also builds
            // DataAddInfo from those values before the object-name split below can change Counter
            // and Instance.
            parseAddInfo(ref item, addInfo);

            //拆解Counter
            string pattern = @"\\Network\((?<ins>[^\]]*)\)\\(?<cntr>.*)";
            // The unanchored match on ObjectName decides the final Instance and Counter:
            // \Network(eth0)\RxBytes gives Instance eth0 and Counter RxBytes. Because [^\]]*
            // allows ')', the instance runs to the last ')\' it can reach.
            var match = Regex.Match(item.ObjectName, pattern);
            if (match.Success)
            {
                item.Instance = match.Groups["ins"].Value;
                item.Counter = match.Groups["cntr"].Value;
            }
            else//拆解失敗
            {
                // If ObjectName lacks the \Network(...)\ shape, both fields are cleared even when
                // addInfo had Counter and Instance pairs.
                item.Instance = string.Empty;
                item.Counter = string.Empty;
            }
            return item;
        }

        /// <summary>
        /// 從DB來拉的欄位 賦予各項值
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
        public static LinuxNetworkInterface Parse(long setId, string kind, string oName, string vName, string wScale, string wSymbol, string wOption, int gEnable = 0, int gId = 0, string gName = "", int mEnable = 0, int mId = 0, string mName = "", string mYValue = "0", string mYCond = "0", string mRValue = "0", string mRCond = "0")
        {
            LinuxNetworkInterface result = new LinuxNetworkInterface();
            result.SetupId = setId;
            // Columns are stored as given. oName is kept whole in ObjectName, while its parts go
            // to Instance and Counter below.
            result.Kind = kind;
            result.ObjectName = oName;
            result.ValueName = vName;
            result.Scale = wScale;
            result.Symbol = wSymbol;
            result.GrpEnable = gEnable;
            result.GrpId = gId;
            result.GrpName = gName;
            result.MonEnable = mEnable;
            result.MonId = mId;
            result.MonName = mName;
            result.MonY_Value = mYValue;
            result.MonY_Cond = mYCond;
            result.MonR_Value = mRValue;
            result.MonR_Cond = mRCond;

            string pattern = @"\\Network\((?<ins>[^\]]*)\)\\(?<cntr>.*)";
            // A null oName makes Regex.Match throw ArgumentNullException; a name that does not
            // match leaves Instance and Counter empty.
            var match = Regex.Match(oName, pattern);//拆解Counter
            if (match.Success)
            {
                result.Instance = match.Groups["ins"].Value;
                result.Counter = match.Groups["cntr"].Value;
            }
            else//拆解失敗
            {
                result.Instance = string.Empty;
                result.Counter = string.Empty;
            }

            pattern = @"^-Diff:(?<val>.*)";
            // Only an option starting with -Diff: sets Diff, so -Diff:5 gives 5 and anything else
            // gives an empty Diff. A null option makes Regex.Match throw.
            match = Regex.Match(wOption, pattern);
            if (match.Success)
            {
                result.Diff = match.Groups["val"].Value;
            }
            else
            {
                result.Diff = string.Empty;
            }

            // AddInfo holds the base part with group and monitor fields, plus Category, Counter,
            // Instance and Diff pairs.
            result.AddInfo = formatAddInfo(
                        result.Ctgr,
                        result.Counter,
                        result.Instance,
                        result.Diff,
                        kind,
                        oName,
                        vName,
                        wScale,
                        wSymbol,
                        gEnable, gId, gName,
                        mEnable, mId, mName,
                        mYValue,
                        mYCond,
                        mRValue,
                        mRCond);

            // DataAddInfo takes no Diff argument, so it ends with only the Category, Counter and
            // Instance pairs, and its base part omits group and monitor fields.
            result.DataAddInfo = formatDataAddInfo(
                        result.Ctgr,
                        result.Counter,
                        result.Instance,
                        kind,
                        oName,
                        vName,
                        wScale,
                        wSymbol,
                        mYValue,
                        mYCond,
                        mRValue,
                        mRCond);

            return result;
        }
        /// <summary>
        /// 形成 AdditionalInfo
        /// </summary>
        /// <param name="ct"></param>
        /// <param name="cr"></param>
        /// <param name="ins"></param>
        /// <param name="dif"></param>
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
        private static string formatAddInfo(string ct, string cr, string ins, string dif, string kind, string oName, string vName, string wScale, string wSymbol, int gEnable = 0, int gId = 0, string gName = "", int mEnable = 0, int mId = 0, string mName = "", string mYValue = "0", string mYCond = "0", string mRValue = "0", string mRCond = "0")
        {
            // Pairs go out in the fixed order Category, Counter, Instance, Diff. With Ctgr
            // Network, Counter RxBytes, Instance eth0 and Diff 5, the format receives (Category,
            // Network), (Counter, RxBytes), (Instance, eth0) and (Diff, 5).
            var tmp = new[] { 
                new { key = category, val=ct },
                new {key = counter,val= cr},
                new { key= instance, val = ins },                
                new {key=diff,val=dif }
            }.Select(r => string.Format(AddInfoKeyValueFormat, r.key, r.val));

            // Single spaces separate the pairs, and string.Format writes a null value, such as an
            // unset Diff, as an empty string.
            var addInfo = string.Join(" ", tmp.ToArray());

            var PubAddInfo = ETLItem.baseFormatAddInfo(kind, oName, vName, wScale, wSymbol, mYValue, mYCond, mRValue, mRCond, gEnable, gId, gName, mEnable, mId, mName);
            // The base part comes first, then a space, then the network pairs; if the base part is
            // empty, no leading space is added.
            if (string.IsNullOrEmpty(PubAddInfo))
                PubAddInfo = addInfo;
            else
                PubAddInfo = PubAddInfo + " " + addInfo;

            return PubAddInfo;
        }

        /// <summary>
        /// 格式化 DataAddInfo
        /// </summary>
        /// <param name="ct"></param>
        /// <param name="cr"></param>
        /// <param name="ins"></param>
        /// <param name="kind"></param>
        /// <param name="oName"></param>
        /// <param name="vName"></param>
        /// <param name="wScale"></param>
        /// <param name="wSymbol"></param>
        /// <param name="mYValue"></param>
        /// <param name="mYCond"></param>
        /// <param name="mRValue"></param>
        /// <param name="mRCond"></param>
        /// <returns></returns>
        private static string formatDataAddInfo(string ct, string cr, string ins, string kind, string oName, string vName, string wScale, string wSymbol, string mYValue = "0", string mYCond = "0", string mRValue = "0", string mRCond = "0")
        {
            // Three pairs only, in the same order as formatAddInfo but without Diff.
            var tmp = new[] { 
                new { key = category, val=ct },
                new {key = counter,val= cr},
                new { key= instance, val = ins }
            }.Select(r => string.Format(AddInfoKeyValueFormat, r.key, r.val));

            var dataAddInfo = string.Join(" ", tmp.ToArray());

            var PubDataAddInfo = ETLItem.baseFormatDataAddInfo(kind, oName, vName, wScale, wSymbol, mYValue, mYCond, mRValue, mRCond);
            if (string.IsNullOrEmpty(PubDataAddInfo))
                PubDataAddInfo = dataAddInfo;
            else
                PubDataAddInfo = PubDataAddInfo + " " + dataAddInfo;
            return PubDataAddInfo;
        }

        /// <summary>
        /// Reads back pairs written by formatAddInfo and always returns true. An absent key leaves
        /// its field untouched, so a fresh item keeps Instance and Diff null and Counter empty.
        /// </summary>
        private static bool parseAddInfo(ref LinuxNetworkInterface item, string addInfo)
        {
            var res = true;
            var keys = new List<string>();
            keys.Add(counter);
            keys.Add(instance);
            keys.Add(diff);
            foreach (var key in keys)
            {
                // Each key fills the AddInfoKeyValueParse template, whose match must expose a val
                // group. Every key is searched for across the whole string on its own.
                var Pattern = string.Format(AddInfoKeyValueParse, key);
                var match = Regex.Match(addInfo, Pattern);
                if (match.Success)
                {
                    var val = match.Groups["val"].Value;

                    if (key.Equals(counter))
                    {
                        item.Counter = val;
                    }

                    if (key.Equals(instance))
                    {
                        item.Instance = val;
                    }

                    if (key.Equals(diff))
                    {
                        item.Diff = val;
                    }
                }
            }

            // Base fields are parsed into an ETLItem built on item.conf and then copied to item
            // one by one.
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
            // AddInfo stays as the given text; only DataAddInfo is rebuilt.
            item.AddInfo = addInfo;
            // DataAddInfo is rebuilt with the Category, Counter and Instance pairs, as the long
            // Parse builds it.
            item.DataAddInfo = formatDataAddInfo(item.Ctgr, item.Counter, item.Instance, item.Kind, item.ObjectName, item.ValueName, item.Scale, item.Symbol, item.MonY_Value, item.MonY_Cond, item.MonR_Value, item.MonR_Cond);
            return res;

        }

        #region 實作Equal 與 GetHashCode 查看2個物件是否相等
        /// <summary>
        /// 評估 2個該物件是否相等 根據 Counter 的值判斷若相等 則回傳true
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Equality uses Counter alone, with ordinal, case-sensitive comparison, so Instance
            // and Diff do not affect it.
            LinuxNetworkInterface that = obj as LinuxNetworkInterface;
            if (that == null)
                return false;

            if (!(Counter.Equals(that.Counter)))
                return false;

            return true;
        }
        /// <summary>
        /// 比照產生 hash code
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Matches Equals by hashing only Counter, which its getter keeps from being null.
            return Counter.GetHashCode();
        }
        #endregion

    }
}
