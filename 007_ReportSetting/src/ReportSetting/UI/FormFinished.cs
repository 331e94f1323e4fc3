/*
 * Final wizard page that shows version and expiry text and, when the form closes, opens Windows
 * Task Scheduler if the check box is ticked. Finish closes with DialogResult.Yes, and no close is
 * ever blocked.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace ReportSetting.UI {
    public partial class FormFinished : Form {
        public FormFinished() {
            InitializeComponent();
            // The box starts ticked, so Task Scheduler opens unless the user unticks it.
            this.checkBoxKickTaskSche.Checked = true;
        }

        /// <summary>
        /// バージョン情報格納
        /// </summary>
        /// <param name="version">バージョン情報</param>
        /// <param name="expireDate">有効期限</param>
        public void SetVersionInfoString(string version, string expireDate) {
            this.labelVersion.Text = version;
            this.labelExpirationDate.Text = expireDate;
        }

        /// <summary>
        /// 次へボタン
        /// </summary>
        private void buttonNext_Click(object sender, EventArgs e) {
            base.DialogResult = DialogResult.Yes;
            Close();
        }

        /// <summary>
        /// FormClosingイベント
        /// </summary>
        private void FormFinished_FormClosing(object sender, FormClosingEventArgs e) {
            // This handler runs on every close, including the title-bar button, so the check box
            // alone decides the launch.
            if(this.checkBoxKickTaskSche.Checked) {
                System.Diagnostics.Process.Start("Taskschd.msc");
            }
        }
    }
}
