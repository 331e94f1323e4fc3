/*
 * Defines monitoring target items that each wrap an XML target element through the ETLItem base
 * and convert between three forms: that element, a MonitorItem record, and space-separated
 * key/value AddInfo strings. Most types offer the same Parse overloads. The MonitorItem overload
 * forwards to the field-by-field overload with group, monitor and threshold values reset to zero
 * or empty. The field-by-field overload sets properties and builds AddInfo and DataAddInfo. The
 * (setupId, addInfo) overload reads pairs back through the base parser on a temporary ETLItem
 * built over the item's conf. Disk and LinuxDisk add Drive and Type child elements, and LinuxDisk
 * builds every parsed instance by copying a Disk. Each type chooses its own fields for equality
 * and hashing.
 */
namespace ReportETLConfigure.ETL {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using System.Xml.Linq;
    using System.Text.RegularExpressions;
    using System.Windows;

    using ReportETLConfigure.DB;
    using ReportETLConfigure.LIB;

    using BomETL = BomETLConfigure;

    /// <summary>
    /// <para> Target Item Disk </para>
    /// <para> Structure: <target> </para>
    /// <para>    Drive : drive name</para>
    /// <para>    Type  : drive type</para>
    /// <para> Structure: </target> </para>
    /// </summary>
    public class Disk : ETLItem {

        // Structure:
        // <target>
        public static XName PDrive = BomETL.ns + "Drive";
        /// <summary>
        /// Both XNames join BomETL.ns with a local name, so they only find child elements in that
        /// namespace, not unqualified "Drive" or "Type" elements.
        /// </summary>
        public static XName PType = BomETL.ns + "Type";
        // Structure: </target>

        private const string drive = "Drive";
        /// <summary>
        /// These plain strings are the keys written into and read from AddInfo text; they are
        /// separate from the XML names above, even though the local names match.
        /// </summary>
        private const string type = "Type";

        /// <summary>
        /// In the list view, the kind column shows the item key, the object column shows Type, and
        /// the value column stays blank.
        /// </summary>
        public override string ListViewItemKind { get { return Disk.ItemKey; } }
        public override string ListViewItemObject { get { return this.Type; } }
        public override string ListViewItemValue { get { return String.Empty; } }

        public static string ItemKey { get { return BomETL.CDisk; } }
        public static string ItemType { get { return Disk.ItemKey; } }

        /// <summary>
        /// The getter adds an empty Drive element to conf when none exists, so even a read changes
        /// the XML; a missing element therefore reads as an empty string, never null.
        /// XElement.Value rejects null, so assigning null throws ArgumentNullException.
        /// </summary>
        public string Drive {
            get {
                XName n = Disk.PDrive;
                if (conf.Element(n) == null) { conf.Add(new XElement(n)); }
                return conf.Element(n).Value;
            }
            set {
                XName n = Disk.PDrive;
                if (conf.Element(n) == null) { conf.Add(new XElement(n)); }
                conf.Element(n).Value = value;
            }
        }

        /// <summary>
        /// Uses the same create-on-access pattern as Drive. Type is the only field that Equals and
        /// GetHashCode read, so changing it changes this item's identity in hashed collections.
        /// </summary>
        public string Type {
            get {
                XName n = Disk.PType;
                if (conf.Element(n) == null) { conf.Add(new XElement(n)); }
                return conf.Element(n).Value;
            }
            set {
                XName n = Disk.PType;
                if (conf.Element(n) == null) { conf.Add(new XElement(n)); }
                conf.Element(n).Value = value;
            }
        }
        
        /// <summary>
        /// The element must be named BomETL.PTarget and must hold both Drive and Type children.
        /// Otherwise a FormatException naming the missing or mismatched XName is thrown after the
        /// base constructor has already run.
        /// </summary>
        public Disk(XElement xe, bool isExc = false): base(xe, isExc) {
            // XName equality compares namespace and local name together, so a target element
            // without the BomETL namespace is rejected.
            if (xe.Name.Equals(BomETL.PTarget) == false) { throw new FormatException(BomETL.PTarget.ToString()); }

            // Drive
            XElement _drive = xe.Element(Disk.PDrive);
            if (_drive != null) {
                // Goes through the setter, which writes into conf and creates the child there if
                // conf lacks it.
                this.Drive = _drive.Value;
            } else { throw new FormatException(Disk.PDrive.ToString()); }

            // Type
            XElement _type = xe.Element(Disk.PType);
            if (_type != null) {
                this.Type = _type.Value;
            } else { throw new FormatException(Disk.PType.ToString()); }
        }

        /// <summary>
        /// Builds a fresh target element whose Kind is Disk.ItemType and whose Object and Value are
        /// empty, then adds Drive and Type through the setters.
        /// </summary>
        public Disk(): base(
            new XElement(BomETL.PTarget,
                new XElement(ETLItem.PKind, Disk.ItemType),
                new XElement(ETLItem.PObject),
                new XElement(ETLItem.PValue))) {

            // Assigning empty strings forces both child elements to exist, so a new Disk already
            // has the full structure that the XML constructor checks for.
            this.Drive = string.Empty;
            this.Type = string.Empty;
        }

