/*
 * Describes one network-adapter target as an ETLItem backed by an XML element. It can be built
 * from an XML element, from a MonitorItem record, from a full list of field values, or from a
 * setup id plus an AddInfo string. Each Parse route creates an empty instance through the
 * parameterless constructor and then fills in its properties. Equality and hashing use only Kind,
 * ValueName, Scale and Symbol, so two items that differ only in setup id, object name or group and
 * monitor settings compare equal.
 */
using System;
using System.Xml.Linq;
using ReportETLConfigure.DB;


namespace ReportETLConfigure.ETL.Item
{
    public class NetworkAdapter : ETLItem
    {
        public static string ItemKey { get { return BomETLConfigure.CNetworkAdapter; } }
        public static string ItemType { get { return "NetworkAdapter"; } }
        /// <summary>
        /// In a list view the item shows ItemKey as its kind and its ValueName as the object, with
        /// an empty value column.
        /// </summary>
        public override string ListViewItemKind { get { return ItemKey; } }
        public override string ListViewItemObject { get { return this.ValueName; } }
        public override string ListViewItemValue { get { return string.Empty; } }
        /// <summary>
        /// Delegates to the two-argument constructor with the flag set to false.
        /// </summary>
        public NetworkAdapter(XElement xe)
            : this(xe, false)
        { }
        /// <summary>
        /// load exclusive multi value items
        /// </summary>
        /// <param name="xe"></param>
        /// <param name="isExc"></param>
        public NetworkAdapter(XElement xe, bool isExc = false)
            : base(xe, isExc)
        { }

        /// <summary>
        /// new
        /// </summary>
        public NetworkAdapter()
            : base(
                new XElement(BomETLConfigure.PTarget,
                    new XElement(PKind),
                    new XElement(PObject),
                    new XElement(PValue)
                )
            )
        { }

        /// <summary>
        /// ■ソース移乗の共通化
        /// 
        /// parse from record
        /// </summary>
        /// <param name="monItem"></param>
        /// <returns></returns>
        public static NetworkAdapter Parse(MonitorItem monItem)
        {
            // A record carries no group or monitor settings, so zeros, empty names and "0"
            // thresholds are passed in their place, the same values as the full overload's
            // defaults.
            return NetworkAdapter.Parse(monItem.WatchSetupId, monItem.MonitorType, monItem.ObjectName, monItem.ValueName, monItem.WatchScale, monItem.WatchSymbol,
                                    0, 0, "", 0, 0, "", "0", "0", "0", "0");
        }

        /// <summary>
        /// ■ソース移乗の共通化
        /// 
        /// parse from all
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
        public static NetworkAdapter Parse(long setId, string kind, string oName, string vName, string wScale, string wSymbol,
                               int gEnable = 0, int gId = 0, string gName = "",
                               int mEnable = 0, int mId = 0, string mName = "",
                               string mYValue = "0", string mYCond = "0", string mRValue = "0", string mRCond = "0")
        {
            // AddInfo is formatted from every field, group and monitor data included, while
            // DataAddInfo uses only the target and threshold fields. Two items with the same
            // target but different groups therefore share a DataAddInfo.
            return new NetworkAdapter()
            {
                SetupId = setId,
                Kind = kind,                        ObjectName = oName,                 ValueName = vName,
                Scale = wScale,                     Symbol = wSymbol,
                GrpEnable = gEnable,                GrpId = gId,                        GrpName = gName,
                MonEnable = mEnable,                MonId = mId,                        MonName = mName,
                MonY_Value = mYValue,               MonY_Cond = mYCond,                 MonR_Value = mRValue,               MonR_Cond = mRCond,
                AddInfo = baseFormatAddInfo(kind, oName, vName, wScale, wSymbol, mYValue, mYCond, mRValue, mRCond, gEnable, gId, gName, mEnable, mId, mName),
                DataAddInfo = baseFormatDataAddInfo(kind, oName, vName, wScale, wSymbol, mYValue, mYCond, mRValue, mRCond)
            };
        }

        /// <summary>
        /// parse from distributed conf
        /// </summary>
        /// <param name="setupId"></param>
        /// <param name="addInfo"></param>
        /// <returns></returns>
        public static NetworkAdapter Parse(long setupId, string addInfo)
        {
            // The scratch ETLItem shares pc's XML element and receives the values parsed from
            // addInfo, which are then copied onto pc one by one.
            NetworkAdapter pc = new NetworkAdapter();
            ETLItem item = new ETLItem(pc.conf);

            // Kind is set to ItemType whatever addInfo holds.
            pc.Kind = ItemType;
            pc.SetupId = setupId;
            pc.AddInfo = addInfo;
            baseParseAddInfo(ref item, addInfo);

            pc.ObjectName = item.ObjectName;
            pc.ValueName = item.ValueName;
            pc.Scale = item.Scale;
            pc.Symbol = item.Symbol;

            pc.GrpEnable = item.GrpEnable;
            pc.GrpId = item.GrpId;
            pc.GrpName = item.GrpName;

            pc.MonEnable = item.MonEnable;
            pc.MonId = item.MonId;
            pc.MonName = item.MonName;

            pc.MonY_Value = item.MonY_Value;
            pc.MonY_Cond = item.MonY_Cond;
            pc.MonR_Value = item.MonR_Value;
            pc.MonR_Cond = item.MonR_Cond;

            // DataAddInfo is rebuilt from the values just parsed out of addInfo.
            pc.DataAddInfo = baseFormatDataAddInfo(item.Kind, item.ObjectName, item.ValueName, item.Scale, item.Symbol, item.MonY_Value, item.MonY_Cond, item.MonR_Value, item.MonR_Cond);

            return pc;
        }

        /// <summary>
        /// Null or a different type gives false. Each compared property must be non-null on this
        /// instance, or Equals throws.
        /// </summary>
        public override bool Equals(object obj)
        {
            NetworkAdapter op = obj as NetworkAdapter;
            if (op == null)
            {   return false;
            }
            if (!this.Kind.Equals(op.Kind))
            {   return false;
            }
            if (!this.ValueName.Equals(op.ValueName))
            {   return false;
            }
            if (!this.Scale.Equals(op.Scale))
            {   return false;
            }
            if (!this.Symbol.Equals(op.Symbol))
            {   return false;
            }
            return true;
        }
        /// <summary>
        /// XOR of the same four hashes that Equals compares keeps equal items on equal hash codes;
        /// two fields with the same hash cancel out, which only raises collisions.
        /// </summary>
        public override int GetHashCode()
        {
            return
                this.Kind.GetHashCode() ^
                this.ValueName.GetHashCode() ^
                this.Scale.GetHashCode() ^
                this.Symbol.GetHashCode()
            ;
        }
    }
}
