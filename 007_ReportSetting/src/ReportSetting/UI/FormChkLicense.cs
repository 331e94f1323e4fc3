/*
 * Collects a license key typed into five text boxes, checks it against a list of license entries,
 * and closes as a modal wizard step with Yes for a valid key, No for Back, or the result of the
 * cancel confirmation. The caller passes the list through SetProperty and the footer text through
 * SetVersionInfoString before showing the form, and reads LicenseKey after a Yes. The canClose
 * flag is shared by the button handlers and FormClosing. It decides whether a close goes straight
 * through or first passes the wizard's cancel confirmation. A blank key is checked as the
 * evaluation key from resources.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ReportETLConfigure;

namespace ReportSetting.UI {

    /// <summary>
    /// ライセンス文字認証フォームクラス
    /// </summary>
    public partial class FormChkLicense : Form {

        /// <summary>ライセンス情報配列</summary>
        List<LicenseInfo> lis;

        /// <summary>
        /// ライセンスキー
        /// </summary>
        public string LicenseKey { get; private set; }

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        public string ValidMsg { get; private set; }

        /// <summary>
        /// 入力されたライセンスキーの検証
        /// </summary>
        private bool Validation() {
            // The five boxes are joined with no separator, so five full boxes give a 25-character
            // key, and all-blank boxes give an empty string.
            string key = this.textBoxLicense1.Text + this.textBoxLicense2.Text + this.textBoxLicense3.Text + this.textBoxLicense4.Text + this.textBoxLicense5.Text;
            return Validation(key);
        }

        /// <summary>
        /// ライセンスキーの検証
        /// </summary>
        public bool Validation(string key) {
            LicenseInfo licenseInfo = null;
            // A null or empty key is replaced by the evaluation key from resources, so skipping
            // entry is checked like any other key.
            if(string.IsNullOrEmpty(key)) {
                licenseInfo = new LicenseInfo(ReportSetting.Properties.Resources.VALUE_LICENSEKEY_EVALUATION);
            } else {
                licenseInfo = new LicenseInfo(key);
            }

            string local_ValidMsg = string.Empty;
            // WizardSeqAction.IsEnableLicense checks the key against lis and fills local_ValidMsg
            // through ref when it fails.
            bool result = ReportSetting.WizardSequence.WizardSeqAction.IsEnableLicense(lis, licenseInfo, ref local_ValidMsg);

            // Each call writes only one property: LicenseKey on success, ValidMsg on failure. The
            // other keeps whatever an earlier call left in it.
            if(result) {
                // The key is taken from licenseInfo, not from the input, so an empty input stores
                // the key built from the evaluation value rather than an empty string.
                LicenseKey = licenseInfo.LicenseKey;
                return result;
            } else {
                ValidMsg = local_ValidMsg;
                return result;
            }
        }

        /// <summary>
        /// 終了チェック
        /// </summary>
        private Boolean canClose { get; set; }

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
        /// プロパティ設定
        /// </summary>
        /// <param name="lis">ライセンス情報</param>
        public void SetProperty(List<LicenseInfo> lis) {
            // This replaces the empty list made by the constructor. Validation reads whatever list
            // is stored here when Next is clicked.
            this.lis = lis;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FormChkLicense() {
            // canClose starts false, so any close not started by Back or a passing Next goes
            // through the cancel confirmation in FormClosing.
            this.canClose = false;
            // The empty list keeps lis non-null if SetProperty is never called.
            lis = new List<LicenseInfo>();
            InitializeComponent();
        }

        /// <summary>
        /// 戻るボタン
        /// </summary>
        private void buttonPrev_Click(object sender, EventArgs e) {
            // canClose must be set before DialogResult, which may close the modal form at once, so
            // FormClosing skips the cancel confirmation.
            this.canClose = true;
            this.DialogResult = DialogResult.No;
            Close();
        }

        /// <summary>
        /// 次へボタン
        /// </summary>
        private void buttonNext_Click(object sender, EventArgs e) {
            if(Validation()) {
                this.canClose = true;
                // Yes tells the caller that a key passed, and LicenseKey then holds the value to
                // use.
                this.DialogResult = DialogResult.Yes;
                Close();
            } else {
                MessageBox.Show(this, this.ValidMsg, ReportSetting.Properties.Resources.Type_Error, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                // DialogResult is reset to None so the modal form stays open for another attempt
                // after the error box.
                this.DialogResult = DialogResult.None;
            }
        }

        /// <summary>
        /// キャンセルボタン
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e) {
            // canClose is left false here, so FormClosing runs the cancel confirmation before the
            // form can close.
            Close();
        }

        /// <summary>
        /// クリアボタン
        /// </summary>
        private void buttonClear_Click(object sender, EventArgs e) {
            // The TextChanged handlers fire with empty text and do nothing, because every length
            // check needs at least five characters.
            this.textBoxLicense1.Text = "";
            this.textBoxLicense2.Text = "";
            this.textBoxLicense3.Text = "";
            this.textBoxLicense4.Text = "";
            this.textBoxLicense5.Text = "";
        }

        /// <summary>
        /// ライセンス文字列１変更イベント
        /// </summary>
        private void textBoxLicense1_TextChanged(object sender, EventArgs e) {
            // Box 1 accepts 25 characters while the others accept 5, so a whole pasted key is
            // split across all five. For example, 25 characters go to box 1 as 0–4, box 2 as 5–9,
            // and so on, with box 5 taking 20–24, and focus moves to Next.
            if(this.textBoxLicense1.Text.Length >= 25) {
                string str = this.textBoxLicense1.Text;
                // Setting box 1 to five characters raises this handler again, which takes the
                // five-character branch. The later Focus call on Next decides where focus ends up.
                this.textBoxLicense1.Text = str.Substring(0, 5);
                this.textBoxLicense2.Text = str.Substring(5, 5);
                this.textBoxLicense3.Text = str.Substring(10, 5);
                this.textBoxLicense4.Text = str.Substring(15, 5);
                this.textBoxLicense5.Text = str.Substring(20, 5);
                this.buttonNext.Focus();
            } else if(this.textBoxLicense1.Text.Length >= 5) {
                this.textBoxLicense2.Focus();
                this.textBoxLicense1.Text = this.textBoxLicense1.Text.Substring(0, 5);
            }
        }

        /// <summary>
        /// ライセンス文字列２変更イベント
        /// </summary>
        private void textBoxLicense2_TextChanged(object sender, EventArgs e) {
            // Boxes 2 to 4 only move focus once full, and their MaxLength of 5 stops further
            // input.
            if(this.textBoxLicense2.Text.Length >= 5) {
                this.textBoxLicense3.Focus();
            }
        }

        /// <summary>
        /// ライセンス文字列３変更イベント
        /// </summary>
        private void textBoxLicense3_TextChanged(object sender, EventArgs e) {
            if(this.textBoxLicense3.Text.Length >= 5) {
                this.textBoxLicense4.Focus();
            }
        }

        /// <summary>
        /// ライセンス文字列４変更イベント
        /// </summary>
        private void textBoxLicense4_TextChanged(object sender, EventArgs e) {
            if(this.textBoxLicense4.Text.Length >= 5) {
                this.textBoxLicense5.Focus();
            }
        }

        /// <summary>
        /// ライセンス文字列５変更イベント
        /// </summary>
        private void textBoxLicense5_TextChanged(object sender, EventArgs e) {
            // The last full box sends focus to Next so the user can go on.
            if(this.textBoxLicense5.Text.Length >= 5) {
                this.buttonNext.Focus();
            }
        }

        /// <summary>
        /// FormClosingイベント
        /// </summary>
        private void FormChkLicense_FormClosing(object sender, FormClosingEventArgs e) {
            // Only closes not started by Back or a passing Next reach the confirmation. The value
            // returned by CancelButtonClick becomes the form's result, and anything other than
            // Cancel sets e.Cancel to keep the form open.
            if(!this.canClose) {
                DialogResult = ReportSetting.WizardSequence.WizardSeqAction.CancelButtonClick(this);
                if(DialogResult != DialogResult.Cancel) e.Cancel = true;
            }
        }

        /// <summary>
        /// フォームShownイベント
        /// </summary>
        private void FormChkLicense_Shown(object sender, EventArgs e) {
            // canClose is reset to false when the form is shown, so a reused instance asks again
            // even after an earlier Back or Next.
            this.canClose = false;
        }
    }
}