        /// <summary>
        /// Only setup id, monitor type, object, value, scale and symbol come from the MonitorItem.
        /// Group and monitor ids become 0, names become empty and thresholds become "0". An empty
        /// ObjectName or ValueName makes the called overload throw.
        /// </summary>
        public static Disk Parse(MonitorItem monItem) {

            return Disk.Parse(monItem.WatchSetupId,
                            monItem.MonitorType,
                            monItem.ObjectName,
                            monItem.ValueName,
                            monItem.WatchScale,
                            monItem.WatchSymbol,
                            gEnable: 0,
                            gId: 0,
                            gName: string.Empty,
                            mEnable: 0,
                            mId: 0,
                            mName: string.Empty,
                            mYValue: "0",
                            mYCond: "0",
                            mRValue: "0",
                            mRCond: "0");
        }

        /// <summary>
        /// Starts from a blank Disk, fills it from the AddInfo text, and keeps that text unchanged
        /// as AddInfo. Keys missing from the text leave the empty defaults set by the constructor.
        /// </summary>
        public static Disk Parse(long setupId, string addInfo) {
            Disk inst = new Disk();

            inst.SetupId = setupId;
            inst.AddInfo = addInfo;
            parseAddInfo(ref inst, addInfo);
            // DataAddInfo here comes from the base formatter alone, so it holds no Drive or Type
            // pairs. The field-by-field overload appends them through formatDataAddInfo.
            inst.DataAddInfo = baseFormatDataAddInfo(
                                inst.Kind, inst.ObjectName, inst.ValueName,
                                inst.Scale, inst.Symbol,
                                inst.MonY_Value, inst.MonY_Cond,
                                inst.MonR_Value, inst.MonR_Cond
                                );

            return inst;
        }

        /// <summary>
        /// Validates names first, then copies every argument onto a new Disk. Drive and Type are
        /// derived from oName and vName, and both AddInfo strings are built from the raw arguments
        /// rather than read back from the properties.
        /// </summary>
        public static Disk Parse(long setId, string kind, string oName, string vName, string wScale, string wSymbol,
                                int gEnable = 0, int gId = 0, string gName = "", int mEnable = 0, int mId = 0, string mName = "",
                                string mYValue = "0", string mYCond = "0", string mRValue = "0", string mRCond = "0"
                                ) {
            // Both null and empty names throw InvalidOperationException before any instance is
            // created.
            if (string.IsNullOrEmpty(oName)) { throw new InvalidOperationException("Disk Parse [objName] is Empty"); }
            if (string.IsNullOrEmpty(vName)) { throw new InvalidOperationException("Disk Parse [valName] is Empty"); }

            Disk inst = new Disk();

            inst.SetupId = setId;
            inst.Kind = kind;
            inst.ObjectName = oName;
            inst.ValueName = vName;
            inst.Scale = wScale;
            inst.Symbol = wSymbol;
            inst.GrpEnable = gEnable;
            inst.GrpId = gId;
            inst.GrpName = gName;
            inst.MonEnable = mEnable;
            inst.MonId = mId;
            inst.MonName = mName;
            inst.MonY_Value = mYValue;
            inst.MonY_Cond = mYCond;
            inst.MonR_Value = mRValue;
            inst.MonR_Cond = mRCond;

            // Drive mirrors ObjectName and Type mirrors ValueName. For example, oName "C:" with
            // vName "X" gives Drive "C:" and Type "X", and the Drive and Type pairs carry those
            // values in the AddInfo strings.
            inst.Drive = oName;
            inst.Type = vName;
            // AddInfo carries group and monitor settings as well as thresholds. DataAddInfo below
            // receives only kind, names, scale, symbol and thresholds.
            inst.AddInfo = formatAddInfo(inst.Drive, inst.Type,
                                        kind, oName, vName, wScale, wSymbol,
                                        gEnable, gId, gName, mEnable, mId, mName, mYValue, mYCond, mRValue, mRCond);
            inst.DataAddInfo = formatDataAddInfo(inst.Drive, inst.Type,
                                        kind, oName, vName, wScale, wSymbol, mYValue, mYCond, mRValue, mRCond);

            return inst;
        }

        /// <param name="drv">drv:= Logical disk drive letter(example : C: )</param>
        private static string formatAddInfo(string drv, string type, string kind, string oName, string vName, string wScale, string wSymbol,
                                            int gEnable = 0, int gId = 0, string gName = "", int mEnable = 0, int mId = 0, string mName = "",
                                            string mYValue = "0", string mYCond = "0", string mRValue = "0", string mRCond = "0" ) {
            // The base formatter takes the thresholds before the group and monitor values, an
            // order that differs from this method's parameter list, so arguments must be passed in
            // the base order.
            string addInfo = baseFormatAddInfo(kind, oName, vName, wScale, wSymbol, mYValue, mYCond, mRValue, mRCond, gEnable, gId, gName, mEnable, mId, mName);

            // The Drive entry is added before Type, and that is the order the pairs are written
            // in.
            Dictionary<string, string> dataColNames = new Dictionary<string, string>() {
                { Disk.drive, drv },
                { Disk.type, type }
            };
            // Each entry becomes one pair through AddInfoKeyValueFormat, filled with the key and
            // then the value.
            string[] cols = (from r in dataColNames select String.Format(AddInfoKeyValueFormat, r.Key, r.Value)).ToArray();
            string dataAdd = String.Join(" ", cols);
            // If the base string B is non-empty, the result is "B P1 P2" with single spaces, where
            // P1 and P2 are the Drive and Type pairs. If B is empty, the result is just "P1 P2",
            // with no leading space.
            if (string.IsNullOrEmpty(addInfo)) { addInfo = dataAdd; } else { addInfo = addInfo + " " + dataAdd; }

            return addInfo;
        }

