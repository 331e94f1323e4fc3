/*
 * Models a virtual machine storage target for the ETL configuration, as either a host or a guest
 * variant. The variant is chosen from the object name or from the Kind element of the XML. Object
 * names take the form guest,drive, and a leading comma marks the host case. The Parse overloads
 * build an item from a monitor item, an XML element, separate column values or an AddInfo string.
 * They then rebuild AddInfo and DataAddInfo by appending GuestName, Drive and Type pairs to the
 * base ETLItem text. Equality uses only Kind and Type.
 */
using ReportETLConfigure.DB;
using System;
using System.Linq;
using System.Xml.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace ReportETLConfigure.ETL
{
    public class VMStorage : ETLItem
    {
        public static XName PGuest = BomETLConfigure.ns + "GuestName";
        public static XName PDrive = BomETLConfigure.ns + "Drive";
        public static XName PType = BomETLConfigure.ns + "Type";

        public static string ItemKey { get { return BomETLConfigure.CVMStrg; } }
        public static string ItemType { get { return ItemKey; } }
        /// <summary>
        /// Keys written into AddInfo and DataAddInfo through AddInfoKeyValueFormat and read back
        /// through AddInfoKeyValueParse.
        /// </summary>
        const string guest = "GuestName";
        const string drive = "Drive";
        const string type = "Type";

        public override string ListViewItemKind { get { return BomETLConfigure.CVMStrg; } }
        /// <summary>
        /// Lists the item by its Kind; the host and guest subclasses override this to return their
        /// fixed ItemType instead.
        /// </summary>
        public override string ListViewItemObject { get { return Kind; } }
        public override string ListViewItemValue { get { return Type; } }

        /// <summary>
        /// GuestName and Drive are plain properties, not kept in the XML. ParseFromObjectName fills
        /// them, while Parse(XElement) leaves them null.
        /// </summary>
        public string GuestName { get; set; }
        public string Drive { get; set; }
        /// <summary>
        /// Type lives in conf as a Type element. Both the getter and the setter add an empty
        /// element first when it is missing, so reading Type on a fresh item changes conf and
        /// yields an empty string rather than null.
        /// </summary>
        public string Type
        {
            get
            {
                var key = PType;
                var el = conf.Element(key);
                if (el == null)
                    conf.Add(new XElement(key));
                return conf.Element(key).Value;
            }
            set
            {
                var key = PType;
                var el = conf.Element(key);
                if (el == null)
                    conf.Add(new XElement(key));
                conf.Element(key).Value = value;
            }
        }

        /// <summary>
        /// Builds a fresh Target element whose Kind is the given item type and whose Object and
        /// Value are empty; the subclass parameterless constructors use it.
        /// </summary>
        protected VMStorage(string itemtype)
            : base(new XElement(BomETLConfigure.PTarget,
                new XElement(PKind, itemtype),
                new XElement(PObject),
                new XElement(PValue)))
        {
        }

        /// <summary>
        /// Wraps an existing element, then sets Kind to the type passed in by the subclass,
        /// whatever the element held.
        /// </summary>
        protected VMStorage(XElement xe, string kind, bool isExc = false)
            : base(xe, isExc)
        {
            Kind = kind;
        }

        /// <summary>
        /// Leaves Kind empty; ParseFromAddInfo uses it only to obtain a Conf element for a scratch
        /// ETLItem.
        /// </summary>
        VMStorage()
            : base(new XElement(BomETLConfigure.PTarget,
                new XElement(PKind),
                new XElement(PObject),
                new XElement(PValue)))
        {
        }

        /// <summary>
        /// The object name picks host or guest and fills GuestName and Drive; the monitor ValueName
        /// becomes Type.
        /// </summary>
        public static VMStorage Parse(MonitorItem monItem)
        {
            var item = ParseFromObjectName(monItem.ObjectName);
            item.Type = monItem.ValueName;

            return item;
        }

        public static VMStorage Parse(XElement xe, bool isExc = false)
        {
            // A missing Kind element throws. Any Kind other than the host item type, including an
            // empty one, yields a guest item.
            var elKind = xe.Element(PKind);
            if (elKind == null)
                throw new InvalidProgramException();

            VMStorage item = null;
            if (VMStorageHost.ItemType.Equals(elKind.Value))
                item = new VMStorageHost(xe, isExc);
            else
                item = new VMStorageGuest(xe, isExc);

            return item;
        }

        public static VMStorage Parse(long setId,
            string kind, string oName, string vName, string wScale, string wSymbol,
            int gEnable = 0, int gId = 0, string gName = "",
            int mEnable = 0, int mId = 0, string mName = "",
            string mYValue = "0", string mYCond = "0", string mRValue = "0", string mRCond = "0")
        {
            // The host or guest subclass is chosen from oName.
            var item = ParseFromObjectName(oName);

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

            // Type must be set before formatting because formatAddInfo reads item.Type; here it
            // takes the value name, the same text as ValueName.
            item.Type = vName;

            // AddInfo carries the base fields including group and monitor settings, while
            // DataAddInfo below has no group or monitor enable, id or name.
            item.AddInfo = formatAddInfo(
                item.GuestName, item.Drive, item.Type,
                item.Kind, item.ObjectName, item.ValueName, item.Scale, item.Symbol,
                item.GrpEnable, item.GrpId, item.GrpName,
                item.MonEnable, item.MonId, item.MonName,
                item.MonY_Value, item.MonY_Cond, item.MonR_Value, item.MonR_Cond);
            item.DataAddInfo = formatDataAddInfo(
                item.GuestName, item.Drive, item.Type,
                item.Kind, item.ObjectName, item.ValueName, item.Scale, item.Symbol,
                item.MonY_Value, item.MonY_Cond, item.MonR_Value, item.MonR_Cond);

            return item;
        }

        public static VMStorage Parse(long setId, string addInfo)
        {
            // The given string is stored as AddInfo unchanged, while DataAddInfo is rebuilt from
            // the parsed fields, so keys outside the known set remain only in AddInfo.
            var item = ParseFromAddInfo(addInfo);
            item.SetupId = setId;
            item.AddInfo = addInfo;
            item.DataAddInfo = formatDataAddInfo(
                item.GuestName, item.Drive, item.Type,
                item.Kind, item.ObjectName, item.ValueName, item.Scale, item.Symbol,
                item.MonY_Value, item.MonY_Cond, item.MonR_Value, item.MonR_Cond);

            return item;
        }

        static VMStorage ParseFromObjectName(string oName)
        {
            VMStorage item = null;
            // oName must not be null. A leading comma means an empty guest part, which selects
            // host storage.
            if (oName.StartsWith(","))
                item = new VMStorageHost();
            else
                item = new VMStorageGuest();

            // guest takes everything up to the first comma and drv the rest, which may hold more
            // commas. "vm01,C:" gives guest vm01 and drive C:, and ",D1" gives an empty guest and
            // drive D1. With no comma the match fails and both stay null.
            var pattern = @"(?<guest>[^,]*),(?<drv>.*)";
            var match = Regex.Match(oName, pattern);
            if (match.Success)
            {
                var guest = match.Groups["guest"].Value;
                var drv = match.Groups["drv"].Value;
                item.GuestName = guest;
                item.Drive = drv;
            }

            return item;
        }

        static VMStorage ParseFromAddInfo(string addInfo)
        {
            // The scratch instance only supplies an XML element so that baseParseAddInfo can fill
            // the shared fields of a plain ETLItem.
            var instance = new VMStorage();
            var baseItem = new ETLItem(instance.Conf);
            ETLItem.baseParseAddInfo(ref baseItem, addInfo);

            // The variant, GuestName and Drive all come from the parsed ObjectName, not from
            // GuestName or Drive keys in the text.
            var item = ParseFromObjectName(baseItem.ObjectName);
            var match = Regex.Match(addInfo, string.Format(AddInfoKeyValueParse, type));
            // A missing Type key gives an empty Type.
            item.Type = match.Success ? match.Groups["val"].Value : string.Empty;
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
            

            return item;
        }

        static string formatAddInfo(string guest, string drv, string type,
            string kind, string oName, string vName, string wScale, string wSymbol,
            int gEnable = 0, int gId = 0, string gName = "",
            int mEnable = 0, int mId = 0, string mName = "",
            string mYValue = "0", string mYCond = "0", string mRValue = "0", string mRCond = "0")
        {
            // The three pairs are joined with spaces and placed after the base text; when the base
            // text is empty they stand alone.
            var pair = new Dictionary<string, string>() { { VMStorage.guest, guest }, { drive, drv }, { VMStorage.type, type } };
            var res = pair.Select(r => { return string.Format(AddInfoKeyValueFormat, r.Key, r.Value); }).ToArray();
            var resInfo = string.Join(" ", res);

            // baseFormatAddInfo takes the threshold values before the group and monitor settings,
            // unlike this method's own parameter order.
            var baseInfo = baseFormatAddInfo(kind, oName, vName, wScale, wSymbol,
                mYValue, mYCond, mRValue, mRCond, gEnable, gId, gName, mEnable, mId, mName);
            if (String.IsNullOrEmpty(baseInfo))
                baseInfo = resInfo;
            else
                baseInfo = baseInfo + ' ' + resInfo;

            return baseInfo;
        }

        /// <summary>
        /// Same layout as formatAddInfo, but built on baseFormatDataAddInfo, which takes no group
        /// or monitor enable, id or name.
        /// </summary>
        static string formatDataAddInfo(string guest, string drv, string type,
            string kind, string oName, string vName, string wScale, string wSymbol,
            string mYValue = "0", string mYCond = "0", string mRValue = "0", string mRCond = "0")
        {
            var pair = new Dictionary<string, string>() { { VMStorage.guest, guest }, { drive, drv }, { VMStorage.type, type } };
            var res = pair.Select(r => { return string.Format(AddInfoKeyValueFormat, r.Key, r.Value); }).ToArray();
            var resInfo = string.Join(" ", res);

            var baseInfo = baseFormatDataAddInfo(kind, oName, vName, wScale, wSymbol, mYValue, mYCond, mRValue, mRCond);
            if (String.IsNullOrEmpty(baseInfo))
                baseInfo = resInfo;
            else
                baseInfo = baseInfo + ' ' + resInfo;

            return baseInfo;
        }

        public override bool Equals(object obj)
        {
            // Equal when Kind and Type match. GuestName, Drive and the base fields are not
            // compared, so two guest items with different drives but the same Type are equal.
            var target = obj as VMStorage;
            if (target == null)
                return false;

            if (!this.Kind.Equals(target.Kind))
                return false;

            if (!this.Type.Equals(target.Type))
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            // Hashes the same two fields that Equals compares, so equal items hash alike.
            return Kind.GetHashCode() ^ Type.GetHashCode();
        }
    }

    /// <summary>
    /// Host variant. Its constructors fix Kind to the host item type, and the list view shows that
    /// type as the object.
    /// </summary>
    public class VMStorageHost : VMStorage
    {
        public static string ItemType { get { return BomETLConfigure.CVMStrgHost; } }
        public override string ListViewItemObject { get { return ItemType; } }

        public VMStorageHost()
            : base(ItemType)
        {
        }

        public VMStorageHost(XElement xe, bool isExc = false)
            : base(xe, ItemType, isExc)
        {
        }
    }

    /// <summary>
    /// Guest variant, chosen for any object name without a leading comma and for any Kind other
    /// than the host type.
    /// </summary>
    public class VMStorageGuest : VMStorage
    {
        public static string ItemType { get { return BomETLConfigure.CVMStrgGuest; } }
        public override string ListViewItemObject { get { return ItemType; } }

        public VMStorageGuest()
            : base(ItemType)
        {
        }

        public VMStorageGuest(XElement xe, bool isExc = false)
            : base(xe, ItemType, isExc)
        {
        }
    }
}
