using System;
using System.Windows.Forms;

using ReportSetting.WizardSequence;

namespace ReportSetting.UI
{
    public partial class FormWelcome : Form
    {
        /// <summary>
        /// Set to true only by the Next button. While it is false, FormClosing asks for
        /// confirmation and can veto the close.
        /// </summary>
        private bool canClose { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FormWelcome()
        {
            InitializeComponent();
        }
        
        #region ユーザインターフェイスで行う作業
        
        /// <summary>
        /// バージョン情報をラベルに表示
        /// </summary>
        /// <param name="version"></param>
        /// <param name="expireDate"></param>
        public void SetVersionInfoString(string version, string expireDate)
        {
            labelVersion.Text = version;
            labelExpirationDate.Text = expireDate;
        }
        
        #endregion

        #region フォームイベント

        /// <summary>
        /// 「次へ」ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonNext_Click(object sender, EventArgs e)
        {
            // canClose is set first: setting DialogResult on a modal form may close it at once,
            // and FormClosing must then let it close without the cancel confirmation.
            this.canClose = true;
            this.DialogResult = DialogResult.Yes;
            this.Close();
        }

        /// <summary>
        /// 「閉じる」ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // canClose is still false here, so the close goes through the confirmation in
            // FormClosing.
            this.Close();
        }

        /// <summary>
        /// 「戻る」ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonPrev_Click(object sender, EventArgs e)
        {
            // The designer disables this button because this is the first page, so this handler is
            // not expected to run.
            throw new InvalidOperationException();
        }

        private void FormWelcome_Shown(object sender, EventArgs e)
        {
            // This is reset on every showing, so a form reused after Next asks again before
            // closing.
            this.canClose = false;
        }

        private void FormWelcome_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.canClose == false)
            {
                // Any result other than Cancel keeps the form open.
                this.DialogResult = WizardSeqAction.CancelButtonClick(this); //確認
                if (this.DialogResult != DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
            }
        }

        #endregion
    }
}
