/*
 * Wraps one XML configuration element for each report ETL setting and exposes its children as
 * properties. ETLItem keeps that element in conf. The Name, Kind, ObjectName, ValueName, Scale and
 * Symbol accessors read and write its child elements directly, adding an empty child the first
 * time one is missing, so the element itself is the stored state and Serialize hands it back.
 * GetETLItem picks a subclass from a monitor type string through GetETLItemType and lets that
 * subclass parse the monitor item. The protected baseFormat and baseParse helpers turn the same
 * fields into and out of a space-separated string of quoted 'key'='value' tokens, while BaseDate
 * and SamplingInterval read settings from a Target child and validate them when constructed.
 */
using ReportETLConfigure.DB;
using ReportETLConfigure.ETL.Item;
using ReportETLConfigure.LIB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ReportETLConfigure.ETL;
using System.Text.RegularExpressions;

namespace ReportETLConfigure.ETL
{
    /// <summary>
    /// Base for the setting types here; it holds the wrapped element, and subclasses read further
    /// children from it through conf or Conf.
    /// </summary>
    public class ETLItem
    {
        /// <summary>
        /// Qualified names of the children that the matching properties read and write; all use the
        /// BomETLConfigure namespace, so a child with the right local name in another namespace is
        /// not found.
        /// </summary>
        public static XName PTableName = BomETLConfigure.ns + "TableName";
        public static XName PKind = BomETLConfigure.ns + "Kind";
        public static XName PObject = BomETLConfigure.ns + "ObjectName";
        public static XName PValue = BomETLConfigure.ns + "ValueName";
        public static XName PScale = BomETLConfigure.ns + "WatchScale";
        public static XName PSymbol = BomETLConfigure.ns + "WatchSymbol";

        /// <summary>
        /// Threshold values and conditions kept as text, "0" until baseParseAddInfo or a subclass
        /// sets them; unlike the properties below, this class keeps them as plain fields and does
        /// not store them in conf.
        /// </summary>
        public string MonY_Value;
        public string MonY_Cond;
        public string MonR_Value;
        public string MonR_Cond;

        protected XElement conf = null;
        /// <summary>
        /// One AddInfo token puts the key and the value each in single quotes, joins them with =,
        /// and wraps the whole in double quotes; the parse pattern below matches that shape and
        /// captures the value only up to its first single quote.
        /// </summary>
        protected const string AddInfoKeyValueFormat = "\"'{0}'='{1}'\"";
        protected const string AddInfoKeyValueParse = "\"'{0}'='(?<val>[^']*)'\"";
        /// <summary>
        /// Keys used inside AddInfo tokens; note that monName is written as MonitorName, not
        /// MonName.
        /// </summary>
        protected const string kind = "Kind";
        protected const string objectName = "ObjectName";
        protected const string valueName = "ValueName";
        protected const string watchScale = "WatchScale";
        protected const string watchSymbol = "WatchSymbol";
        protected const string grpEnable = "GrpEnable";
        protected const string grpId = "GrpId";
        protected const string grpName = "GrpName";
        protected const string monEnable = "MonEnable";
        protected const string monId = "MonId";
        protected const string monName = "MonitorName";
        protected const string monYVal = "MonYValue";
        protected const string monYCond = "MonYCond";
        protected const string monRVal = "MonRValue";
        protected const string monRCond = "MonRCond";

        /// <summary>
        /// List display text; each of these three returns NotImplement unless a subclass overrides
        /// it.
        /// </summary>
        public virtual string ListViewItemKind
        {
            get
            {
                return "NotImplement";
            }
        }

        public virtual string ListViewItemObject
        {
            get
            {
                return "NotImplement";
            }
        }

        public virtual string ListViewItemValue
        {
            get
            {
                return "NotImplement";
            }
        }

        /// <summary>
        /// Both are static and never assigned here, so ETLItem.ItemKey and ETLItem.ItemType stay
        /// null; subclasses hide them with new static members, and the value a caller gets depends
        /// on the type named in the code, not on an instance's runtime type.
        /// </summary>
        public static string ItemKey { get; private set; }

        public static string ItemType { get; private set; }
        public long SetupId { get; set; }

