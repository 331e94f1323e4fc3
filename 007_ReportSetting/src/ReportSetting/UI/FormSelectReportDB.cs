/*
 * Adds a 1 to 120 month retention field to the shared database selection form and shows the
 * caller-supplied collect unit as a read-only label. The caller also supplies the connect delegate
 * that the inherited connection test and Next button run.
 */
namespace ReportSetting.UI
{
    /// <summary>
    /// レポートデータベース選択フォーム
    /// </summary>
    public partial class FormSelectReportDB : FormSelectDB
    {
        private int collectUnit;

        /// <summary>
        /// 集計単位 (月数)。保存期間の単位として表示する。
        /// </summary>
        public int CollectUnit
        {
            get
            {
                return this.collectUnit;
            }

            set
            {
                this.collectUnit = value;
                // The label is rebuilt on every set: a value of 3 gives "集計単位: 3" followed by the
                // unit text from the resources.
                this.labelCollectUnit.Text = "集計単位: " + value + Properties.Resources.MsgInfoTermUnit;
            }
        }

        /// <summary>
        /// 保存期間 (月数)
        /// </summary>
        public int SaveUnit
        {
            get { return (int)this.numericUpDownSaveUnit.Value; }
            // A value outside 1 to 120 makes NumericUpDown throw ArgumentOutOfRangeException.
            set { this.numericUpDownSaveUnit.Value = value; }
        }

        public FormSelectReportDB()
        {
            InitializeComponent();
            this.labelSaveUnitSuffix.Text = Properties.Resources.MsgInfoTermUnit;
        }

        /// <summary>
        /// 接続確認に使う接続処理
        /// </summary>
        public void SetTryRDBCon(Open method)
        {
            this.tryConnect = method;
        }
    }
}
