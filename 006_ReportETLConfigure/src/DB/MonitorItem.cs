/*
 * Holds the descriptive fields of one monitoring item: instance and group names, item name and
 * category, object, option, value name, display scale and suffix. The constructor fixes all the
 * strings; only WatchSetupId can change later.
 */
namespace ReportETLConfigure.DB
{
    /// <summary>
    /// Equals is not overridden, so two items with identical fields are still distinct keys in
    /// dictionaries and sets.
    /// </summary>
    public class MonitorItem
    {
        /// <summary>
        /// :関連測定設定マスタ上のID
        /// </summary>
        public int WatchSetupId
        {
            get;
            set;
        }

        /// <summary>
        /// ：インスタンス名称
        /// </summary>
        public string InstanceName
        {
            get;
            private set;
        }

        /// <summary>
        /// /グループ名
        /// </summary>
        public string GroupName
        {
            get;
            private set;
        }

        /// <summary>
        /// 監視項目名称
        /// </summary>
        public string MonitorName
        {
            get;
            private set;
        }

        /// <summary>
        /// 監視項目カテゴリー
        /// </summary>
        public string MonitorType
        {
            get;
            private set;
        }

        /// <summary>
        /// 監視項目オブジェクト
        /// </summary>
        public string ObjectName
        {
            get;
            private set;
        }

        /// <summary>
        /// 監視項目付帯情報
        /// </summary>
        public string Option
        {
            get;
            private set;
        }

        /// <summary>
        /// 監視項目値名称
        /// </summary>
        public string ValueName
        {
            get;
            private set;
        }

        /// <summary>
        /// 監視項目表示単位
        /// </summary>
        public string WatchScale
        {
            get;
            private set;
        }

        /// <summary>
        /// 監視項目表記語尾
        /// </summary>
        public string WatchSymbol
        {
            get;
            private set;
        }


        /// <summary>
        /// Stores the nine strings exactly as given, nulls included. WatchSetupId keeps the int
        /// default of 0 unless the other overload or a caller sets it.
        /// </summary>
        public MonitorItem(string iname, string gname, string mname, string mType, string oName,
            string opt, string vName, string wScale, string wSymbol)
        {
            InstanceName = iname;
            GroupName = gname;
            MonitorName = mname;
            MonitorType = mType;
            ObjectName = oName;
            Option = opt;
            ValueName = vName;
            WatchScale = wScale;
            WatchSymbol = wSymbol;
        }

        /// <summary>
        /// Chains to the nine-string constructor, then records setupId.
        /// </summary>
        public MonitorItem(int setupId, string iname, string gname, string mname, string mType, string oName,
            string opt, string vName, string wScale, string wSymbol)
            :
            this (iname,gname,mname,mType,oName,opt,vName,wScale,wSymbol)
        {
            WatchSetupId = setupId;
        }
    }

}
