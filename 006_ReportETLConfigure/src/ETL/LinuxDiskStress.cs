/*
 * Models one disk counter item for the ETL configuration and converts it between the XML Target
 * element held in conf and the database's Additional_Info text. The long Parse takes database
 * columns and splits an object name such as \Disk(sda)\Reads into Drive and Counter. It also reads
 * Diff from a -Diff: option, then builds AddInfo and DataAddInfo from the base part followed by
 * Category, Counter, Drive and Diff pairs. Parse(setupId, addInfo) goes the other way:
 * parseAddInfo reads the pairs back, and the object name is split again afterwards. Counter and
 * Drive are child elements of conf, while Diff is a plain property.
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
    /// Each XML-backed property reads and writes a child of conf from the base class, and each
    /// getter adds an empty child when it is missing, so even reading Counter or Drive changes
    /// conf.
    /// </summary>
    public class LinuxDiskStress : ETLItem
    {
        #region 定義xml中標籤的Key值

        /// <summary>
        /// xml配置檔 標籤
        /// </summary>		
        public static XName PCounter = BomETLConfigure.ns + "Counter";

        /// <summary>
        /// xml配置檔 標籤
        /// </summary>		
        public static XName PDrive = BomETLConfigure.ns + "Drive";
        #endregion

        /// <summary>
        /// Key names for the key/value pairs in the Additional_Info text. Category is written by
        /// the formatters but is not among the keys parseAddInfo looks for, since Ctgr is fixed.
        /// </summary>
        private const string drive = "Drive";
        private const string diff = "Diff";
        private const string category = "Category";
        private const string counter = "Counter";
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
            // The list view shows only the counter name as the object; Drive and Diff do not
            // appear, and the value column is always empty.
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
            get { return BomETLConfigure.CLinuxDiskStress; }
        }

        /// <summary>
        /// 回傳此Item的類型
        /// </summary>
        public static string ItemType
        {
            get { return ItemKey; }
        }

        /// <summary>
        /// Diff is kept only on this object, not in conf, and stays null until a Parse or
        /// parseAddInfo assigns it.
        /// </summary>
        public string Diff { set; get; }

        public string WatchObjNameAddInfo
        {
            get
            {
                // Backslash-escapes _, [, ], ^ and %, the SQL Server LIKE wildcard characters, so
                // they match literally when the pattern is used with EscapeString; Counter
                // Read_Bytes becomes Read\_Bytes.
                string addinfo = this.Counter.Replace("_", "\\_").Replace("[", "\\[").Replace("]", "\\]").Replace("^", "\\^").Replace("%", "\\%");
                // In this verbatim string each \\ is two backslash characters, which LIKE with
                // ESCAPE '\' reads as one literal backslash, and %% matches any drive text.
                // Read_Bytes yields \\Disk(%%)\\Read\_Bytes, which matches \Disk(sda)\Read_Bytes
                // and the same counter on any other drive.
                return string.Format(@"\\Disk(%%)\\{0}", addinfo);
            }
        }

        public static string EscapeString
        {
            // Escape clause that matches the backslash escapes WatchObjNameAddInfo adds.
            get { return @"ESCAPE '\'"; }
        }

        /// <summary>
        /// ctgr
        /// </summary>
        public string Ctgr
        {
            get
            {
                // Constant category; it becomes the Category pair in both AddInfo and DataAddInfo
                // and is never read back.
                return "Disk";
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
                // Because a missing Counter element is created before reading, the getter returns
                // an empty string rather than null, which Equals and GetHashCode rely on when they
                // call methods on Counter.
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
        /// 磁碟名稱(此為 disk 特別屬性)
        /// </summary>
        public string Drive
        {
            get
            {
                XName name = PDrive;
                // Same create-if-missing pattern as Counter, for a Drive child of conf, so a fresh
                // item reports an empty Drive.
                XElement Pname = conf.Element(name);
                //查看是否有Name這個Element 若不存在 則重新在xml中建立一個
                if (Pname == null)
                    conf.Add(new XElement(name));
                //回傳Name值
                return conf.Element(name).Value;
            }
            set
            {
                XName name = PDrive;
                XElement Pname = conf.Element(name);
                //查看是否有Name這個Element 若不存在 則重新在xml中建立一個
                if (Pname == null)
                    conf.Add(new XElement(name));
                //改變Name值
                conf.Element(name).Value = value;
            }
        }

        #region 建構函數

        /// <summary>
        /// 預設建構函數
        /// </summary>
        public LinuxDiskStress()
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
        public LinuxDiskStress(XElement xe, bool isExc = false)
            : base(xe, isExc)
        {

        }

        #endregion

        /// <summary>
        /// 從DB來的Additional_Info欄位 賦予各項值
        /// </summary>
        /// <param name="setupId"></param>
        /// <param name="addInfo"></param>
        /// <returns></returns>
        public static LinuxDiskStress Parse(long setupId, string addInfo)
        {
            // The default item starts with its Kind element set to ItemType; parseAddInfo later
            // assigns Kind from addInfo.
            LinuxDiskStress item = new LinuxDiskStress();
            item.SetupId = setupId;
            // parseAddInfo reads Counter, Drive, Diff and the base fields from addInfo and already
            // builds DataAddInfo from them. The split below then replaces Counter and Drive, but
            // DataAddInfo keeps the values read from addInfo.
            parseAddInfo(ref item, addInfo);
            //拆解Counter
            string pattern = @"\\Disk\((?<drv>[^\]]*)\)\\(?<cntr>.*)";
            // Drive and Counter are derived again from ObjectName, which parseAddInfo copied from
            // addInfo. The match is not anchored, so any text before \Disk( is skipped;
            // \Disk(sda)\Reads gives Drive sda and Counter Reads.
            var match = Regex.Match(item.ObjectName, pattern);
            if (match.Success)
            {
                // drv may contain ')' because [^\]]* excludes only ']'. The greedy group
                // backtracks to the last ')\' it can reach, so \Disk(a)\b)\c gives Drive a)\b and
                // Counter c.
                item.Drive = match.Groups["drv"].Value;
                item.Counter = match.Groups["cntr"].Value;
            }
            else//拆解失敗
            {
                // An object name without the \Disk(...)\ shape clears both fields, discarding what
                // parseAddInfo read from addInfo.
                item.Drive = string.Empty;
                item.Counter = string.Empty;
            }
            return item;
        }

        /// <summary>
        /// 從監控項目挑出相關資訊 給予ETL格式的各項值
        /// </summary>
        /// <param name="monItem"></param>
        /// <returns></returns>
        public static LinuxDiskStress Parse(MonitorItem monItem)
        {
            // Only the monitor item's setup id, type, names, scale, symbol and option are used.
            // The group, monitor and threshold arguments are fixed to the long Parse's defaults:
            // zeros, empty names and "0" strings.
            return Parse(monItem.WatchSetupId, monItem.MonitorType, monItem.ObjectName, monItem.ValueName, monItem.WatchScale, monItem.WatchSymbol, monItem.Option, 0, 0, "", 0, 0, "", "0", "0", "0", "0");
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
        public static LinuxDiskStress Parse(long setId, string kind, string oName, string vName, string wScale, string wSymbol, string wOption, int gEnable = 0, int gId = 0, string gName = "", int mEnable = 0, int mId = 0, string mName = "", string mYValue = "0", string mYCond = "0", string mRValue = "0", string mRCond = "0")
        {
            LinuxDiskStress result = new LinuxDiskStress();
            result.SetupId = setId;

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

            // Same split as in Parse(setupId, addInfo), applied here to the raw oName argument; a
            // null oName makes Regex.Match throw ArgumentNullException.
            string pattern = @"\\Disk\((?<drv>[^\]]*)\)\\(?<cntr>.*)";
            var match = Regex.Match(oName, pattern);
            if (match.Success)
            {
                result.Drive = match.Groups["drv"].Value;
                result.Counter = match.Groups["cntr"].Value;
            }
            else//拆解失敗
            {
                result.Drive = string.Empty;
                result.Counter = string.Empty;
            }

            // The option must start with -Diff: to match. -Diff:1 gives Diff 1, while an empty
            // option or one with other text first gives an empty Diff. A null wOption makes
            // Regex.Match throw.
            pattern = @"^-Diff:(?<val>.*)";
            match = Regex.Match(wOption, pattern);
            if (match.Success)
            {
                result.Diff = match.Groups["val"].Value;
            }
            else
            {
                result.Diff = string.Empty;
            }

            // AddInfo passes group and monitor fields to the base formatter. DataAddInfo below
            // uses baseFormatDataAddInfo, which takes no group or monitor id and name; both
            // strings end with the same four disk pairs.
            result.AddInfo = formatAddInfo(
                        result.Ctgr,
                        result.Counter,
                        result.Drive,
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

            result.DataAddInfo = formatDataAddInfo(
                        result.Ctgr,
                        result.Counter,
                        result.Drive,
                        result.Diff,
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
        /// Builds the Category, Counter, Drive and Diff pairs in that fixed order through
        /// AddInfoKeyValueFormat and appends them to the base part. With Ctgr Disk, Counter Reads,
        /// Drive sda and Diff 1, the format receives (Category, Disk), (Counter, Reads), (Drive,
        /// sda) and (Diff, 1).
        /// </summary>
        private static string formatAddInfo(string ct, string cr, string drv, string dif, string kind, string oName, string vName, string wScale, string wSymbol, int gEnable = 0, int gId = 0, string gName = "", int mEnable = 0, int mId = 0, string mName = "", string mYValue = "0", string mYCond = "0", string mRValue = "0", string mRCond = "0")
        {
            var tmp = new[] { 
                new { key = category, val=ct },
                new {key = counter,val= cr},
                new {key= drive, val = drv},                
                new {key=diff,val=dif },
            }.Select(r => string.Format(AddInfoKeyValueFormat, r.key, r.val));

            // Pairs are separated by single spaces. string.Format writes a null value, such as a
            // Diff never set, as an empty string.
            var addInfo = string.Join(" ", tmp.ToArray());

            var PubAddInfo = ETLItem.baseFormatAddInfo(kind, oName, vName, wScale, wSymbol, mYValue, mYCond, mRValue, mRCond, gEnable, gId, gName, mEnable, mId, mName);
            // With an empty base part the disk pairs are returned alone, so the result never
            // begins with a space.
            if (string.IsNullOrEmpty(PubAddInfo))
                PubAddInfo = addInfo;
            else
                PubAddInfo = PubAddInfo + " " + addInfo;

            return PubAddInfo;
        }

        private static string formatDataAddInfo(string ct, string cr, string drv, string dif, string kind, string oName, string vName, string wScale, string wSymbol, string mYValue = "0", string mYCond = "0", string mRValue = "0", string mRCond = "0")
        {
            var tmp = new[] { 
                new { key = category, val=ct },
                new {key = counter,val= cr},
                new {key= drive, val = drv},                
                new {key=diff,val=dif }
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
        /// Reads back the pairs formatAddInfo writes and always returns true. A key missing from
        /// addInfo leaves its field as it was, so on a fresh item Diff stays null and Counter and
        /// Drive stay empty.
        /// </summary>
        private static bool parseAddInfo(ref LinuxDiskStress item, string addInfo)
        {
            var res = true;
            var keys = new List<string>();
            keys.Add(counter);
            keys.Add(drive);
            keys.Add(diff);
            foreach (var key in keys)
            {
                // AddInfoKeyValueParse is filled with one key at a time and its match must expose
                // a val group. Each key is searched for across the whole string, independently of
                // the others.
                var Pattern = string.Format(AddInfoKeyValueParse, key);
                var match = Regex.Match(addInfo, Pattern);
                if (match.Success)
                {
                    var val = match.Groups["val"].Value;

                    if (key.Equals(counter))
                    {
                        item.Counter = val;
                    }

                    if (key.Equals(drive))
                    {
                        item.Drive = val;
                    }

                    if (key.Equals(diff))
                    {
                        item.Diff = val;
                    }
                }
            }

            // The base parser fills an ETLItem built on item.conf; its results are then copied
            // onto item field by field.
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
            // AddInfo keeps the input text as given instead of being reformatted.
            item.AddInfo = addInfo;
            // DataAddInfo is rebuilt with the Category, Counter, Drive and Diff pairs, as the long
            // Parse builds it.
            item.DataAddInfo = formatDataAddInfo(item.Ctgr, item.Counter, item.Drive, item.Diff, item.Kind, item.ObjectName, item.ValueName, item.Scale, item.Symbol, item.MonY_Value, item.MonY_Cond, item.MonR_Value, item.MonR_Cond);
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
            // Only Counter is compared, with ordinal, case-sensitive string equality, so items for
            // different drives or with different Diff values but the same counter count as equal.
            LinuxDiskStress that = obj as LinuxDiskStress;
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
            // Hashes the single field that Equals compares, so equal items hash alike; Counter is
            // never null because its getter creates the element.
            return Counter.GetHashCode();
        }
        #endregion
    }
}
