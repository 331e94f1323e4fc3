/*
 * Adds a base date picker and a 1 to 12 month collect unit field to the shared database selection
 * form, and lets the caller supply the connect delegate that the inherited connection test and
 * Next button run.
 */
using System;

namespace ReportSetting.UI
{
    /// <summary>
    /// アーカイブデータベース選択フォーム
    /// </summary>
    public partial class FormSelectArchiveDB : FormSelectDB
    {
        /// <summary>
        /// 集計基準日
        /// </summary>
        public DateTime BaseDate
        {
            // Returns only the calendar day, without the time of day the picker holds.
            get { return this.dateTimePickerBaseDate.Value.Date; }
            set { this.dateTimePickerBaseDate.Value = value; }
        }

        /// <summary>
        /// 集計単位 (月数)
        /// </summary>
        public int CollectUnit
        {
            get { return (int)this.numericUpDownCollectUnit.Value; }
            // A value outside 1 to 12 makes NumericUpDown throw ArgumentOutOfRangeException.
            set { this.numericUpDownCollectUnit.Value = value; }
        }

        public FormSelectArchiveDB()
        {
            InitializeComponent();
            this.labelCollectUnitSuffix.Text = Properties.Resources.MsgInfoTermUnit;
        }

        /// <summary>
        /// 接続確認に使う接続処理
        /// </summary>
        public void SetTryCon(Open method)
        {
            this.tryConnect = method;
        }
    }
}