        /// <summary>
        /// no required setting
        /// default value 0
        /// </summary>
        public int GrpEnable { get; set; }

        /// <summary>
        /// no required setting
        /// default value 0
        /// </summary>
        public int GrpId { get; set; }

        /// <summary>
        /// no required setting
        /// default value string.Empty
        /// </summary>
        public string GrpName { get; set; }

        /// <summary>
        /// no required setting
        /// default value 0
        /// </summary>
        public int MonEnable { get; set; }

        /// <summary>
        /// no required setting
        /// default value 0
        /// </summary>
        public int MonId { get; set; }

        /// <summary>
        /// no required setting
        /// default value string.Empty
        /// </summary>
        public string MonName { get; set; }

        /// <summary>
        /// Reading Name adds an empty TableName child when none exists, so even a get changes conf
        /// and its serialized text; the setter creates a missing child already holding the value.
        /// </summary>
        public string Name
        {
            get
            {
                XElement elm = conf.Element(PTableName);
                if (null == elm)
                {
                    conf.Add(new XElement(PTableName));
                }
                return conf.Element(PTableName).Value;
            }
            set
            {
                XElement elm = conf.Element(PTableName);
                if (null == elm)
                {
                    conf.Add(new XElement(PTableName, value));
                    return;
                }
                conf.Element(PTableName).Value = value;
            }
        }

        /// <summary>
        /// Keeps the caller's element by reference, so edits made through the properties show in
        /// that element and in anything else that holds it; AddInfo, DataAddInfo and the group and
        /// monitor values start empty or zero.
        /// </summary>
        public ETLItem(XElement elm)
        {
            conf = elm;
            AddInfo = string.Empty;
            DataAddInfo = string.Empty;
            GrpEnable = 0;
            GrpId = 0;
            GrpName = string.Empty;
            MonEnable = 0;
            MonId = 0;
            MonName = string.Empty;
            MonY_Value = 0.ToString();
            MonY_Cond = 0.ToString();
            MonR_Value = 0.ToString();
            MonR_Cond = 0.ToString();
        }