        private static string formatDataAddInfo(string drv, string type, string kind, string oName, string vName, string wScale, string wSymbol,
                                                string mYValue = "0", string mYCond = "0", string mRValue = "0", string mRCond = "0"
                                     ) {

            // Builds the same two pairs as formatAddInfo.
            Dictionary<string, string> dataColNames = new Dictionary<string, string>() {
                { Disk.drive, drv },
                { Disk.type, type }
            };
            string[] cols = (from r in dataColNames select String.Format(AddInfoKeyValueFormat, r.Key, r.Value)).ToArray();
            string dataAdd = String.Join(" ", cols);

            // The base data formatter takes no group or monitor values, which is the only
            // difference from AddInfo. The joining rule is the same: the base text comes first,
            // then the Drive and Type pairs.
            string da = ETLItem.baseFormatDataAddInfo(kind, oName, vName, wScale, wSymbol, mYValue, mYCond, mRValue, mRCond);
            if (string.IsNullOrEmpty(da)) { da = dataAdd; } else { da = da + " " + dataAdd; }

            return da;
        }

        /// <summary>
        /// Reads Drive and Type with a per-key regex, then fills the shared base fields through
        /// ETLItem.baseParseAddInfo. The ref parameter lets the caller's Disk receive every
        /// assignment.
        /// </summary>
        private static bool parseAddInfo(ref Disk item, string addInfo) {
            bool ret = true;

            // extract datacolumn
            List<string> keys = new List<string>();
            keys.Add(Disk.drive);
            keys.Add(Disk.type);
            foreach (string key in keys) {
                // AddInfoKeyValueParse is a format string that takes the key. The resulting
                // pattern must define a group named "val", and Regex.Match uses only the first
                // occurrence in the text.
                string dPattern = String.Format(ETLItem.AddInfoKeyValueParse, key);
                Match m = Regex.Match(addInfo, dPattern);
                // With no match, the property keeps its current value, which is empty for an
                // instance from Parse(setupId, addInfo).
                if (m.Success) {
                    string val = m.Groups["val"].Value;
                    if (key.Equals(Disk.drive)) { item.Drive = val; }
                    if (key.Equals(Disk.type)) { item.Type = val; }
                }
            }

            // The temporary ETLItem is built over this item's Conf. The base parser fills it, and
            // then each shared field is copied back onto item one by one, so a new base field
            // needs its own line here.
            ETLItem base0_i = new ETLItem(item.Conf);
            ETLItem.baseParseAddInfo(ref base0_i, addInfo);
            item.Kind = base0_i.Kind;
            item.ObjectName = base0_i.ObjectName;
            item.ValueName = base0_i.ValueName;
            item.Scale = base0_i.Scale;
            item.Symbol = base0_i.Symbol;
            item.GrpEnable = base0_i.GrpEnable;
            item.GrpId = base0_i.GrpId;
            item.GrpName = base0_i.GrpName;
            item.MonEnable = base0_i.MonEnable;
            item.MonId = base0_i.MonId;
            item.MonName = base0_i.MonName;
            item.MonY_Value = base0_i.MonY_Value;
            item.MonY_Cond = base0_i.MonY_Cond;
            item.MonR_Value = base0_i.MonR_Value;
            item.MonR_Cond = base0_i.MonR_Cond;

            // The result is always true, and Parse(setupId, addInfo) ignores it.
            return ret;
        }

        /// <summary>
        /// Only Type is compared, so two disks with the same Type but different Drive, SetupId or
        /// thresholds are equal. The string comparison is ordinal and case-sensitive.
        /// </summary>
        public override bool Equals(object obj) {
            Disk n = obj as Disk;
            if (n == null) { return false; }
            if (!this.Type.Equals(n.Type)) { return false; }
            return true;
        }
        /// <summary>
        /// Hashes the same single field that Equals compares, which keeps equal disks in the same
        /// hash bucket.
        /// </summary>
        public override int GetHashCode() {
            return this.Type.GetHashCode();
        }
    }

    /// <summary>
    /// <para> Target Item NetworkInterface </para>
    /// </summary>
    public class NetworkInterface : ETLItem {

        /// <summary>
        /// The object column shows ValueName, not ObjectName.
        /// </summary>
        public override string ListViewItemKind { get { return NetworkInterface.ItemKey; } }
        public override string ListViewItemObject { get { return this.ValueName; } }
        public override string ListViewItemValue { get { return String.Empty; } }

