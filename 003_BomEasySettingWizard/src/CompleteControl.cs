/*
 * Shows the last wizard page as a read-only multiline text box that fills the control. The message
 * is not fixed. A caller assigns ComplateMessage, and Load copies it into the box each time the
 * page is shown, replacing the designer text. The page always reports itself valid and does
 * nothing on Cancel or Save.
 */
using System;
using System.Windows.Forms;
using NLog;
using LibPluginInterface;

namespace BomEasySettingWizard
{
    public partial class CompleteControl : UserControl, IWizardPage,ICompletecs
    {
        #region ログ
        private static readonly LoggerEx _logger = (LoggerEx)LogManager.GetCurrentClassLogger(typeof(LoggerEx));
        #endregion
        #region コンストラクタ,デストラクタ
        public CompleteControl()
        {
            InitializeComponent();
            _logger.AttachLogging(this.Controls);
        }
        #endregion

        #region Forms Override
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }
        #endregion

        #region IWizardPage メンバ(タイトル・ウィンドウの下からシステムのメッセージ・ボタン)
        public void Cancel()
        {
        }

        public UserControl Content
        {
            get { return this; }
        }

        public bool IsValid
        {
            get {
                return true;
            }
        }


        public void Load()
        {
            // The message is read when the page is shown, so ComplateMessage must be set before
            // the wizard calls Load. A later change appears only on the next Load.
            this.labelCompleteMessage.Text = ComplateMessage;
            this.labelCompleteMessage.Focus();
        }

        public void Save()
        {
        }

        public string SubTitle
        {
            get { return Properties.Resources.CompleteSubTitle; }
        }

        public string Title
        {
            get { return Properties.Resources.CompleteTitle; }
        }

        #endregion

        #region ICompletecs メンバ
        public string ComplateMessage
        {
            get;
            set;
        }
        #endregion
    }
}