        /// <summary>
        /// After this constructor all six children exist in conf, because each missing one is added
        /// with empty text by its setter; the values come straight from the element, so assigning
        /// them back changes no text that was present.
        /// </summary>
        public ETLItem(XElement xe, bool isExc) : this(xe)
        {
            // The element must be named exactly BomETLConfigure.PTarget, namespace included, and
            // the exception message is that expected name.
            if (!xe.Name.Equals(BomETLConfigure.PTarget))
            {
                throw new FormatException(BomETLConfigure.PTarget.ToString());
            }
            XElement elm = xe.Element(PKind);
            if (null != elm)
            {
                Kind = elm.Value;
            }
            else
            {
                Kind = string.Empty;
            }
            elm = xe.Element(PObject);
            if (null != elm)
            {
                ObjectName = elm.Value;
            }
            else
            {
                ObjectName = string.Empty;
            }
            elm = xe.Element(PValue);
            if (null != elm)
            {
                ValueName = elm.Value;
            }
            else
            {
                ValueName = string.Empty;
            }
            elm = xe.Element(PScale);
            if (null != elm)
            {
                Scale = elm.Value;
            }
            else
            {
                Scale = string.Empty;
            }
            elm = xe.Element(PSymbol);
            if (null != elm)
            {
                Symbol = elm.Value;
            }
            else
            {
                Symbol = string.Empty;
            }
            elm = xe.Element(PTableName);
            if (null != elm)
            {
                Name = elm.Value;
            }
            else
            {
                Name = string.Empty;
                // With isExc true, a Target without TableName passes with an empty name; with
                // false, FormatException is thrown after the empty TableName child has already
                // been added to the element.
                if (!isExc)
                {
                    throw new FormatException(PTableName.ToString());
                }
            }
        }
        /// <summary>
        /// Returns the live element rather than a copy, so changes a caller makes show in this
        /// item, in Serialize and in Equals and GetHashCode.
        /// </summary>
        public XElement Conf
        {
            get
            {
                return conf;
            }
        }
        public XElement Serialize()
        {
            return conf;
        }
        /// <summary>
        /// Two ETLItem instances are equal when their conf elements are; GetHashCode hashes the
        /// same text.
        /// </summary>
        public override bool Equals(object obj)
        {
            ETLItem item = obj as ETLItem;
            if (null == item)
            {
                return false;
            }
            // DeepEquals compares names, attributes and child nodes in order, so the same children
            // in a different order make two items unequal.
            return XNode.DeepEquals(conf, item.conf);
        }
        public override int GetHashCode()
        {
            // Equal items have equal text and so the same hash; since property getters can add
            // missing children, reading a property may change this hash while the item is held in
            // a hash set or dictionary.
            return conf.ToString().GetHashCode();
        }
        /// <summary>
        /// Builds the item for a monitor row: GetETLItemType maps MonitorType to a class, that
        /// class's Parse builds it, and then some fields are blanked per type. EventLog,
        /// PerfCounter, AllProc, LinuxTextLog, LinuxDiskStress, VMPerf and VMStorage lose
        /// ObjectName and ValueName; Ping also loses Face, and Disk and LinuxDisk also lose Drive.
        /// LinuxNetworkInterface loses only ObjectName and VMTasklog only ValueName, while
        /// NetworkInterface, NetworkAdapter, VMEvtlog and OtherItem keep what Parse set.
        /// </summary>
        public static void GetETLItem(MonitorItem monItem, out ETLItem item)
        {
            // A null monItem, or a null MonitorType inside GetETLItemType, throws
            // NullReferenceException here.
            Type type = GetETLItemType(monItem.MonitorType);

            if (type == typeof(EventLog))
            {
                EventLog tmp = EventLog.Parse(monItem);
                tmp.ObjectName = string.Empty;
                tmp.ValueName = string.Empty;
                item = tmp;
                return;
            }
            if (type == typeof(Ping))
            {
                Ping tmp = Ping.Parse(monItem);
                tmp.Face = string.Empty;
                tmp.ObjectName = string.Empty;
                tmp.ValueName = string.Empty;
                item = tmp;
                return;
            }
            if (type == typeof(PerfCounter))
            {
                PerfCounter tmp = PerfCounter.Parse(monItem);
                tmp.ObjectName = string.Empty;
                tmp.ValueName = string.Empty;
                item = tmp;
                return;
            }
            if (type == typeof(NetworkInterface))
            {
                NetworkInterface tmp = NetworkInterface.Parse(monItem);
                item = tmp;
                return;
            }
            if (type == typeof(ReportETLConfigure.ETL.Item.NetworkAdapter))
            {
                ReportETLConfigure.ETL.Item.NetworkAdapter tmp = ReportETLConfigure.ETL.Item.NetworkAdapter.Parse(monItem);
                item = tmp;
                return;
            }
            if (type == typeof(AllProc))
            {
                AllProc tmp = AllProc.Parse(monItem);
                tmp.ObjectName = string.Empty;
                tmp.ValueName = string.Empty;
                item = tmp;
                return;
            }
            if (type == typeof(Disk))
            {
                Disk tmp = Disk.Parse(monItem);
                tmp.Drive = string.Empty;
                tmp.ObjectName = string.Empty;
                tmp.ValueName = string.Empty;
                item = tmp;
                return;
            }

            if (type == typeof(LinuxDisk))
            {
                LinuxDisk tmp = LinuxDisk.Parse(monItem);
                tmp.Drive = string.Empty;
                tmp.ObjectName = string.Empty;
                tmp.ValueName = string.Empty;
                item = tmp;
                return;
            }
            if (type == typeof(LinuxNetworkInterface))
            {
                LinuxNetworkInterface tmp = LinuxNetworkInterface.Parse(monItem);
                tmp.ObjectName = string.Empty;
                item = tmp;
                return;
            }
            if (type == typeof(LinuxTextLog))
            {
                LinuxTextLog tmp = LinuxTextLog.Parse(monItem);
                tmp.ObjectName = string.Empty;
                tmp.ValueName = string.Empty;
                item = tmp;
                return;
            }
            if (type == typeof(LinuxDiskStress))
            {
                LinuxDiskStress tmp = LinuxDiskStress.Parse(monItem);
                tmp.ObjectName = string.Empty;
                tmp.ValueName = string.Empty;
                item = tmp;
                return;
            }
            if (type == typeof(VMEvtlog))
            {
                VMEvtlog tmp = VMEvtlog.Parse(monItem);
                item = tmp;
                return;
            }
            if (type == typeof(VMPerf))
            {
                VMPerf tmp = VMPerf.Parse(monItem);
                tmp.ObjectName = string.Empty;
                tmp.ValueName = string.Empty;
                item = tmp;
                return;
            }
            if (type == typeof(VMStorage))
            {
                VMStorage tmp = VMStorage.Parse(monItem);
                tmp.ObjectName = string.Empty;
                tmp.ValueName = string.Empty;
                item = tmp;
                return;
            }
            if (type == typeof(VMTasklog))
            {
                VMTasklog tmp = VMTasklog.Parse(monItem);
                tmp.ValueName = string.Empty;
                item = tmp;
                return;
            }
            // Any type not matched above, which from GetETLItemType can only be OtherItem, is
            // parsed as OtherItem.
            OtherItem otherItem = OtherItem.Parse(monItem);
            item = otherItem;
        }
        public static Type GetETLItemType(string item)
        {
            // Eventlog is matched as a prefix, so any name that starts with it maps to EventLog;
            // every other name must match exactly, case included, because string.Equals compares
            // ordinally. Unknown names, such as perf in lower case, map to OtherItem.
            if (item.StartsWith("Eventlog"))
            {
                return typeof(EventLog);
            }
            else if (item.Equals("Ping"))
            {
                return typeof(Ping);
            }
            else if (item.Equals("Perf"))
            {
                return typeof(PerfCounter);
            }
            else if (item.Equals("Network"))
            {
                return typeof(NetworkInterface);
            }
            else if (item.Equals("NetworkAdapter"))
            {
                return typeof(ReportETLConfigure.ETL.Item.NetworkAdapter);
            }
            else if (item.Equals("AllProcMon"))
            {
                return typeof(AllProc);
            }
            else if (item.Equals("Disk"))
            {
                return typeof(Disk);
            }
            else if (item.Equals("LinuxDisk"))
            {
                return typeof(LinuxDisk);
            }
            else if (item.Equals("LinuxNetwork"))
            {
                return typeof(LinuxNetworkInterface);
            }
            else if (item.Equals("LinuxTextlog"))
            {
                return typeof(LinuxTextLog);
            }
            else if (item.Equals("LinuxDiskStress"))
            {
                return typeof(LinuxDiskStress);
            }
            // for VM
            else if (item.Equals("VMEvent"))
            {
                return typeof(VMEvtlog);
            }
            else if (item.Equals("VMPerf"))
            {
                return typeof(VMPerf);
            }
            else if (item.Equals("VMStorage"))
            {
                return typeof(VMStorage);
            }
            else if (item.Equals("VMTaskLog"))
            {
                return typeof(VMTasklog);
            }

            return typeof(OtherItem);
        }
        /// <summary>
        /// Set only by subclasses; both start as empty strings in the constructor.
        /// </summary>
        public string AddInfo { get; protected set; }
        public string DataAddInfo { get; protected set; }

