/*
 * Drives the ReportSetting wizard one page at a time, with every step sharing one
 * ConfigureProperty and returning the UISequence that comes next. Step wires each page to the
 * archive and report connections held in the adb and rdb fields, then lets scripted delegates act
 * on the windows it opens. The tests cover the licence page refusing keys and the full path from
 * archive database through monitor items and report database to the finish page. That path ends by
 * checking the saved configuration and running ReportETL on it. A last test opens the item page
 * alone to check its rename and interval rules.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Bom.Tests.ReportDb;
using Bom.Tests.ReportETL;
using ReportETLConfigure.ETL;
using ReportSetting.Configure;
using ReportSetting.UI;
using ReportSetting.WizardSequence;
using Wizard.Connection;
using Xunit;
using static Bom.Tests.ReportSetting.WizardDriver;

namespace Bom.Tests.ReportSetting
{
    public class WizardTests
    {
        /// <summary>
        /// xUnit builds a new WizardTests for each test, so every test starts with fresh connection
        /// objects and nothing stays open between tests.
        /// </summary>
        private readonly ArchiveDBConnection adb = new ArchiveDBConnection();
        private readonly ReportDBConnection rdb = new ReportDBConnection();

        /// <summary>One step as MainUI.Execute runs it: the shared property, then the delegates the step asks for.</summary>
        private UISequence Step(UISequence ui, ConfigureProperty prop, params Action<Form>[] user)
        {
            // The flag adb.IsOpen is passed along, so a page can see whether an earlier step left
            // the archive connection open.
            ui.SetProperty(prop, new Point(10, 10), adb.IsOpen);
            // Each delegate is wired only when the step's flag asks for it, so a page that needs
            // no database gets none.
            if (ui.TryCon) ui.SetTryCon(adb.DbConnect);
            if (ui.TryDiscon) ui.SetTryDisCon(adb.DbDisconnect);
            if (ui.TryGetMonItem) ui.SetMonitorItemList(adb.DbGetMonitorItemList);
            if (ui.TryRDBCon) ui.SetTryRDBCon(rdb.DbTryConnect);
            // The user delegates are listed in the order the test expects the windows to appear.
            return Run(ui.Run, user);
        }

        /// <summary>
        /// Fails through Find if the form has no TextBox of that name.
        /// </summary>
        private static void Type(Form form, string box, string text) => Find<TextBox>(form, box).Text = text;

        [Fact]
        public void WelcomeLeadsToTheLicencePageWhichRefusesEveryKey()
        {
            BfdRoot.UseConfiguration(null);
            var prop = new ConfigureProperty();
            var welcome = new WelcomeUI(null);

            // A Next click on the welcome page must return the licence step.
            var licence = Step(welcome, prop, page => Click(page, "buttonNext"));
            Assert.IsType<ChkLicenseUI>(licence);

            FormChkLicense licenceForm = null;
            // The page delegate types a 25-character key and presses Next, which is refused.
            // Cancel then asks for confirmation. Both message boxes are answered OK, which ends
            // the wizard.
            var after = Step(licence, prop,
                page =>
                {
                    // The form is kept so its ValidMsg can be read after the dialog has closed.
                    licenceForm = (FormChkLicense)page;
                    Type(page, "textBoxLicense1", "ABCDEFGHIJKLMNOPQRSTUVWXY");
                    Click(page, "buttonNext");
                    Click(page, "buttonCancel");
                },
                refusal => Answer(refusal, "OK"),
                confirm => Answer(confirm, "OK"));

            Assert.True(after.IsTerminate);
            Assert.Equal("入力されたライセンスキーは無効です。", licenceForm.ValidMsg);
            // A refused key must leave nothing in the shared property's licence list.
            Assert.Empty(prop.Licenses);
        }

        [Fact]
        public void BehindTheLicenceThePagesSetUpAConfigurationThatReportETLRuns()
        {
            BfdRoot.UseConfiguration(null);
            var prop = new ConfigureProperty();
            string server = StandInServer.Server;
            // Starts at the archive database page, so the welcome and licence pages are not part
            // of this run.
            var archive = new SelectArchiveDBUI(new WelcomeUI(null));
            string refused = null;

            // Trying a wrong password first checks that the failure shows in the result label, and
            // that a later right password still lets the page move on.
            var items = Step(archive, prop, page =>
            {
                Type(page, "textBoxServer", server);
                Type(page, "textBoxUser", StandInServer.ArchiveUser);
                Type(page, "textBoxPassword", "wrong");
                Click(page, "buttonTryConnect");
                refused = Find<Label>(page, "labelConnectResult").Text;
                Type(page, "textBoxPassword", StandInServer.ArchivePassword);
                ((FormSelectArchiveDB)page).BaseDate = new DateTime(2026, 1, 1);
                ((FormSelectArchiveDB)page).CollectUnit = 1;
                Click(page, "buttonNext");
            });
            // The failed try must show some text, and it must differ from the text the report page
            // shows after a working connection.
            Assert.NotEqual("接続しました。", refused);
            Assert.False(string.IsNullOrEmpty(refused));
            Assert.IsType<SelectMonitorItemsUI>(items);
            // The archive connection stays open after this page, because the item page lists its
            // monitor items through adb.
            Assert.True(adb.IsOpen);
            Assert.Equal(new DateTime(2026, 1, 1), prop.Et.BaseDate);

            string[] instances = null;
            var report = Step(items, prop, page =>
            {
                instances = Find<ComboBox>(page, "comboBoxSelectInstance").Items.Cast<string>().ToArray();
                var tree = Find<TreeView>(page, "treeViewMonitorItem");
                // Picks the item named CPU from the first branch, two levels down the tree.
                tree.SelectedNode = tree.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "CPU");
                Click(page, "buttonAdd");
                // Renaming the added row sets the table name, which shows up later as t_Cpu_ in
                // the report database.
                Rename((FormShowArchiveItems)page, 0, "Cpu");
                Find<ComboBox>(page, "comboBoxSamplingInterval").SelectedIndex = 1;
                Click(page, "buttonNext");
            });
            Assert.Equal(new[] { "agent-1", "agent-2" }, instances);
            Assert.IsType<SelectReportDBUI>(report);
            Assert.Equal("Cpu", prop.Et.TargetPCs.Single().Name);
            // Combo index 1 is 180 minutes, three hours, which the row count at the end relies on.
            Assert.Equal(180, prop.Trs.Interval.Value);

            string connected = null;
            var finish = Step(report, prop, page =>
            {
                Type(page, "textBoxServer", server);
                Type(page, "textBoxUser", StandInServer.ReportUser);
                Type(page, "textBoxPassword", StandInServer.ReportPassword);
                ((FormSelectReportDB)page).SaveUnit = 24;
                Click(page, "buttonTryConnect");
                connected = Find<Label>(page, "labelConnectResult").Text;
                Click(page, "buttonNext");
            });
            Assert.Equal("接続しました。", connected);
            Assert.IsType<Finished>(finish);

            var end = Step(finish, prop, page =>
            {
                // The box is unticked before Next, so finishing only saves the configuration.
                Find<CheckBox>(page, "checkBoxKickTaskSche").Checked = false;
                Click(page, "buttonNext");
            });
            Assert.True(end.IsTerminate);
            adb.DbDisconnect();
            string saved = System.IO.File.ReadAllText(BfdRoot.ConfFile, System.Text.Encoding.GetEncoding("shift_jis"));
            // The saved text is passed as the failure message, so a failing check shows the whole
            // file.
            Assert.True(saved.Contains("<TableName>Cpu</TableName>") && saved.Contains(server) && saved.Contains("<SaveUnit>24</SaveUnit>"), saved);

            // ReportETL must run on the saved configuration and exit with 0.
            Assert.Equal(0, BfdRoot.RunReportETL());
            // January's CPU values, at the chosen 3 hours, for both instances.
            Assert.Equal(2 * 31 * 8, Convert.ToInt32(StandInServer.Scalar("bom_report", "SELECT count(*) FROM dbo.t_Cpu_202601")));
        }

        [Fact]
        public void TableNamesAndIntervalsFollowTheItemPageRules()
        {
            // Starting at 120 minutes, which is not one of the offered choices, tests how the form
            // falls back.
            var form = new FormShowArchiveItems { Et = new Extraction(), SamplingInterval = 120 };
            // The delegate gives one monitor list under key 1 with a single CPU item and reports
            // success, so the tree has exactly one leaf.
            form.SetTryGet((DateTime from, ref System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<ReportETLConfigure.DB.MonitorItem>> monitors) =>
            {
                monitors.Add(1, new System.Collections.Generic.List<ReportETLConfigure.DB.MonitorItem>
                {
                    new ReportETLConfigure.DB.MonitorItem(11, "agent-1", "Default", "CPU", "Perf", @"\Processor(_Total)\% Processor Time", "", "", "%", ""),
                });
                return true;
            });
            int shownInterval = 0;
            bool spaces = false, symbols = false, tooLong = false, plain = true;
            ETLItem item = null;

            // Each of the three refused renames opens a message box, and each box is answered OK.
            Run(form.ShowDialog,
                page =>
                {
                    // 120 minutes is none of the offered hours: the first, one hour, is taken.
                    shownInterval = form.SamplingInterval;
                    var tree = Find<TreeView>(page, "treeViewMonitorItem");
                    // The only leaf of the tree is selected.
                    tree.SelectedNode = tree.Nodes[0].Nodes[0].Nodes[0];
                    Click(page, "buttonAdd");
                    // The row's Tag holds the ETLItem itself, so the accepted rename can be read
                    // from item.Name afterwards.
                    item = (ETLItem)Find<ListView>(page, "listViewMonitorItem").Items[0].Tag;
                    // When CancelEdit is true, the label was refused. A space, a hyphen and a
                    // 120-character name are refused, while letters, digits and an underscore
                    // pass.
                    spaces = Rename(form, 0, "cpu load").CancelEdit;
                    symbols = Rename(form, 0, "cpu-load").CancelEdit;
                    tooLong = Rename(form, 0, new string('c', 120)).CancelEdit;
                    plain = Rename(form, 0, "Cpu_Load1").CancelEdit;
                    Find<ComboBox>(page, "comboBoxSamplingInterval").SelectedIndex = 2;
                    // Prev closes the dialog, which ends Run.
                    Click(page, "buttonPrev");
                },
                box => Answer(box, "OK"),
                box => Answer(box, "OK"),
                box => Answer(box, "OK"));

            // The offered hours map from combo index to minutes: 0 is 60, 1 is 180 and 2 is 360.
            Assert.Equal(60, shownInterval);
            Assert.True(spaces && symbols && tooLong);
            Assert.False(plain);
            Assert.Equal("Cpu_Load1", item.Name);
            Assert.Equal(360, form.SamplingInterval);
        }

        /// <summary>Ends a label edit of a row, as the list view does.</summary>
        private static LabelEditEventArgs Rename(FormShowArchiveItems form, int row, string label)
        {
            var e = new LabelEditEventArgs(row, label);
            // The handler is private, so it is called through reflection with the form as the
            // sender, just as the list view would raise it.
            typeof(FormShowArchiveItems).GetMethod("listViewMonitorItem_AfterLabelEdit", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(form, new object[] { form, e });
            // The args are returned so the caller can read CancelEdit.
            return e;
        }
    }
}
