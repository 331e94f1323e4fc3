using System;
using System.Windows.Forms;
using System.Drawing;

namespace ReportSetting.UI
{
    partial class FormSelectReportDB
    {
        private System.Windows.Forms.Label labelSaveUnit;
        private System.Windows.Forms.NumericUpDown numericUpDownSaveUnit;
        private System.Windows.Forms.Label labelSaveUnitSuffix;
        private System.Windows.Forms.Label labelCollectUnit;

        #region Windows Form Designer generated code

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.labelSaveUnit = new System.Windows.Forms.Label();
            this.numericUpDownSaveUnit = new System.Windows.Forms.NumericUpDown();
            this.labelSaveUnitSuffix = new System.Windows.Forms.Label();
            this.labelCollectUnit = new System.Windows.Forms.Label();
            this.panelMain.SuspendLayout();
            this.SuspendLayout();
            this.labelTitle.Text = "レポートデータベースの選択";
            //
            // labelSaveUnit
            //
            this.labelSaveUnit.AutoSize = true;
            this.labelSaveUnit.Location = new System.Drawing.Point(40, 243);
            this.labelSaveUnit.Name = "labelSaveUnit";
            this.labelSaveUnit.Text = "保存期間(&K):";
            //
            // numericUpDownSaveUnit
            //
            this.numericUpDownSaveUnit.Location = new System.Drawing.Point(180, 240);
            this.numericUpDownSaveUnit.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownSaveUnit.Maximum = new decimal(new int[] { 120, 0, 0, 0 });
            this.numericUpDownSaveUnit.Name = "numericUpDownSaveUnit";
            this.numericUpDownSaveUnit.Size = new System.Drawing.Size(60, 19);
            //
            // labelSaveUnitSuffix
            //
            this.labelSaveUnitSuffix.AutoSize = true;
            this.labelSaveUnitSuffix.Location = new System.Drawing.Point(245, 243);
            this.labelSaveUnitSuffix.Name = "labelSaveUnitSuffix";
            //
            // labelCollectUnit
            //
            this.labelCollectUnit.AutoSize = true;
            this.labelCollectUnit.Location = new System.Drawing.Point(245, 273);
            this.labelCollectUnit.Name = "labelCollectUnit";
            this.panelMain.Controls.Add(this.labelSaveUnit);
            this.panelMain.Controls.Add(this.numericUpDownSaveUnit);
            this.panelMain.Controls.Add(this.labelSaveUnitSuffix);
            this.panelMain.Controls.Add(this.labelCollectUnit);
            this.Name = "FormSelectReportDB";
            this.panelMain.ResumeLayout(false);
            this.panelMain.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

    }
}