        public static string ItemKey { get { return BomETL.CNetworkInterface; } }
        /// <summary>
        /// ItemType is the fixed text "Network", not ItemKey. Parse(setupId, addInfo) uses it as
        /// Kind.
        /// </summary>
        public static string ItemType { get { return "Network"; } }
        
        /// <summary>
        /// Adds no checks beyond those of the base constructor.
        /// </summary>
        public NetworkInterface(XElement xe, bool isExc = false) : base(xe, isExc) {
        }

        /// <summary>
        /// The Kind element starts empty, unlike Disk, so Kind stays blank until a Parse overload
        /// or caller sets it.
        /// </summary>
        public NetworkInterface(): base(
            new XElement(BomETL.PTarget,
                new XElement(ETLItem.PKind),
                new XElement(ETLItem.PObject),
                new XElement(ETLItem.PValue))) {
            
        }

        /// <summary>
        /// Group, monitor and threshold values from the MonitorItem are replaced with zeros and
        /// empty strings, as in the Disk overload.
        /// </summary>
        public static NetworkInterface Parse(MonitorItem monItem) {
            return NetworkInterface.Parse(monItem.WatchSetupId,
                            monItem.MonitorType,
                            monItem.ObjectName,
                            monItem.ValueName,
                            monItem.WatchScale,
                            monItem.WatchSymbol,
                            gEnable: 0,
                            gId: 0,
                            gName: string.Empty,
                            mEnable: 0,
                            mId: 0,
                            mName: string.Empty,
                            mYValue: "0",
                            mYCond: "0",
                            mRValue: "0",
                            mRCond: "0");
        }

        /// <summary>
        /// Unlike Disk, this overload accepts empty names and adds no type-specific pairs, so
        /// AddInfo is exactly the base formatter's output.
        /// </summary>
        public static NetworkInterface Parse(long setId, string kind, string oName, string vName, string wScale, string wSymbol,
                                        int gEnable = 0, int gId = 0, string gName = "", int mEnable = 0, int mId = 0, string mName = "",
                                        string mYValue = "0", string mYCond = "0", string mRValue = "0", string mRCond = "0"
                                        ) {
            return new NetworkInterface() {
                SetupId = setId,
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

                AddInfo = ETLItem.baseFormatAddInfo(kind, oName, vName, wScale, wSymbol, mYValue, mYCond, mRValue, mRCond, gEnable, gId, gName, mEnable, mId, mName),
                DataAddInfo = ETLItem.baseFormatDataAddInfo(kind, oName, vName, wScale, wSymbol, mYValue, mYCond, mRValue, mRCond)
            };
        }

        /// <summary>
        /// Reads the shared fields through a temporary ETLItem over inst.conf and copies them onto
        /// inst, keeping the given text as AddInfo.
        /// </summary>
        public static NetworkInterface Parse(long setupId, string addInfo) {
            NetworkInterface inst = new NetworkInterface();
            ETLItem base_inst = new ETLItem(inst.conf);

            // Kind is fixed to "Network", and the parsed Kind is never copied onto inst.
            // DataAddInfo below is built from base_inst.Kind, so it can carry a different kind
            // than the Kind property.
            inst.Kind = NetworkInterface.ItemType;
            inst.SetupId = setupId;
            inst.AddInfo = addInfo;
            ETLItem.baseParseAddInfo(ref base_inst, addInfo);
            inst.ObjectName = base_inst.ObjectName;
            inst.ValueName = base_inst.ValueName;
            inst.Scale = base_inst.Scale;
            inst.Symbol = base_inst.Symbol;
            inst.GrpEnable = base_inst.GrpEnable;
            inst.GrpId = base_inst.GrpId;
            inst.GrpName = base_inst.GrpName;
            inst.MonEnable = base_inst.MonEnable;
            inst.MonId = base_inst.MonId;
            inst.MonName = base_inst.MonName;
            inst.MonY_Value = base_inst.MonY_Value;
            inst.MonY_Cond = base_inst.MonY_Cond;
            inst.MonR_Value = base_inst.MonR_Value;
            inst.MonR_Cond = base_inst.MonR_Cond;

            inst.DataAddInfo = baseFormatDataAddInfo(
                                base_inst.Kind, base_inst.ObjectName, base_inst.ValueName,
                                base_inst.Scale, base_inst.Symbol,
                                base_inst.MonY_Value, base_inst.MonY_Cond,
                                base_inst.MonR_Value, base_inst.MonR_Cond
                                );

            return inst;
        }

        /// <summary>
        /// Compares Kind, ValueName, Scale and Symbol. ObjectName, SetupId, group, monitor and
        /// threshold fields are ignored.
        /// </summary>
        public override bool Equals(object obj) {            
            NetworkInterface n = obj as NetworkInterface;
            if (n == null) { return false; }
            if (!this.Kind.Equals(n.Kind)) { return false; }
            if (!this.ValueName.Equals(n.ValueName)) { return false; }
            if (!this.Scale.Equals(n.Scale)) { return false; }
            if (!this.Symbol.Equals(n.Symbol)) { return false; }
            return true;
        }
        public override int GetHashCode() {
            // XOR of the four hashes that match the Equals fields, so equal items always hash
            // alike. Different items with swapped field values can still share a hash.
            return this.Kind.GetHashCode() ^ this.ValueName.GetHashCode() ^ this.Scale.GetHashCode() ^ this.Symbol.GetHashCode();
        }
    }

