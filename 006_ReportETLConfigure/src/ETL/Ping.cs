using ReportETLConfigure.LIB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace ReportETLConfigure.ETL
{
    /// <summary>
    /// Ping target item
    /// </summary>
    public class Ping : ETLItem
    {
        /// <summary>
        /// PerfCounter Namespace
        /// </summary>
        public static XName PFace = BomETLConfigure.ns + "Face";

        /// <summary>
        /// PerfCounter namespace
        /// </summary>
        public static XName PType = BomETLConfigure.ns + "Type";

        /// <summary>
        /// Add-Info: Ping Target face
        /// </summary>
        private const string face = "Face";

        /// <summary>
        /// Add-Info: Ping Target Type
        /// </summary>
        private const string type = "Type";

        #region ListViewItemText
        /// <summary>
        /// Get ListView row-item "Kind" Text
        /// </summary>
        public override string ListViewItemKind
        {
            get {
                return ItemKey;
            }
        }

        /// <summary>
        /// Get ListView row-item "Object" Text
        /// </summary>
        public override string ListViewItemObject
        {
            // The Object column shows the ping Type.
            get {
                return Type;
            }
        }

        /// <summary>
        /// Get ListView row-item "Value" Text
        /// </summary>
        public override string ListViewItemValue
        {
            get {
                return string.Empty;
            }
        }
        #endregion

        /// <summary>
        /// Ping key
        /// </summary>
        public static string ItemKey
        {
            get {
                return BomETLConfigure.CPing;
            }
        }

        /// <summary>
        /// PerfCounter kind
        /// </summary>
        public static string ItemType
        {
            // Kind for pings equals the category key, unlike the other item types which return
            // their own text.
            get {
                return ItemKey;
            }
        }

        /// <summary>
        /// Face: if Data ini make using
        /// </summary>
        public string Face
        {
            // Reading adds an empty Face element when absent, so the getter never returns null.
            get {
                var target = PFace;
                var category = conf.Element(target);
                if (category == null)
                    conf.Add(new XElement(target));
                return conf.Element(target).Value;
            }
            set {
                var target = PFace;
                var category = conf.Element(target);
                if (category == null)
                    conf.Add(new XElement(target));
                conf.Element(target).Value = value;
            }
        }

        /// <summary>
        /// Counter
        /// </summary>
        public string Type
        {
            get {
                var target = PType;
                var counter = conf.Element(target);
                if (counter == null)
                    conf.Add(new XElement(target));
                return conf.Element(target).Value;
            }
            set {
                var target = PType;
                var counter = conf.Element(target);
                if (counter == null)
                    conf.Add(new XElement(target));
                conf.Element(target).Value = value;
            }
        }

        #region NT_XElementInterpret

        /// <summary>
        /// PerfCounter create by xmlFormat
        /// </summary>
        /// <param name="xe">read from XML</param>
        /// <param name="isExc">has Exclude tag</param>
        public Ping(XElement xe, bool isExc = false)
            : base(xe, isExc)
        {
            // Face and Type are both required in XML; a missing one throws FormatException naming
            // it.
            var fa = xe.Element(PFace);
            if (fa != null)
                Face = fa.Value;
            else throw new FormatException(PFace.ToString());

            var ty = xe.Element(PType);
            if (ty != null)
                Type = ty.Value;
            else throw new FormatException(PType.ToString());
        }

        /// <summary>
        /// Default Constructor use XML template String 
        /// </summary>
        public Ping() :
            base(new XElement(BomETLConfigure.PTarget,
                     new XElement(PKind),
                     new XElement(PObject),
                     new XElement(PValue)
                 ))
        {
            // Both are set so their elements exist in the template XML even before any value is
            // known.
            Face = string.Empty;
            Type = string.Empty;
        }
        #endregion NT_XElementInterpret

        #region NT_DBMonitorTable
        /// <summary>
        /// parse DB MonitorItem Class
        /// </summary>
        /// <param name="monItem">monitor item</param>
        /// <returns>Ping Object</returns>
        public static Ping Parse(ReportETLConfigure.DB.MonitorItem monItem)
        {
            // Object and value names are written back after the list overload, which has already
            // set them from the same row.
            var pin = Parse(monItem.WatchSetupId,
                monItem.MonitorType,
                monItem.ObjectName,
                monItem.ValueName,
                monItem.WatchScale,
                monItem.WatchSymbol);
            pin.ObjectName = monItem.ObjectName;
            pin.ValueName = monItem.ValueName;
            return pin;
        }

        /// <summary>
        /// parse DB "MonitorItem.AddInfo" 
        /// </summary>
        /// <param name="setupId">Environment No</param>
        /// <param name="addInfo">Additional Info</param>
        /// <returns>Ping object</returns>
        public static Ping Parse(long setupId, string addInfo)
        {
            // Face and Type are parsed from the string before base fields; DataAddInfo then holds
            // them too, as the list overload builds it.
            Ping item = new Ping();
            item.SetupId = setupId;
            item.AddInfo = addInfo;
            parseAddInfo(ref item, addInfo);
            item.DataAddInfo = formatDataAddInfo(item.Face, item.Type,
                item.Kind, item.ObjectName, item.ValueName, item.Scale, item.Symbol,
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
        public static Ping Parse(long setId, string kind, string oName, string vName, string wScale, string wSymbol, int gEnable = 0, int gId = 0, string gName = "", int mEnable = 0, int mId = 0, string mName = "", string mYValue = "0", string mYCond = "0", string mRValue = "0", string mRCond = "0")
        {
            // Both names are required here, since they become Face and Type; empty or null throws
            // before anything is built.
            if (string.IsNullOrEmpty(oName))
                throw new InvalidOperationException("Ping Parse [objName] is Empty");
            if (string.IsNullOrEmpty(vName))
                throw new InvalidOperationException("Ping Parse [valName] is Empty");
            var pin = new Ping();
            pin.Kind = kind;
            pin.ObjectName = oName;
            pin.ValueName = vName;
            pin.Scale = wScale;
            pin.Symbol = wSymbol;
            pin.GrpEnable = gEnable;
            pin.GrpId = gId;
            pin.GrpName = gName;
            pin.MonEnable = mEnable;
            pin.MonId = mId;
            pin.MonName = mName;
            pin.MonY_Value = mYValue;
            pin.MonY_Cond = mYCond;
            pin.MonR_Value = mRValue;
            pin.MonR_Cond = mRCond;
            // This work item is created but not read afterwards.
            var work = new ETLItem(pin.conf);
            pin.SetupId = setId;
            // Face takes the object name and Type the value name, so the list view's Object column
            // shows the value name.
            pin.Face = oName;
            pin.Type = vName;
            pin.AddInfo = formatAddInfo(pin.Face, pin.Type,
                kind, oName, vName, wScale, wSymbol,
                gEnable, gId, gName,
                mEnable, mId, mName,
                mYValue, mYCond, mRValue, mRCond);
            // As in Parse from an add-info string, this DataAddInfo includes the Face and Type
            // pairs.
            pin.DataAddInfo = formatDataAddInfo(pin.Face, pin.Type,
                kind, oName, vName, wScale, wSymbol,
                mYValue, mYCond, mRValue, mRCond);
            return pin;
        }

        /// <summary>
        /// Format user-select information to Additional-Info for ceiling-config 
        /// </summary>
        /// <param name="face"></param>
        /// <param name="type"></param>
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
        private static string formatAddInfo(string face, string type,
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
            //Format ceiling in Symbol "Grp_Name={AddInfoKeyValueFormat} ... "

            //add-info-category
            var addCatg = new Dictionary<string, string>()
            {
                { Ping.face, face },
                { Ping.type, type },
            }
                .Select(r => { return string.Format(AddInfoKeyValueFormat, r.Key, r.Value); })
                .ToArray();
            // Face and Type pairs go after the base pairs, joined by one space; an empty base
            // gives just the ping pairs.
            var addstrCatg = string.Join(" ", addCatg);
            var addstrBase = ETLItem.baseFormatAddInfo(kind, oName, vName, wScale, wSymbol, mYValue, mYCond, mRValue, mRCond,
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
        /// <param name="face"></param>
        /// <param name="type"></param>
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
        private static string formatDataAddInfo(string face, string type,
            string kind, string oName, string vName, string wScale, string wSymbol,
            string mYValue = "0", string mYCond = "0", string mRValue = "0", string mRCond = "0")
        {
            //ceiling in Column "AddInfo="Category=xxx Counter=xxx .. ""
            //ceiling in Additional-Info "Category=xxx Counter=xxx ..."
            //add-category
            var addCatg = new Dictionary<string, string>()
            {
                 { Ping.face, face },
                 { Ping.type, type },
            }
                .Select(r => { return string.Format(AddInfoKeyValueFormat, r.Key, r.Value); })
                .ToArray();
            var addstrCatg = string.Join(" ", addCatg);
            var addstrBase = ETLItem.baseFormatDataAddInfo(kind, oName, vName, wScale, wSymbol, mYValue, mYCond, mRValue, mRCond);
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
        private static bool parseAddInfo(ref Ping item, string add)
        {
            //set custom add-info 
            bool success = true;
            var adds = new List<string>();
            adds.Add(Ping.face);
            adds.Add(Ping.type);
            foreach (var a in adds)
            {
                // Each key is matched alone; a key not present leaves Face or Type at its current
                // value.
                var parse = string.Format(AddInfoKeyValueParse, a);
                var p = Regex.Match(add, parse);
                if (p.Success)
                {
                    var v = p.Groups["val"].Value;
                    if (a.Equals(Ping.face))
                    {
                        item.Face = v;
                    }
                    if (a.Equals(Ping.type))
                    {
                        item.Type = v;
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
            // Always returns true regardless of what matched.
            return success;
        }
        #endregion NT_DBMonitorTable

        /// <summary>
        /// equals method for Ping item
        /// </summary>
        /// <param name="obj">another object</param>
        /// <returns>Item is Equals or not</returns>
        public override bool Equals(object obj)
        {
            var item = obj as Ping;
            if (item == null)
                return false;

            // Pings are equal when their Type matches; Face and all base fields are ignored.
            if (!Type.Equals(item.Type))
                return false;

            return true;
        }

        /// <summary>
        /// Ping get hash-code
        /// </summary>
        /// <returns>hash-code</returns>
        public override int GetHashCode()
        {
            // Hash uses Type only, matching Equals.
            return Type.GetHashCode();
        }
    }
}