        /// <summary>
        /// Kind, ObjectName, ValueName, Scale and Symbol each work like Name, except that the
        /// setter first adds an empty child and then assigns to it, so both get and set leave the
        /// child in conf.
        /// </summary>
        public string Kind
        {
            get
            {
                XName property = PKind;
                XElement elm = conf.Element(property);
                if (null == elm)
                {
                    conf.Add(new XElement(property));
                }
                return conf.Element(property).Value;
            }
            set
            {
                XName property = PKind;
                XElement elm = conf.Element(property);
                if (null == elm)
                {
                    conf.Add(new XElement(property));
                }
                conf.Element(property).Value = value;
            }
        }

        public string ObjectName
        {
            get
            {
                XName property = PObject;
                XElement elm = conf.Element(property);
                if (null == elm)
                {
                    conf.Add(new XElement(property));
                }
                return conf.Element(property).Value;
            }
            set
            {
                XName property = PObject;
                XElement elm = conf.Element(property);
                if (null == elm)
                {
                    conf.Add(new XElement(property));
                }
                conf.Element(property).Value = value;
            }
        }

        public string ValueName
        {
            get
            {
                XName property = PValue;
                XElement elm = conf.Element(property);
                if (null == elm)
                {
                    conf.Add(new XElement(property));
                }
                return conf.Element(property).Value;
            }
            set
            {
                XName property = PValue;
                XElement elm = conf.Element(property);
                if (null == elm)
                {
                    conf.Add(new XElement(property));
                }
                conf.Element(property).Value = value;
            }
        }