    /// <summary>
    /// <para> Target Item AllProc </para>
    /// </summary>
    public class AllProc : ETLItem {

        /// <summary>
        /// This key/value pair identifies the process-detail entries and opens both AddInfo and
        /// DataAddInfo built by this class.
        /// </summary>
        public const string IDENTIFIER_KEY = "IDENTIFIER";
        public const string IDENTIFIER_VALUE = "ProcessDetailInfo";
        /// <summary>
        /// These private keys are used only in the DataAddInfo built by formatDataAddInfo.
        /// </summary>
        private const string processName = "ProcessName";
        private const string processId = "PID";
        private const string serviceName = "Service";
        private const string cpuUsedPercent = "CPU";
        private const string memoryUsed = "MEMORY";
        private const string ioData = "IO";

        public override string ListViewItemKind { get { return AllProc.ItemKey; } }
        /// <summary>
        /// The object column always shows the constant identifier, whatever ObjectName holds.
        /// </summary>
        public override string ListViewItemObject { get { return IDENTIFIER_VALUE; } }
        public override string ListViewItemValue { get { return String.Empty; } }

        public static string ItemKey { get { return BomETL.CAllProc; } }
        public static string ItemType { get { return "AllProcMon"; } }

        /// <summary>
        /// Whatever the element contains, Kind becomes "AllProcMon", SetupId becomes 0, and AddInfo
        /// is replaced by the single identifier pair.
        /// </summary>
        public AllProc(XElement xe, bool isExc = false) : base(xe, isExc) {
            this.Kind = AllProc.ItemType;
            this.SetupId = 0;
            this.AddInfo = formatAddInfo();
        }

        /// <summary>
        /// Unlike the other default constructors, this one passes true for isExc and chains through
        /// the XML constructor, so a new AllProc also receives the forced Kind, SetupId and
        /// AddInfo.
        /// </summary>
        public AllProc(): this(
            new XElement(BomETL.PTarget,
                new XElement(ETLItem.PKind),
                new XElement(ETLItem.PObject),
                new XElement(ETLItem.PValue)), true) {
        }
        
        /// <summary>
        /// The MonitorItem is not read, so the result equals new AllProc().
        /// </summary>
        public static AllProc Parse(MonitorItem monItem) {
            return new AllProc();
        }

        /// <summary>
        /// pName, pId, sName, cpu, mem and data go into DataAddInfo. Kind, SetupId and AddInfo
        /// keep the constructor values.
        /// </summary>
        public static AllProc Parse(string pName, string pId, string sName, string cpu, string mem, string data, long wsid = 0) {
            // The object initializer runs after the constructor, so Kind, SetupId and AddInfo keep
            // their constructor values and only DataAddInfo gets the process fields.
            return new AllProc() {
                DataAddInfo = AllProc.formatDataAddInfo(pName, pId, sName, cpu, mem, data)
            };
        }

        /// <summary>
        /// Kind keeps the constructor's "AllProcMon", while the given text replaces the
        /// identifier-only AddInfo.
        /// </summary>
        public static AllProc Parse(long setupId, string addInfo) {
            AllProc inst = new AllProc();
            ETLItem base_inst = new ETLItem(inst.conf);

            inst.SetupId = setupId;
            inst.AddInfo = addInfo;
            ETLItem.baseParseAddInfo(ref base_inst, addInfo);
            inst.ObjectName = base_inst.ObjectName;
            inst.ValueName = base_inst.ValueName;
            inst.Scale = base_inst.Scale;
            inst.Symbol = base_inst.Symbol;
            inst.GrpEnable = base_inst.GrpEnable;
            inst.GrpId = base_inst.GrpId;
            inst.GrpName = base_inst.GrpName;
            inst.MonEnable = base_inst.MonEnable;
            inst.MonId = base_inst.MonId;
            inst.MonName = base_inst.MonName;
            inst.MonY_Value = base_inst.MonY_Value;
            inst.MonY_Cond = base_inst.MonY_Cond;
            inst.MonR_Value = base_inst.MonR_Value;
            inst.MonR_Cond = base_inst.MonR_Cond;
            // Uses base_inst.Kind, which comes from the parsed text and can differ from inst.Kind.
            inst.DataAddInfo = baseFormatDataAddInfo(
                                base_inst.Kind, base_inst.ObjectName, base_inst.ValueName,
                                base_inst.Scale, base_inst.Symbol,
                                base_inst.MonY_Value, base_inst.MonY_Cond,
                                base_inst.MonR_Value, base_inst.MonR_Cond
                                );

            return inst;
        }

