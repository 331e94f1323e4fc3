using ReportETLConfigure.DB;
using ReportETLConfigure.LIB;
using ReportETLConfigure.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace ReportETLConfigure.ETL
{
    /// <summary>
    /// PerfCounter target item
    /// </summary>
    public class PerfCounter : ETLItem
    {
        /// <summary>
        /// PerfCounter namespace
        /// </summary>
        public static XName PCategory = BomETLConfigure.ns + "Category";

        /// <summary>
        /// PerfCounter namespace
        /// </summary>
        public static XName PCounter = BomETLConfigure.ns + "Counter";

        /// <summary>
        /// Add-Info: PerfCounter category key
        /// </summary>
        private const string category = "Category";

        /// <summary>
        /// Add-Info: PerfCounter counter key
        /// </summary>
        private const string counter = "Counter";

        /// <summary>
        /// Add-Info: PerfCounter instance key
        /// </summary>
        private const string instance = "Instance";

        #region ListViewItemText

        /// <summary>
        /// ListView item Kind-Text
        /// </summary>
        public override string ListViewItemKind
        {
            // The Kind column shows the shared category key, not the Kind value stored on the
            // item.
            get {
                return ItemKey;
            }
        }

        /// <summary>
        /// ListView item Object-Text
        /// </summary>
        public override string ListViewItemObject
        {
            get {
                return Catg;
            }
        }

        /// <summary>
        /// ListView item Value-Text
        /// </summary>
        public override string ListViewItemValue
        {
            get {
                return Cntr;
            }
        }
        #endregion

        /// <summary>
        /// Perf key
        /// </summary>
        public static string ItemKey
        {
            get {
                return BomETLConfigure.CPerfCounter;
            }
        }

        /// <summary>
        /// PerfCounter kind
        /// </summary>
        public static string ItemType
        {
            get {
                return "Perf";
            }
        }

        /// <summary>
        /// Category
        /// </summary>
        public string Catg
        {
            // Reading creates an empty Category element when it is missing, so a getter call can
            // change the XML and never returns null.
            get {
                var target = PCategory;
                var category = conf.Element(target);
                if (category == null)
                    conf.Add(new XElement(target));
                return conf.Element(target).Value;
            }
            // Missing Category element is added before assignment, so setting always succeeds even
            // on a bare template.
            set {
                var target = PCategory;
                var category = conf.Element(target);
                if (category == null)
                    conf.Add(new XElement(target));
                conf.Element(target).Value = value;
            }
        }

        /// <summary>
        /// Counter
        /// </summary>
        public string Cntr
        {
            // Like Catg, reading adds an empty Counter element when absent and returns empty text
            // rather than null.
            get {
                var target = PCounter;
                var counter = conf.Element(target);
                if (counter == null)
                    conf.Add(new XElement(target));
                return conf.Element(target).Value;
            }
            set {
                var target = PCounter;
                var counter = conf.Element(target);
                if (counter == null)
                    conf.Add(new XElement(target));
                conf.Element(target).Value = value;
            }
        }

        /// <summary>
        /// Instance : In Category 
        /// </summary>
        public string Instance { get; private set; }

        /// <summary>
        /// AddInfo-表示用 ワイルドカード表現
        /// PerfCounter Info for Watching 
        /// example 
        ///     SrvURL=\\LPROC\Processor%%\\Percent Processor Time
        ///     WatchObjNameAddInfo = "\\\\Processor%%\\\\Percent Processor Time"
        ///     Wildcard
        ///         % any characters 
        ///         _ any character 
        ///         [] range or set characters
        ///         ^ a character to exclude or an an exclusion range. ([^b-d] [^bcd])
        /// </summary>
        public string WatchObjNameAddInfo
        {
            // Category and counter names are escaped so their own wildcard characters match
            // literally; the result is used with EscapeString in a LIKE clause.
            get {
                // Backslash is the escape character, so each of _ [ ] ^ % gains a leading
                // backslash; "Processor_Info" becomes "Processor\_Info".
                var ct = Catg
                    .Replace("_", "\\_")
                    .Replace("[", "\\[")
                    .Replace("]", "\\]")
                    .Replace("^", "\\^")
                    .Replace("%", "\\%");
                var cr = Cntr
                    .Replace("_", "\\_")
                    .Replace("[", "\\[")
                    .Replace("]", "\\]")
                    .Replace("^", "\\^")
                    .Replace("%", "\\%");
                // Shape is \\category%%\\counter; the unescaped "%%" lets any instance text follow
                // the category, for example "\\Processor%%\\% Processor Time" once counter
                // escaping turns its percent sign into "\%".
                return string.Format(@"\\{0}%%\\{1}", ct, cr);
            }
        }

        /// <summary>
        /// Escape String for % _ [] ^
        /// </summary>
        public static string EscapeString
        {
            // This clause must accompany WatchObjNameAddInfo, otherwise the backslashes would not
            // be taken as escapes.
            get {
                return "ESCAPE '\\'";
            }
        }

        #region NT_PerfCounter
        /// <summary>
        /// Create PerfCounter formatted XElement
        /// </summary>
        /// <param name="xe">read from XML</param>
        /// <param name="isExc">has Exclude tag</param>
        public PerfCounter(XElement xe, bool isExc = false)
           : base(xe, isExc)
        {
            // Only a Target element is accepted; the message carries the expected element name.
            if (!xe.Name.Equals(BomETLConfigure.PTarget))
                throw new FormatException(BomETLConfigure.PTarget.ToString());

            // Category and Counter are both required; either missing throws FormatException naming
            // that element.
            var ct = xe.Element(PCategory);
            if (ct != null)
                Catg = ct.Value;
            else throw new FormatException(PCategory.ToString());

            var cr = xe.Element(PCounter);
            if (cr != null)
                Cntr = cr.Value;
            else throw new FormatException(PCounter.ToString());

            // Instance and AddInfo start empty because the XML form carries no instance or
            // add-info.
            Kind = ItemType;
            Instance = string.Empty;
            AddInfo = string.Empty;
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public PerfCounter()
            : base(new XElement(
                BomETLConfigure.PTarget,
                new XElement(PKind),
                new XElement(PObject),
                new XElement(PValue)
             ))
        {
        }

        /// <summary>
        /// AddInfo is included so two items with equal category and counter still print apart.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[Catg:{0}] [Cntr:{1}] [AddInfo:{2}]",
                Catg, Cntr, AddInfo);
        }

        /// <summary>
        /// equals method for PerfCounter item
        /// </summary>
        /// <param name="obj">another object</param>
        /// <returns>Item is Equals or not</returns>
        public override bool Equals(object obj)
        {
            // Equality uses only category and counter, so instance, setup id and thresholds are
            // ignored; GetHashCode must stay consistent with this.
            var item = obj as PerfCounter;
            if (item == null)
                return false;

            if (!Catg.Equals(item.Catg))
                return false;
            if (!Cntr.Equals(item.Cntr))
                return false;

            return true;
        }

        /// <summary>
        /// PerfCounter get hash-code
        /// </summary>
        /// <returns>hash-code</returns>
        public override int GetHashCode()
        {
            // XOR of the two hashes; swapping category and counter values yields the same hash,
            // which is allowed since Equals still tells them apart.
            return Catg.GetHashCode() ^ Cntr.GetHashCode();
        }

        /// <summary>
        /// parse DB MonitorItem Class
        /// </summary>
        /// <param name="monItem">monitor item</param>
        /// <returns>PerfCounter Object</returns>
        public static PerfCounter Parse(ReportETLConfigure.DB.MonitorItem monItem)
        {
            // The list overload rebuilds ObjectName and ValueName, so the raw DB values are
            // written back afterwards.
            var ptr = Parse(
                monItem.WatchSetupId,
                monItem.MonitorType,
                monItem.ObjectName,
                monItem.ValueName,
                monItem.WatchScale,
                monItem.WatchSymbol
                );
            ptr.ObjectName = monItem.ObjectName;
            ptr.ValueName = monItem.ValueName;
            return ptr;
        }

        /// <summary>
        /// parse DB "MonitorItem.AddInfo" 
        /// </summary>
        /// <param name="setupId">Environment No</param>
        /// <param name="addInfo">Additional Info</param>
        /// <returns>PerfCounter object</returns>
        public static PerfCounter Parse(long setupId, string addInfo)
        {
            // Fields are filled from the key-value string first, then DataAddInfo is regenerated
            // from them, so parse must run before formatting.
            PerfCounter item = null;
            item = new PerfCounter();
            item.SetupId = setupId;
            item.AddInfo = addInfo;
            parseAddInfo(ref item, addInfo);
            item.DataAddInfo = formatDataAddInfo(
                item.Catg, item.Cntr, item.Instance,
                item.Kind, item.ObjectName, item.ValueName,
                item.Scale, item.Symbol,
                item.MonY_Value, item.MonY_Cond, item.MonR_Value, item.MonR_Cond);
            return item;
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
        public static PerfCounter Parse(long setId, string kind, string oName, string vName, string wScale, string wSymbol, int gEnable = 0, int gId = 0, string gName = "", int mEnable = 0, int mId = 0, string mName = "", string mYValue = "0", string mYCond = "0", string mRValue = "0", string mRCond = "0")
        {
            var p = new PerfCounter();
            p.Kind = kind;
            p.ObjectName = oName;
            p.ValueName = vName;
            p.Scale = wScale;
            p.Symbol = wSymbol;
            p.GrpEnable = gEnable;
            p.GrpId = gId;
            p.GrpName = gName;
            p.MonEnable = mEnable;
            p.MonId = mId;
            p.MonName = mName;
            p.MonY_Value = mYValue;
            p.MonY_Cond = mYCond;
            p.MonR_Value = mRValue;
            p.MonR_Cond = mRCond;
            p.SetupId = setId;

            // Object name must split on backslashes into exactly two non-empty parts, category
            // then counter; "\\Processor(_Total)\\% Processor Time" gives "Processor(_Total)" and
            // "% Processor Time". Any other count throws.
            var names = oName.Split('\\')
                .Where(r => !string.IsNullOrEmpty(r))
                .Select(r => { return r; });
            if (2 != names.Count())
                throw new FormatException("objName:" + oName);

            var ctr = names.First();
            p.Catg = ctr;
            p.Cntr = names.Last();
            // Categories whose names carry their own parentheses need a per-prefix pattern, so the
            // instance is not taken from the wrong pair.
            if (HasMultiParentheses(ctr))
            {
                p.Instance = string.Empty;
                // Key and pattern lists are matched by index, so both settings must keep the same
                // order and length.
                for (int ctri = 0; ctri < Settings.Default.PCounterParenthesesMultipleRegexKeys.Count; ctri++)
                {
                    var key = Settings.Default.PCounterParenthesesMultipleRegexKeys[ctri];
                    // First key that prefixes the category and whose pattern matches wins; if none
                    // match, Instance stays empty and the category keeps its parentheses.
                    if (ctr.StartsWith(key))
                    {
                        var p1 = Settings.Default.PCounterParenthesesMultipleRegexPatterns[ctri];
                        var reg1 = Regex.Match(ctr, p1);
                        if (reg1.Success)
                        {
                            var ins = reg1.Groups[1].Value;
                            // Group 1 is the instance with parentheses; they are stripped for
                            // Instance and the whole group is cut from the category, so
                            // "Processor(_Total)" gives category "Processor" and instance
                            // "_Total".
                            p.Instance = ins.Replace("(", "").Replace(")", "");
                            // Replace removes every occurrence of the group text, not only the
                            // trailing one.
                            p.Catg = p.Catg.Replace(reg1.Groups[1].Value, "");
                            break;
                        }
                    }
                }
            }
            else
            {
                p.Instance = string.Empty;
                // Single-parentheses categories use one pattern; no match leaves the category
                // whole and Instance empty.
                var p2 = Settings.Default.PCounterParenthesesSingleRegexPatterns;
                var reg2 = Regex.Match(ctr, p2);
                if (reg2.Success)
                {
                    var ins = reg2.Groups[1].Value;
                    p.Instance = ins.Replace("(", "").Replace(")", "");
                    p.Catg = p.Catg.Replace(reg2.Groups[1].Value, "");
                }
            }
            // AddInfo carries group and monitor fields for the list, while DataAddInfo omits them;
            // both are built from the already split category and instance.
            p.AddInfo = formatAddInfo(p.Catg, p.Cntr, p.Instance, 
                kind, oName, vName, wScale, wSymbol,
                gEnable, gId, gName, 
                mEnable, mId, mName, 
                mYValue, mYCond, mRValue, mRCond);
            p.DataAddInfo = formatDataAddInfo(p.Catg, p.Cntr, p.Instance,
                kind, oName, vName, wScale, wSymbol,
                mYValue, mYCond, mRValue, mRCond);
            return p;
        }

        /// <summary>
        /// Format user-select information to Additional-Info for ceiling-config 
        /// </summary>
        /// <param name="ct"></param>
        /// <param name="cr"></param>
        /// <param name="ins"></param>
        /// <param name="kind"></param>
        /// <param name="oName"></param>
        /// <param name="vName"></param>
        /// <param name="wScale"></param>
        /// <param name="wSymbol"></param>
        /// <param name="g_enable"></param>
        /// <param name="g_id"></param>
        /// <param name="g_name"></param>
        /// <param name="m_enable"></param>
        /// <param name="m_id"></param>
        /// <param name="m_name"></param>
        /// <param name="m_y"></param>
        /// <param name="m_ycond"></param>
        /// <param name="m_r"></param>
        /// <param name="m_rcond"></param>
        /// <returns>formatted additional_info</returns>
        private static string formatAddInfo(string ct, string cr, string ins, 
            string kind, string oName, string vName, 
            string wScale, string wSymbol,
            int gEnable = 0, int gId = 0, string gName = "", 
            int mEnable = 0, int mId = 0, string mName = "",
            string mYValue = "0", string mYCond = "0", string mRValue = "0", string mRCond = "0")
        {
            //Format AddInfo is "Add-Info={AddInfoKeyValueFormat} {AddInfoKeyValueFormat} ..."
            //Format ceiling in Kind "Kind={AddInfoKeyValueFormat} ... "
            //Format ceiling in Object "Object={AddInfoKeyValueFormat} ... "
            //Format ceiling in Value "Value={AddInfoKeyValueFormat} ... "
            //Format ceiling in Scale "Scale={AddInfoKeyValueFormat} ... "
            //Format ceiling in Symbol "Symbol={AddInfoKeyValueFormat} ... "

            //add-info-category
            var addCatg = new Dictionary<string, string>()
            {
                { category, ct },
                { counter, cr },
                { instance, ins },
            }
                .Select(r => { return string.Format(AddInfoKeyValueFormat, r.Key, r.Value); })
                .ToArray();
            // Category pairs always follow the base pairs, separated by one space; if the base
            // part is empty the category pairs stand alone without a leading space.
            var addstrCatg = string.Join(" ", addCatg);
            var addstrBase = baseFormatAddInfo(kind, oName, vName, wScale, wSymbol, mYValue, mYCond, mRValue, mRCond,
                gEnable, gId, gName, mEnable, mId, mName);
            string add;
            if (string.IsNullOrEmpty(addstrBase))
            {
                add = addstrCatg;
            }
            else
            {
                add = addstrBase + " " + addstrCatg;
            }
            return add;
        }

        /// <summary>
        /// Format user-select information to Additional-Info for Data-ini Config
        /// </summary>
        /// <param name="ct"></param>
        /// <param name="cr"></param>
        /// <param name="ins"></param>
        /// <param name="kind"></param>
        /// <param name="oName"></param>
        /// <param name="vName"></param>
        /// <param name="wScale"></param>
        /// <param name="wSymbol"></param>
        /// <param name="monY"></param>
        /// <param name="monYCond"></param>
        /// <param name="monR"></param>
        /// <param name="monRCond"></param>
        /// <returns></returns>
        private static string formatDataAddInfo(string ct, string cr, string ins, 
            string kind, string oName, string vName, string wScale, string wSymbol, 
            string mYValue = "0", string mYCond = "0", string mRValue = "0", string mRCond = "0")
        {
            //ceiling in Column "AddInfo="Category=xxx Counter=xxx .. ""
            //ceiling in Additional-Info "Category=xxx Counter=xxx ..."
            //add-category
            var addCatg = new Dictionary<string, string>()
            {
                { category, ct },
                { counter, cr },
                { instance, ins },
            }
                .Select(r => { return string.Format(AddInfoKeyValueFormat, r.Key, r.Value); })
                .ToArray();
            // Same order as formatAddInfo but with the shorter base, which leaves out group and
            // monitor enable, id and name.
            var addstrCatg = string.Join(" ", addCatg);
            var addstrBase = baseFormatDataAddInfo(kind, oName, vName, wScale, wSymbol, mYValue, mYCond, mRValue, mRCond);
            string add;
            if (string.IsNullOrEmpty(addstrBase))
            {
                add = addstrCatg;
            }
            else
            {
                add = addstrBase + " " + addstrCatg;
            }
            return add;
        }

        /// <summary>
        /// Parse Additional-Info
        /// </summary>
        /// <param name="item">parsed item</param>
        /// <param name="add">add-info</param>
        /// <returns>success parse or failed</returns>
        private static bool parseAddInfo(ref PerfCounter item, string add)
        {
            //set custom add-info 
            bool success = true;
            // Each key is searched independently; a missing key leaves that property at its prior
            // value rather than clearing it.
            var adds = new List<string>();
            adds.Add(category);
            adds.Add(counter);
            adds.Add(instance);
            foreach (var a in adds)
            {
                var parse = string.Format(AddInfoKeyValueParse, a);
                var p = Regex.Match(add, parse);
                if (p.Success)
                {
                    // Only the named group "val" from AddInfoKeyValueParse is read, so that
                    // pattern must keep defining it.
                    var v = p.Groups["val"].Value;
                    if (a.Equals(category))
                    {
                        item.Catg = v;
                    }
                    if (a.Equals(counter))
                    {
                        item.Cntr = v;
                    }
                    if (a.Equals(instance))
                    {
                        item.Instance = v;
                    }
                }
            }
            //parse base file
            var work = new ETLItem(item.Conf);
            baseParseAddInfo(ref work, add);
            //set base add-info 
            item.Kind = work.Kind;
            item.ObjectName = work.ObjectName;
            item.ValueName = work.ValueName;
            item.Scale = work.Scale;
            item.Symbol = work.Symbol;
            item.GrpEnable = work.GrpEnable;
            item.GrpId = work.GrpId;
            item.GrpName = work.GrpName;
            item.MonEnable = work.MonEnable;
            item.MonId = work.MonId;
            item.MonName = work.MonName;
            item.MonY_Value = work.MonY_Value;
            item.MonY_Cond = work.MonY_Cond;
            item.MonR_Value = work.MonR_Value;
            item.MonR_Cond = work.MonR_Cond;
            // Always true; a missing or malformed key does not report failure.
            return success;
        }

        /// <summary>
        ///分割(())を含む短いmonitoringItem名
        ///いろいろ求めづらいので
        ///複数の正規表現形式で処理させる
        ///http://msdn.microsoft.com/ja-jp/library/cc422154.aspx
        ///http://msdn.microsoft.com/ja-jp/library/cc422146(v=sql.110).aspx
        /// </summary>
        /// <param name="ctgr">Category</param>
        /// <returns>Has Multiple Parentheses</returns>
        public static bool HasMultiParentheses(string ctgr)
        {
            // True when any configured multiple-parentheses key is a prefix of the category; the
            // comparison is culture-sensitive StartsWith.
            if (0 < Settings.Default.PCounterParenthesesMultipleRegexKeys.Cast<string>()
                .ToList()
                .Where(r => ctgr.StartsWith(r))
                .ToList()
                .Count())
                return true;
            else return false;
        }

        #endregion NT_PerfCounter
    }
}