        public string Scale
        {
            get
            {
                XName property = PScale;
                XElement elm = conf.Element(property);
                if (null == elm)
                {
                    conf.Add(new XElement(property));
                }
                return conf.Element(property).Value;
            }
            set
            {
                XName property = PScale;
                XElement elm = conf.Element(property);
                if (null == elm)
                {
                    conf.Add(new XElement(property));
                }
                conf.Element(property).Value = value;
            }
        }

        public string Symbol
        {
            get
            {
                XName property = PSymbol;
                XElement elm = conf.Element(property);
                if (null == elm)
                {
                    conf.Add(new XElement(property));
                }
                return conf.Element(property).Value;
            }
            set
            {
                XName property = PSymbol;
                XElement elm = conf.Element(property);
                if (null == elm)
                {
                    conf.Add(new XElement(property));
                }
                conf.Element(property).Value = value;
            }
        }

        /// <summary>
        /// Builds the full AddInfo string: the nine data tokens from baseFormatDataAddInfo, a
        /// space, then six tokens for GrpEnable, GrpId, GrpName, MonEnable, MonId and MonitorName.
        /// Numbers are written with ToString, matching the int.Parse used on the parse side, and
        /// values are inserted as given, with nothing escaped.
        /// </summary>
        protected static string baseFormatAddInfo(string kindVal, string objName, string valName, string wScale, string wSymbol,
            string mYValue = "0", string mYCond = "0", string mRValue = "0", string mRCond = "0", int gEnable = 0, int gId = 0, string gName = "", int mEnable = 0, int mId = 0, string mName = "")
        {

            Dictionary<string, string> grpInfo = new Dictionary<string, string>();
            grpInfo.Add(grpEnable, gEnable.ToString());
            grpInfo.Add(grpId, gId.ToString());
            grpInfo.Add(grpName, gName);
            grpInfo.Add(monEnable, mEnable.ToString());
            grpInfo.Add(monId, mId.ToString());
            grpInfo.Add(monName, mName);
            string item = baseFormatDataAddInfo(kindVal, objName, valName, wScale, wSymbol, mYValue, mYCond, mRValue, mRCond);
            string tmp = string.Join(
                        " ",
                        grpInfo.Select(r => string.Format(AddInfoKeyValueFormat, r.Key, r.Value)).ToArray()
                                );
            if (string.IsNullOrEmpty(item))
            {
                item = tmp;
            }
            else
            {
                item = item + " " + tmp;
            }
            return item;
        }

        /// <summary>
        /// Returns nine tokens joined by single spaces; for example kindVal Perf yields the token
        /// 'Kind'='Perf' inside double quotes, and defaulted thresholds appear as '0'.
        /// </summary>
        protected static string baseFormatDataAddInfo(string kindVal, string objName, string valName, string wScale, string wSymbol,
string mYValue = "0", string mYCond = "0", string mRValue = "0", string mRCond = "0")
        {
            Dictionary<string, string> dic = new Dictionary<string, string>()
            {
                {kind, kindVal },
                {objectName, objName },
                {valueName, valName },
                {watchScale, wScale },
                {watchSymbol, wSymbol },
                {monYVal, mYValue},
                {monYCond, mYCond },
                {monRVal, mRValue },
                {monRCond, mRCond },
            };


            return string.Join(
                        " ",
                        dic.Select(r => string.Format(AddInfoKeyValueFormat, r.Key, r.Value)).ToArray()
                        );
        }