        /// <summary>
        /// The given kind replaces "AllProcMon".
        /// </summary>
        public static AllProc Parse(long setId, string kind, string oName, string vName, string wScale, string wSymbol,
                                        int gEnable = 0, int gId = 0, string gName = "", int mEnable = 0, int mId = 0, string mName = "",
                                        string mYValue = "0", string mYCond = "0", string mRValue = "0", string mRCond = "0"
                                        ) {
            // The initializer overwrites the constructor's Kind and AddInfo. The new AddInfo is
            // base formatter output, so it no longer starts with the identifier pair.
            return new AllProc() {
                Kind = kind,
                SetupId = setId,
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

                AddInfo = ETLItem.baseFormatAddInfo(kind, oName, vName, wScale, wSymbol, mYValue, mYCond, mRValue, mRCond, gEnable, gId, gName, mEnable, mId, mName),
                DataAddInfo = ETLItem.baseFormatDataAddInfo(kind, oName, vName, wScale, wSymbol, mYValue, mYCond, mRValue, mRCond)
            };
        }

        /// <summary>
        /// With one dictionary entry, the join has nothing to separate, so the result is one
        /// formatted pair.
        /// </summary>
        private static string formatAddInfo() {
            Dictionary<string, string> cols = new Dictionary<string, string>(){
                                                    {IDENTIFIER_KEY, IDENTIFIER_VALUE},
                                                };
            string[] tags = (from r in cols select String.Format(AddInfoKeyValueFormat, r.Key, r.Value)).ToArray();
            return String.Join(" ", tags);
        }

        /// <summary>
        /// The pairs come out in this order, space-separated: IDENTIFIER, ProcessName, PID,
        /// Service, CPU, MEMORY, IO. A null argument is written as an empty value by String.Format.
        /// </summary>
        private static string formatDataAddInfo(string pName, string pId, string sName, string cpu, string mem, string data) {
            Dictionary<string, string> cols = new Dictionary<string, string>() {
                                                    {IDENTIFIER_KEY, IDENTIFIER_VALUE},
                                                    {processName, pName},
                                                    {processId, pId},
                                                    {serviceName, sName},
                                                    {cpuUsedPercent, cpu},
                                                    {memoryUsed, mem},
                                                    {ioData, data}
                                                };
            string[] tags = (from r in cols select String.Format(AddInfoKeyValueFormat, r.Key, r.Value)).ToArray();
            return String.Join(" ", tags);
        }

        /// <summary>
        /// Compares Kind, ObjectName, ValueName, Scale and Symbol only. Results of Parse(pName,
        /// ...) differ only in DataAddInfo, which is not compared, so they all equal one another.
        /// </summary>
        public override bool Equals(object obj) {
            AllProc n = obj as AllProc;
            if (n == null) { return false; }
            if (!this.Kind.Equals(n.Kind)) { return false; }
            if (!this.ObjectName.Equals(n.ObjectName)) { return false; }
            if (!this.ValueName.Equals(n.ValueName)) { return false; }
            if (!this.Scale.Equals(n.Scale)) { return false; }
            if (!this.Symbol.Equals(n.Symbol)) { return false; }
            return true;
        }
        /// <summary>
        /// Combines the hashes of the same five fields by XOR, which keeps it consistent with
        /// Equals.
        /// </summary>
        public override int GetHashCode() {
            return this.Kind.GetHashCode() ^ this.ObjectName.GetHashCode() ^ this.ValueName.GetHashCode() ^ this.Scale.GetHashCode() ^ this.Symbol.GetHashCode();
        }
    }

    /// <summary>
    /// <para> Target Item Other </para>
    /// </summary>
    public class OtherItem : ETLItem {

        /// <summary>
        /// Unlike the other items, all three list view columns come from the item's own stored
        /// fields.
        /// </summary>
        public override string ListViewItemKind { get { return this.Kind; } }
        public override string ListViewItemObject { get { return this.ObjectName; } }
        public override string ListViewItemValue { get { return this.ValueName; } }

        public static string ItemKey { get { return BomETL.COther; } }
        public static string ItemType { get { return OtherItem.ItemKey; } }
        
        /// <summary>
        /// Adds no checks beyond those of the base constructor.
        /// </summary>
        public OtherItem(XElement xe, bool isExc = false) : base(xe, isExc) {
        }

        /// <summary>
        /// All three child elements start empty, so Kind is blank until Parse sets it.
        /// </summary>
        public OtherItem(): base(
            new XElement(BomETL.PTarget,
                new XElement(ETLItem.PKind),
                new XElement(ETLItem.PObject),
                new XElement(ETLItem.PValue))) {
        }

        /// <summary>
        /// Group, monitor and threshold values from the MonitorItem are reset to zeros and empty
        /// strings before forwarding.
        /// </summary>
        public static OtherItem Parse(MonitorItem monItem) {
            return OtherItem.Parse(monItem.WatchSetupId,
                            monItem.MonitorType,
                            monItem.ObjectName,
                            monItem.ValueName,
                            monItem.WatchScale,
                            monItem.WatchSymbol,
                            gEnable: 0,
                            gId: 0,
                            gName: string.Empty,
                            mEnable: 0,
                            mId: 0,
                            mName: string.Empty,
                            mYValue: "0",
                            mYCond: "0",
                            mRValue: "0",
                            mRCond: "0");
        }

