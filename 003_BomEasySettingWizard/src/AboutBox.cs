/*
 * Fixed-size "About" dialog that shows the title, the long software name and the executing
 * assembly's version. The OK button is both the accept button and the source of the dialog result,
 * so pressing Enter or clicking it closes the dialog.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using BomEasySettingWizard.Properties;

namespace BomEasySettingWizard
{
    /// <summary>
    /// バージョン情報
    /// </summary>
    public class AboutBox : Form
    {
        public AboutBox()
        {
            // Removes the menu suffix from the title, so "バージョン情報(&A)..." becomes "バージョン情報".
            this.Text = Resources.MenuVersion.Replace("(&A)...", string.Empty);
            this.ClientSize = new Size(360, 140);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            var label = new Label
            {
                Name = "labelVersion",
                Location = new Point(20, 20),
                Size = new Size(320, 60),
                Text = Settings.Default.TITLE + "\r\n" + Settings.Default.LongSotfwareName + "\r\nVersion " + Assembly.GetExecutingAssembly().GetName().Version,
            };
            // A DialogResult on the button closes a dialog shown with ShowDialog when the button
            // is clicked.
            var ok = new Button { Name = "buttonOK", Text = "OK", Location = new Point(260, 100), DialogResult = DialogResult.OK };
            this.AcceptButton = ok;
            this.Controls.Add(label);
            this.Controls.Add(ok);
        }
    }
}
