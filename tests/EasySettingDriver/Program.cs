using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using static Bom.Tests.ReportSetting.WizardDriver;

namespace EasySettingDriver
{
    /// <summary>
    /// export INSTALLER OUTPUT VALUE: a new package with the stand-in function, exported.
    /// Prints "pages:", "complete:" lines for the test to read.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            var host = new global::BomEasySettingWizard.BomEasySettingWizard();
            Run(() => host.ShowDialog(), form =>
            {
                try
                {
                    Click(form, "btnNext");
                    var tree = Find<SmartSolutions.Controls.TriStateTreeView>(form, "treeFunction");
                    tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "Settings").Nodes[0].Checked = true;
                    Console.WriteLine("pages: " + string.Join(",", host.WizardPages.Keys));
                    Click(form, "btnNext");
                    Find<TextBox>(form, "textBoxSetting").Text = args[3];
                    Click(form, "btnNext");
                    Find<TextBox>(form, "textBoxBomInstaller").Text = args[1];
                    Find<TextBox>(form, "textBoxSavePath").Text = args[2];
                    Click(form, "btnNext");
                    for (int i = 0; i < 400 && !Find<Button>(form, "btnNext").Enabled; i++)
                    {
                        Application.DoEvents();
                        Thread.Sleep(25);
                    }

                    Click(form, "btnNext");
                    Console.WriteLine("complete: " + Find<Control>(form, "labelCompleteMessage").Text);
                    Click(form, "btnNext");
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e);
                    form.Close();
                }
            });
            return 0;
        }
    }
}