        /// <summary>
        /// Accepts empty names without checks, and AddInfo and DataAddInfo are the base formatter
        /// outputs with no extra pairs.
        /// </summary>
        public static OtherItem Parse(long setId, string kind, string oName, string vName, string wScale, string wSymbol,
                                        int gEnable = 0, int gId = 0, string gName = "", int mEnable = 0, int mId = 0, string mName = "",
                                        string mYValue = "0", string mYCond = "0", string mRValue = "0", string mRCond = "0"
                                        ) {
            return new OtherItem() {
                Kind = kind,
                SetupId = setId,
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

                AddInfo = ETLItem.baseFormatAddInfo(kind, oName, vName, wScale, wSymbol, mYValue, mYCond, mRValue, mRCond, gEnable, gId, gName, mEnable, mId, mName),
                DataAddInfo = ETLItem.baseFormatDataAddInfo(kind, oName, vName, wScale, wSymbol, mYValue, mYCond, mRValue, mRCond)
            };
        }

        /// <summary>
        /// Unlike NetworkInterface and AllProc, this overload also copies the parsed Kind, so every
        /// shared field comes from the text.
        /// </summary>
        public static OtherItem Parse(long setupId, string addInfo) {
            OtherItem inst = new OtherItem();
            ETLItem base_inst = new ETLItem(inst.conf);

            inst.SetupId = setupId;
            inst.AddInfo = addInfo;
            ETLItem.baseParseAddInfo(ref base_inst, addInfo);
            inst.Kind = base_inst.Kind;
            inst.ObjectName = base_inst.ObjectName;
            inst.ValueName = base_inst.ValueName;
            inst.Scale = base_inst.Scale;
            inst.Symbol = base_inst.Symbol;
            inst.MonY_Value = base_inst.MonY_Value;
            inst.MonY_Cond = base_inst.MonY_Cond;
            inst.MonR_Value = base_inst.MonR_Value;
            inst.MonR_Cond = base_inst.MonR_Cond;
            inst.GrpEnable = base_inst.GrpEnable;
            inst.GrpId = base_inst.GrpId;
            inst.GrpName = base_inst.GrpName;
            inst.MonEnable = base_inst.MonEnable;
            inst.MonId = base_inst.MonId;
            inst.MonName = base_inst.MonName;
            inst.DataAddInfo = baseFormatDataAddInfo(
                                base_inst.Kind, base_inst.ObjectName, base_inst.ValueName,
                                base_inst.Scale, base_inst.Symbol,
                                base_inst.MonY_Value, base_inst.MonY_Cond,
                                base_inst.MonR_Value, base_inst.MonR_Cond
                                );

            return inst;
        }

        /// <summary>
        /// Uses the same five-field comparison as AllProc, with SetupId and the threshold fields
        /// ignored.
        /// </summary>
        public override bool Equals(object obj) {
            OtherItem n = obj as OtherItem;
            if (n == null) { return false; }
            if (!this.Kind.Equals(n.Kind)) { return false; }
            if (!this.ObjectName.Equals(n.ObjectName)) { return false; }
            if (!this.ValueName.Equals(n.ValueName)) { return false; }
            if (!this.Scale.Equals(n.Scale)) { return false; }
            if (!this.Symbol.Equals(n.Symbol)) { return false; }
            return true;
        }
        public override int GetHashCode() {
            return this.Kind.GetHashCode() ^ this.ObjectName.GetHashCode() ^ this.ValueName.GetHashCode() ^ this.Scale.GetHashCode() ^ this.Symbol.GetHashCode();
        }
    }

    /// <summary>
    /// <para> = BOM 용 모니터링 아이템    </para>
    /// <para> = Synthetic Transaction 용 Instance </para>    
    /// </summary>
    public class BomInstance : ETLItem {

        /// <summary>
        /// Stays int.MinValue when the element has no text, which separates "no value" from a real
        /// id of 0.
        /// </summary>
        public int InstanceSetupId { get; set; }

        public static string ItemKey { get { return BomETL.CBomInstance; } }
        public static string ItemType { get { return "NoMonitorItem"; } }

        /// <summary>
        /// XElement.Value joins the text of all descendant nodes, so any text inside child elements
        /// is part of the string being converted.
        /// </summary>
        public BomInstance(XElement xe) : base(xe) {
            int inst = int.MinValue;            
            if (!string.IsNullOrEmpty(xe.Value)) {
                // ToInt writes its result through the out parameter and overwrites the
                // int.MinValue start value.
                xe.Value.ToInt(out inst);                
            }
            this.InstanceSetupId = inst;
        }
    }

    /// <summary>
    /// <para> Target Item LinuxDisk </para>
    /// </summary>
    public class LinuxDisk : ETLItem {
        
        // Structure:
        // <target>
        public static XName PDrive = BomETL.ns + "Drive";
        /// <summary>
        /// These names match Disk's and are used the same way, so both classes read and write
        /// identical child elements.
        /// </summary>
        public static XName PType = BomETL.ns + "Type";
        // Structure: </target>

