using System;
using System.Windows.Forms;
using System.Drawing;

namespace ReportSetting.UI
{
    partial class FormSelectArchiveDB
    {
        private System.Windows.Forms.Label labelBaseDate;
        private System.Windows.Forms.DateTimePicker dateTimePickerBaseDate;
        private System.Windows.Forms.Label labelCollectUnit;
        private System.Windows.Forms.NumericUpDown numericUpDownCollectUnit;
        private System.Windows.Forms.Label labelCollectUnitSuffix;

        #region Windows Form Designer generated code

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.labelBaseDate = new System.Windows.Forms.Label();
            this.dateTimePickerBaseDate = new System.Windows.Forms.DateTimePicker();
            this.labelCollectUnit = new System.Windows.Forms.Label();
            this.numericUpDownCollectUnit = new System.Windows.Forms.NumericUpDown();
            this.labelCollectUnitSuffix = new System.Windows.Forms.Label();
            this.panelMain.SuspendLayout();
            this.SuspendLayout();
            this.labelTitle.Text = "BOMアーカイブデータベースの選択";
            //
            // labelBaseDate
            //
            this.labelBaseDate.AutoSize = true;
            this.labelBaseDate.Location = new System.Drawing.Point(40, 243);
            this.labelBaseDate.Name = "labelBaseDate";
            this.labelBaseDate.Text = "集計基準日(&D):";
            //
            // dateTimePickerBaseDate
            //
            this.dateTimePickerBaseDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTimePickerBaseDate.Location = new System.Drawing.Point(180, 240);
            this.dateTimePickerBaseDate.Name = "dateTimePickerBaseDate";
            this.dateTimePickerBaseDate.Size = new System.Drawing.Size(120, 19);
            //
            // labelCollectUnit
            //
            this.labelCollectUnit.AutoSize = true;
            this.labelCollectUnit.Location = new System.Drawing.Point(40, 273);
            this.labelCollectUnit.Name = "labelCollectUnit";
            this.labelCollectUnit.Text = "集計単位(&M):";
            //
            // numericUpDownCollectUnit
            //
            this.numericUpDownCollectUnit.Location = new System.Drawing.Point(180, 270);
            this.numericUpDownCollectUnit.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownCollectUnit.Maximum = new decimal(new int[] { 12, 0, 0, 0 });
            this.numericUpDownCollectUnit.Name = "numericUpDownCollectUnit";
            this.numericUpDownCollectUnit.Size = new System.Drawing.Size(60, 19);
            //
            // labelCollectUnitSuffix
            //
            this.labelCollectUnitSuffix.AutoSize = true;
            this.labelCollectUnitSuffix.Location = new System.Drawing.Point(245, 273);
            this.labelCollectUnitSuffix.Name = "labelCollectUnitSuffix";
            this.panelMain.Controls.Add(this.labelBaseDate);
            this.panelMain.Controls.Add(this.dateTimePickerBaseDate);
            this.panelMain.Controls.Add(this.labelCollectUnit);
            this.panelMain.Controls.Add(this.numericUpDownCollectUnit);
            this.panelMain.Controls.Add(this.labelCollectUnitSuffix);
            this.Name = "FormSelectArchiveDB";
            this.panelMain.ResumeLayout(false);
            this.panelMain.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

    }
}
