/*
 * Base wizard page for entering a database server, user and password, shared by the archive and
 * report forms. TryConnect reads DbInfo, whose getter copies the inputs into the stored connection
 * info. It checks that info with WizardSeqAction.IsEnableDbInfo and then passes it to the
 * tryConnect delegate that the subclasses set. Prev, and Next after a successful connect, set
 * canClose before closing, so FormClosing lets them through. Any other close, from the Cancel
 * button or the window, goes to WizardSeqAction.CancelButtonClick and is held open unless that
 * returns Cancel.
 */
using System;
using System.Windows.Forms;
using ReportETLConfigure.ETL;
using ReportSetting.WizardSequence;

namespace ReportSetting.UI
{
    /// <summary>
    /// データベース選択フォーム (アーカイブ、レポート共通)
    /// </summary>
    public partial class FormSelectDB : Form
    {
        /// <summary>
        /// The DbInfo setter is the only code that assigns this field, and the DbInfo getter writes
        /// the current inputs into it before returning it.
        /// </summary>
        private DbConnectInfo dbInfo;
        /// <summary>
        /// 接続確認に使う接続処理
        /// </summary>
        protected Open tryConnect;

        /// <summary>
        /// Reset to false each time the form is shown, and set to true only by Prev and Next, so
        /// that only those two skip the cancel confirmation in FormClosing.
        /// </summary>
        private bool canClose { get; set; }

        /// <summary>
        /// 接続情報。取得時に入力内容を反映する。
        /// </summary>
        public DbConnectInfo DbInfo
        {
            get
            {
                // Every read overwrites the stored info with what is on screen, so TryConnect
                // always tests the current inputs rather than the values last set.
                this.dbInfo.Server = this.textBoxServer.Text;
                this.dbInfo.UserPlain = this.textBoxUser.Text;
                this.dbInfo.PassPlain = this.textBoxPassword.Text;
                this.dbInfo.IsSavePlain = this.checkBoxSavePlain.Checked;
                return this.dbInfo;
            }

            set
            {
                this.dbInfo = value;
                this.textBoxServer.Text = value.Server;
                this.textBoxUser.Text = value.UserPlain;
                this.textBoxPassword.Text = value.PassPlain;
                this.checkBoxSavePlain.Checked = value.IsSavePlain;
            }
        }

        public FormSelectDB()
        {
            InitializeComponent();
        }

        /// <summary>
        /// バージョン情報をラベルに表示
        /// </summary>
        public void SetVersionInfoString(string version, string expireDate)
        {
            labelVersion.Text = version;
            labelExpirationDate.Text = expireDate;
        }

        /// <summary>
        /// Checks the inputs, then connects; the result is shown below the button.
        /// </summary>
        private bool TryConnect()
        {
            string errMsg = string.Empty;
            DbConnectInfo info = this.DbInfo;
            bool connected = false;
            if (WizardSeqAction.IsEnableDbInfo(info, ref errMsg))
            {
                try
                {
                    // A missing delegate counts as a failed connection instead of throwing, and
                    // the label then shows whatever errMsg IsEnableDbInfo left.
                    connected = this.tryConnect != null && this.tryConnect(info);
                }
                catch (Exception ex)
                {
                    // The exception text becomes the label message while connected stays false, so
                    // a throwing connect is reported like a refused one.
                    errMsg = ex.Message;
                }
            }

            this.labelConnectResult.Text = connected ? "接続しました。" : errMsg;
            return connected;
        }

        private void buttonTryConnect_Click(object sender, EventArgs e)
        {
            TryConnect();
        }

        private void buttonPrev_Click(object sender, EventArgs e)
        {
            this.canClose = true;
            this.DialogResult = DialogResult.No;
            this.Close();
        }

        private void buttonNext_Click(object sender, EventArgs e)
        {
            // Next connects first: the monitor items page reads the archive through this connection.
            if (TryConnect())
            {
                this.canClose = true;
                this.DialogResult = DialogResult.Yes;
                this.Close();
            }
            else
            {
                // With no Close call and a DialogResult of None, the dialog stays open after a
                // failed test, and the label already shows the reason.
                this.DialogResult = DialogResult.None;
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // canClose is still false here, so this close goes through the confirmation in
            // FormClosing.
            this.Close();
        }

        private void FormSelectDB_Shown(object sender, EventArgs e)
        {
            this.canClose = false;
            this.labelConnectResult.Text = string.Empty;
        }

        private void FormSelectDB_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!this.canClose)
            {
                // Any answer other than Cancel stops the close and keeps the wizard on this page.
                // Cancel lets the form close with DialogResult set to Cancel.
                this.DialogResult = WizardSeqAction.CancelButtonClick(this);
                if (this.DialogResult != DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
            }
        }
    }
}