        private const string drive = "Drive";
        private const string type = "Type";

        /// <summary>
        /// The list view shows the item key and Type, the same columns as Disk.
        /// </summary>
        public override string ListViewItemKind { get { return LinuxDisk.ItemKey; } }
        public override string ListViewItemObject { get { return this.Type; } }
        public override string ListViewItemValue { get { return String.Empty; } }

        public static string ItemKey { get { return BomETL.CLinuxDisk; } }
        public static string ItemType { get { return LinuxDisk.ItemKey; } }

        /// <summary>
        /// The getter adds the element to conf on first access, the same as Disk.Drive, and a null
        /// value throws in the setter.
        /// </summary>
        public string Drive {
            get {
                XName n = LinuxDisk.PDrive;
                if (conf.Element(n) == null) { conf.Add(new XElement(n)); }
                return conf.Element(n).Value;
            }
            set {
                XName n = LinuxDisk.PDrive;
                if (conf.Element(n) == null) { conf.Add(new XElement(n)); }
                conf.Element(n).Value = value;
            }
        }

        /// <summary>
        /// Type is created on access in the same way, and it is the only field used by Equals and
        /// GetHashCode.
        /// </summary>
        public string Type {
            get {
                XName n = LinuxDisk.PType;
                if (conf.Element(n) == null) { conf.Add(new XElement(n)); }
                return conf.Element(n).Value;
            }
            set {
                XName n = LinuxDisk.PType;
                if (conf.Element(n) == null) { conf.Add(new XElement(n)); }
                conf.Element(n).Value = value;
            }
        }

        /// <summary>
        /// Unlike Disk's default constructor, this one does not create the Drive and Type elements;
        /// they appear on first access.
        /// </summary>
        public LinuxDisk(): base(
            new XElement(BomETL.PTarget,
                new XElement(ETLItem.PKind, LinuxDisk.ItemType),
                new XElement(ETLItem.PObject),
                new XElement(ETLItem.PValue))) {
        }

        /// <summary>
        /// Copies every field from the Disk, including Kind, so LinuxDisk.ItemType set by this() is
        /// replaced by the Disk's Kind. The Disk object is not kept afterward.
        /// </summary>
        private LinuxDisk(Disk disk): this() {
            this.Drive = disk.Drive;
            this.Type = disk.Type;

            this.SetupId = disk.SetupId;
            this.Kind = disk.Kind;
            this.ObjectName = disk.ObjectName;
            this.ValueName = disk.ValueName;
            this.Scale = disk.Scale;
            this.Symbol = disk.Symbol;
            this.GrpEnable = disk.GrpEnable;
            this.GrpId = disk.GrpId;
            this.GrpName = disk.GrpName;
            this.MonEnable = disk.MonEnable;
            this.MonId = disk.MonId;
            this.MonName = disk.MonName;
            this.MonY_Value = disk.MonY_Value;
            this.MonY_Cond = disk.MonY_Cond;
            this.MonR_Value = disk.MonR_Value;
            this.MonR_Cond = disk.MonR_Cond;
            this.AddInfo = disk.AddInfo;
            this.DataAddInfo = disk.DataAddInfo;
        }

        /// <summary>
        /// Skips the element-name, Drive and Type checks that Disk's XML constructor performs.
        /// </summary>
        public LinuxDisk(XElement xe, bool isExc = false) : base(xe, isExc) {
        }

        public static LinuxDisk Parse(MonitorItem monItem) {
            // Disk.Parse checks the names, so an empty ObjectName or ValueName throws
            // InvalidOperationException here too.
            return new LinuxDisk(Disk.Parse(monItem));
        }
        
        /// <summary>
        /// The resulting DataAddInfo has no Drive or Type pairs, because Disk.Parse(setupId,
        /// addInfo) builds it from base fields only.
        /// </summary>
        public static LinuxDisk Parse(long setupId, string addInfo) {
            return new LinuxDisk(Disk.Parse(setupId, addInfo));
        }

        public static LinuxDisk Parse(long setId, string kind, string oName, string vName, string wScale, string wSymbol,
                                int gEnable = 0, int gId = 0, string gName = "", int mEnable = 0, int mId = 0, string mName = "",
                                string mYValue = "0", string mYCond = "0", string mRValue = "0", string mRCond = "0"
                                ) {
            // The AddInfo strings are built with Disk's formatters and copied as they are, so they
            // carry the Drive and Type pairs.
            return new LinuxDisk(Disk.Parse(setId, kind, oName, vName, wScale, wSymbol, gEnable, gId, gName, mEnable, mId, mName, mYValue, mYCond, mRValue, mRCond));
        }
        
        /// <summary>
        /// As in Disk, only Type is compared. A LinuxDisk is never equal to a Disk because the cast
        /// to LinuxDisk fails.
        /// </summary>
        public override bool Equals(object obj) {
            LinuxDisk n = obj as LinuxDisk;
            if (n == null) { return false; }
            if (!this.Type.Equals(n.Type)) { return false; }
            return true;
        }
        public override int GetHashCode() {
            return this.Type.GetHashCode();
        }
    }
}