        /// <summary>
        /// Searches the whole string once for each key, so the order of tokens and any extra text
        /// do not matter, and the first match for a key wins. An absent key leaves its ref argument
        /// as the caller passed it, which is how callers supply defaults. The five numeric keys go
        /// through int.Parse, so text such as abc or an empty value throws FormatException, a value
        /// beyond int range throws OverflowException, and a null addInfo throws
        /// ArgumentNullException from Regex.Match. res is never set to false, so the result is
        /// always true.
        /// </summary>
        protected static bool baseParseAddInfo(string addInfo, ref string kindVal, ref string objVal, ref string valName,
            ref string wScale, ref string wSymbol, ref string mYValue, ref string mYCond, ref string mRValue, ref string mRCond,
            ref int gEnable, ref int gId, ref string gName,
            ref int mEnable, ref int mId, ref string mName)
        {

            bool res = true;
            List<string> keys = new List<string>() { kind, objectName, valueName, watchScale, watchSymbol,
                monYVal, monYCond, monRVal, monRCond,
                grpEnable, grpId, grpName, monEnable, monId, monName };
            foreach (var tmp in keys)
            {
                // Keys are plain letters and need no regex escaping; for Kind the pattern requires
                // 'Kind'=' and captures everything up to the next single quote.
                string keyRegex = string.Format(AddInfoKeyValueParse, tmp);
                Match m = Regex.Match(addInfo, keyRegex);
                if (m.Success)
                {
                    string val = m.Groups["val"].Value;
                    if (tmp.Equals(kind))
                    {
                        kindVal = val;
                    }
                    else if (tmp.Equals(objectName))
                    {
                        objVal = val;
                    }
                    else if (tmp.Equals(valueName))
                    {
                        valName = val;
                    }
                    else if (tmp.Equals(watchScale))
                    {
                        wScale = val;
                    }
                    else if (tmp.Equals(watchSymbol))
                    {
                        wSymbol = val;
                    }
                    else if (tmp.Equals(monYVal))
                    {
                        mYValue = val;
                    }
                    else if (tmp.Equals(monYCond))
                    {
                        mYCond = val;
                    }
                    else if (tmp.Equals(monRVal))
                    {
                        mRValue = val;
                    }
                    else if (tmp.Equals(monRCond))
                    {
                        mRCond = val;
                    }
                    else if (tmp.Equals(grpEnable))
                    {
                        gEnable = int.Parse(val);
                    }
                    else if (tmp.Equals(grpId))
                    {
                        gId = int.Parse(val);
                    }
                    else if (tmp.Equals(grpName))
                    {
                        gName = val;
                    }
                    else if (tmp.Equals(monEnable))
                    {
                        mEnable = int.Parse(val);
                    }

                    else if (tmp.Equals(monId))
                    {
                        mId = int.Parse(val);
                    }
                    else if (tmp.Equals(monName))
                    {
                        mName = val;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Fills item from addInfo, with defaults of empty text for the five conf-backed fields,
        /// "0" for thresholds, 0 for flags and ids, and empty names. Kind through Symbol are
        /// written into conf, so a key missing from addInfo still sets that child to empty text,
        /// replacing whatever the element held. The ref parameter is only read; item itself is
        /// never replaced.
        /// </summary>
        protected static bool baseParseAddInfo(ref ETLItem item, string addInfo)
        {
            bool res = true;
            string kindVal = string.Empty;
            string objVal = string.Empty;
            string valName = string.Empty;
            string wScale = string.Empty;
            string wSymbol = string.Empty;
            string mYValue = "0";
            string mYCond = "0";
            string mRValue = "0";
            string mRCond = "0";
            int gEnable = 0;
            int gId = 0;
            string gName = "";
            // These locals hide the class constants monEnable and monId, so inside this method
            // those names refer to the parsed values, not the key strings.
            int monEnable = 0;
            int monId = 0;
            string mName = "";

            baseParseAddInfo(addInfo, ref kindVal, ref objVal, ref valName, ref wScale, ref wSymbol, ref mYValue, ref mYCond, ref mRValue, ref mRCond, ref gEnable, ref gId, ref gName, ref monEnable, ref monId, ref mName);
            // 字句解析し，ETLItemにKeyValueを設定
            item.Kind = kindVal;
            item.ObjectName = objVal;
            item.ValueName = valName;
            item.Scale = wScale;
            item.Symbol = wSymbol;

            item.GrpEnable = gEnable;
            item.GrpId = gId;
            item.GrpName = gName;
            item.MonEnable = monEnable;
            item.MonId = monId;
            item.MonName = mName;
            item.MonY_Value = mYValue;
            item.MonY_Cond = mYCond;
            item.MonR_Value = mRValue;
            item.MonR_Cond = mRCond;
            return res;
        }
    }

    /// <summary>
    /// No monitor List Item
    /// </summary>
    public class BaseDate : ETLItem
    {
        /// <summary>
        /// These name children of the Target element inside this item's element, not children of
        /// the element itself.
        /// </summary>
        public static XName PYear = BomETLConfigure.ns + "Year";
        public static XName PMonth = BomETLConfigure.ns + "Month";
        public static XName PDay = BomETLConfigure.ns + "Day";
        public static XName PTOM = BomETLConfigure.ns + "TermOfMonths";

        /// <summary>
        /// Hides ETLItem.ItemKey, so BaseDate.ItemKey gives CBaseDate.
        /// </summary>
        public static new string ItemKey
        {
            get
            {
                return BomETLConfigure.CBaseDate;
            }
        }

        public static new string ItemType
        {
            get
            {
                return "NoMonitorItem";
            }
        }

        /// <summary>
        /// Works through conf's Target child, so the getter throws NullReferenceException if Target
        /// or a date child is missing, FormatException if a part is not a number, and an exception
        /// from the DateTime constructor for an impossible date. The setter writes plain numbers,
        /// so month 3 is stored as 3, not 03.
        /// </summary>
        public DateTime Date
        {
            get
            {
                int year = int.Parse(Conf.Element(BomETLConfigure.PTarget).Element(PYear).Value);
                int month = int.Parse(Conf.Element(BomETLConfigure.PTarget).Element(PMonth).Value);
                int day = int.Parse(Conf.Element(BomETLConfigure.PTarget).Element(PDay).Value);
                return new DateTime(year, month, day);
            }
            set
            {
                string year = value.Year.ToString();
                string month = value.Month.ToString();
                string day = value.Day.ToString();

                Conf.Element(BomETLConfigure.PTarget).Element(PYear).Value = year;
                Conf.Element(BomETLConfigure.PTarget).Element(PMonth).Value = month;
                Conf.Element(BomETLConfigure.PTarget).Element(PDay).Value = day;
            }
        }

        /// <summary>
        /// CalcNextDate reads a negative value as a number of days and zero or more as a number of
        /// months.
        /// </summary>
        public int TermOfMonths
        {
            get
            {
                return int.Parse(Conf.Element(BomETLConfigure.PTarget).Element(PTOM).Value);
            }
            set
            {
                Conf.Element(BomETLConfigure.PTarget).Element(PTOM).Value = value.ToString();
            }
        }

        /// <summary>
        /// The base date of a first configuration: the first of this month, one month a term.
        /// </summary>
        public BaseDate()
            : this(new XElement(BomETLConfigure.PTargets,
                new XElement(BomETLConfigure.PMeta, BomETLConfigure.CBaseDate),
                new XElement(BomETLConfigure.PTarget,
                    new XElement(PYear, DateTime.Today.Year),
                    new XElement(PMonth, DateTime.Today.Month),
                    new XElement(PDay, 1),
                    new XElement(PTOM, 1))))
        {
        }

        /// <summary>
        /// Uses the one-argument base constructor, so the outer element's name and TableName are
        /// not checked. Each date part must parse as an int, or FormatException names the failing
        /// element, and together the parts must form a real date, or the DateTime constructor
        /// throws. Writing Date and TermOfMonths back normalizes the text, so a stored 05 becomes
        /// 5.
        /// </summary>
        public BaseDate(XElement elm) : base(elm)
        {
            elm = elm.Element(BomETLConfigure.PTarget);
            int year, month, day, tom;
            year = DateTime.MinValue.Year;
            month = DateTime.MinValue.Month;
            day = DateTime.MinValue.Day;
            if (!int.TryParse(elm.Element(PYear).Value, out year))
            {
                throw new FormatException(PYear.ToString());
            }
            if (!int.TryParse(elm.Element(PMonth).Value, out month))
            {
                throw new FormatException(PMonth.ToString());
            }
            if (!int.TryParse(elm.Element(PDay).Value, out day))
            {
                throw new FormatException(PDay.ToString());
            }
            Date = new DateTime(year, month, day);
            tom = 0;
            if (!int.TryParse(elm.Element(PTOM).Value, out tom))
            {
                throw new FormatException(PTOM.ToString());
            }
            TermOfMonths = tom;
        }

        public DateTime NextTarget(DateTime sd)
        {
            // Uses the day of the stored date as the base day, so a BaseDate on day 31 lands on
            // the last day of shorter months.
            return CalcNextDate(sd, Date.Day, TermOfMonths);
        }
        /// <summary>
        /// A negative tom adds its absolute value in days to sd and keeps sd's time of day; tom -7
        /// gives one week after sd. Otherwise it moves to the first of sd's month, adds tom months,
        /// and tries baseDay, lowering it until that day exists in the month. For example, baseDay
        /// 31 with a 30-day target month tries 31 and then returns day 30 at midnight, and tom 0
        /// stays in sd's own month.
        /// </summary>
        public static DateTime CalcNextDate(DateTime sd, int baseDay, int tom)
        {
            DateTime ret = DateTime.MinValue;
            if (0 > tom)
            {
                int tmp = Math.Abs(tom);
                ret = sd.AddDays(tmp);
            }
            else
            {
                int tmp = baseDay;
                DateTime current = new DateTime(sd.Year, sd.Month, 1);
                current = current.AddMonths(tom);
                // Each candidate is tested by DateTime.TryParse on a year/month/day string, so the
                // current culture's parsing rules apply; from NextTarget the base day is a real
                // day number of at least 1.
                while (!DateTime.TryParse(string.Format("{0}/{1}/{2}", current.Year, current.Month, tmp), out ret))
                {
                    tmp--;
                }
            }
            return ret;
        }
    }

    /// <summary>
    /// Sampling interval stored as the text of the Target child of a Targets element; ItemType is
    /// not hidden here, so SamplingInterval.ItemType is ETLItem's.
    /// </summary>
    public class SamplingInterval : ETLItem
    {
        /// <summary>
        /// Builds a new element on every read, so a caller can change the result without affecting
        /// later defaults.
        /// </summary>
        public static SamplingInterval DefaultInterval
        {
            get
            {
                XElement elm = new XElement(BomETLConfigure.PTargets);
                elm.Add(new XElement(BomETLConfigure.PMeta, BomETLConfigure.CSamplingUnit));
                // default 60
                elm.Add(new XElement(BomETLConfigure.PTarget, "60"));
                return new SamplingInterval(elm);
            }
        }
        public static new string ItemKey
        {
            get
            {
                return BomETLConfigure.CSamplingUnit;
            }
        }

        public int Value
        {
            get
            {
                int ret = 0;
                // Yields 0 when Extensions.ToInt leaves its out value unset, assuming that is its
                // behavior on text that is not a number.
                LIB.Extensions.ToInt(conf.Element(BomETLConfigure.PTarget).Value, out ret);
                return ret;
            }
            // Writes any int, including negative values that the constructor would reject.
            set
            {
                conf.Element(BomETLConfigure.PTarget).Value = value.ToString();
            }
        }

        /// <summary>
        /// Accepts Target text that int.TryParse reads as zero or more, such as 60 or 0; -5, 1.5
        /// and empty text throw FormatException, and a missing Target child throws
        /// NullReferenceException. Setting Value then rewrites the text in normal form, so
        /// surrounding spaces that TryParse allows are dropped.
        /// </summary>
        public SamplingInterval(XElement elm) : base(elm)
        {
            int tmp = int.MinValue;
            elm = elm.Element(BomETLConfigure.PTarget);
            if (int.TryParse(elm.Value, out tmp))
            {
                if (tmp >= 0)
                {
                    Value = tmp;
                    return;
                }
            }
            throw new FormatException("Check SamplingUnit Setting");
        }
    }

}
