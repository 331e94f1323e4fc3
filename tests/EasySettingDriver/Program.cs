/*
 * Runs the EasySetting wizard in one mode chosen by the first argument and scripts its windows
 * through WizardDriver. Any unlisted mode falls through to the export run, which reads the
 * installer from args[1], the save path from args[2] and the setting value from args[3]. Each mode
 * prints labelled lines for a test to parse, and every mode returns 0, so results are read from
 * the output, not the exit code.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using static Bom.Tests.ReportSetting.WizardDriver;

namespace EasySettingDriver
{
    /// <summary>
    /// export INSTALLER OUTPUT VALUE: a new package with the stand-in function, exported.
    /// reopen PACKAGE: the package opened again as an existing one, then the wizard cancelled.
    /// rules: the function and output pages refuse to go on without their inputs.
    /// about: the system menu's version item.
    /// Each prints lines ("pages:", "complete:", ...) for the test to read.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            var host = new global::BomEasySettingWizard.BomEasySettingWizard();
            // With no arguments, args[0] throws before any window opens.
            switch (args[0])
            {
                case "reopen":
                    // args[1] is the package to reopen.
                    Run(() => host.ShowDialog(),
                        form =>
                        {
                            Find<RadioButton>(form, "radioExisting").Checked = true;
                            Find<TextBox>(form, "textPath").Text = args[1];
                            Click(form, "btnNext");
                            var tree = Find<SmartSolutions.Controls.TriStateTreeView>(form, "treeFunction");
                            // This shows whether the first function under Settings was ticked
                            // again from the saved package.
                            Console.WriteLine("ticked: " + tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "Settings").Nodes[0].Checked);
                            Click(form, "btnNext");
                            Console.WriteLine("value: " + Find<TextBox>(form, "textBoxSetting").Text);
                            // Cancel raises a confirmation whose text is printed and answered Yes.
                            // The dialog result is then printed once the wizard closes.
                            Click(form, "btnCancel");
                        },
                        confirm =>
                        {
                            Console.WriteLine("asked: " + confirm.Text);
                            Answer(confirm, "Yes");
                        });
                    Console.WriteLine("closed: " + host.DialogResult);
                    return 0;
                case "rules":
                    Run(() => host.ShowDialog(),
                        form =>
                        {
                            Click(form, "btnNext");
                            var tree = Find<SmartSolutions.Controls.TriStateTreeView>(form, "treeFunction");
                            // Only top-level nodes are unticked, which leaves no function chosen.
                            foreach (TreeNode node in tree.Nodes)
                            {
                                node.Checked = false;
                            }

                            // This Next should be refused: one message box answered OK appears,
                            // and the title shows the page stays put.
                            Click(form, "btnNext");
                            Console.WriteLine("without a function: " + host.WizardPages.CurrentPage.Title);
                            tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "Settings").Nodes[0].Checked = true;
                            Click(form, "btnNext");
                            Click(form, "btnNext");
                            // The third Next, on the output page with no installer path, should be
                            // refused by the second OK box.
                            Click(form, "btnNext");
                            Console.WriteLine("without an installer: " + host.WizardPages.CurrentPage.Title);
                            Click(form, "btnPrevious");
                            Console.WriteLine("back: " + host.WizardPages.CurrentPage.Title);
                            // Closing the host ends ShowDialog, so Run returns.
                            host.Close();
                        },
                        box => Answer(box, "OK"),
                        box => Answer(box, "OK"));
                    return 0;
                case "about":
                    // Show is used instead of ShowDialog, so the handle exists and the Run
                    // delegate below can send it a message directly.
                    host.Show();
                    Run(() =>
                        {
                            // WndProc is protected, so it is called through reflection. The about
                            // window it opens is handled by the delegate that follows.
                            var m = Message.Create(host.Handle, 0x0112, new IntPtr(1), IntPtr.Zero);
                            typeof(Form).GetMethod("WndProc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                                .Invoke(host, new object[] { m });
                            return 0;
                        },
                        about =>
                        {
                            // Line breaks in the version label become spaces, so the whole label
                            // prints on one output line.
                            Console.WriteLine("about: " + about.GetType().Name + " " + Find<Label>(about, "labelVersion").Text.Replace("\r\n", " "));
                            Click(about, "buttonOK");
                        });
                    return 0;
            }

            Run(() => host.ShowDialog(), form =>
            {
                try
                {
                    Click(form, "btnNext");
                    var tree = Find<SmartSolutions.Controls.TriStateTreeView>(form, "treeFunction");
                    tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "Settings").Nodes[0].Checked = true;
                    Console.WriteLine("pages: " + string.Join(",", host.WizardPages.Keys));
                    Click(form, "btnNext");
                    // The value typed here is what reopen later reads back.
                    Find<TextBox>(form, "textBoxSetting").Text = args[3];
                    Click(form, "btnNext");
                    Find<TextBox>(form, "textBoxBomInstaller").Text = args[1];
                    Find<TextBox>(form, "textBoxSavePath").Text = args[2];
                    Click(form, "btnNext");
                    // Waits up to 400 × 25 ms = 10 seconds for the export to enable Next, pumping
                    // messages so the form can update.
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
