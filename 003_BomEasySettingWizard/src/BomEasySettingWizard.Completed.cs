/*
 * Closes the wizard form when the host reports that the wizard has completed.
 */
using System;

namespace BomEasySettingWizard
{
    public partial class BomEasySettingWizard
    {
        /// <summary>
        /// 完了ボタン: ウィザードを閉じる
        /// </summary>
        private void host_WizardCompleted(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
