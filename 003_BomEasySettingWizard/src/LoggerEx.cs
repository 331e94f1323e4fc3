/*
 * Extends the NLog logger so a Windows Forms UI records user actions and shows logged errors and
 * validation warnings in message boxes. AttachLogging walks a control tree and subscribes handlers
 * by control type, each writing an Info entry for a click, check change, tab switch, link click,
 * tree check or combo selection. The message-box helpers write the log entry first and then show
 * the dialog. They take the icon and default caption from two tables keyed by level. The
 * validation helpers share one fixed level, Warn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Schema;

namespace BomEasySettingWizard
{
    class LoggerEx : NLog.Logger
    {
        /// <summary>
        /// Maps each of the seven standard NLog levels to a dialog icon. The indexer is used
        /// directly, so looking up a level that is not in this table throws.
        /// </summary>
        private readonly Dictionary<NLog.LogLevel, MessageBoxIcon> LEVEL2ICON = new Dictionary<NLog.LogLevel, MessageBoxIcon> {
            {NLog.LogLevel.Off, MessageBoxIcon.None},
            {NLog.LogLevel.Fatal, MessageBoxIcon.Error},
            {NLog.LogLevel.Error, MessageBoxIcon.Error},
            {NLog.LogLevel.Warn, MessageBoxIcon.Warning},
            {NLog.LogLevel.Info, MessageBoxIcon.Information},
            {NLog.LogLevel.Debug, MessageBoxIcon.Information},
            {NLog.LogLevel.Trace, MessageBoxIcon.Information},
        };

        /// <summary>
        /// Level-to-display-name table that supplies the default dialog caption. Off maps to an
        /// empty name.
        /// </summary>
        private readonly Dictionary<NLog.LogLevel, string> LEVEL2JPLEVEL = new Dictionary<NLog.LogLevel, string> {
            {NLog.LogLevel.Off, ""},
            {NLog.LogLevel.Fatal, "致命的" },
            {NLog.LogLevel.Error, "エラー" },
            {NLog.LogLevel.Warn, "警告"},
            {NLog.LogLevel.Info, "情報"},
            {NLog.LogLevel.Debug, "デバッグ"},
            {NLog.LogLevel.Trace, "トレース"},
        };

        /// <summary>
        /// Level shared by all validation helpers, so they log at Warn and show the Warning icon.
        /// </summary>
        private readonly NLog.LogLevel ValidateLogLevel = NLog.LogLevel.Warn;
        public LoggerEx()
        {

        }
        /// <summary>
        /// フォーム上にあるコントロールのクリックイベントにLoggingのイベントをマージする
        /// </summary>
        public void AttachLogging(Control.ControlCollection controls)
        {
            // Handlers are added with +=, not replaced, so calling this twice on the same controls
            // logs each event twice.
            foreach (Control control in controls.Cast<Control>())
            {
                if (control is Button)
                {
                    Button button = (Button)control;
                    button.Click += LogButtonClick;
                    continue;
                }
                if (control is CheckBox)
                {
                    CheckBox checkBox = (CheckBox)control;
                    checkBox.CheckedChanged += LogCheckBoxCheckedChanged;
                    continue;
                }
                if (control is RadioButton)
                {
                    RadioButton radioButton = (RadioButton)control;
                    radioButton.CheckedChanged += LogRadioCheckedChanged;
                    continue;
                }
                if (control is TabControl)
                {
                    TabControl tabControl = (TabControl)control;
                    tabControl.Selected += LogTabControlSelected;
                    continue;
                }
                if (control is LinkLabel)
                {
                    LinkLabel linkLabel = (LinkLabel)control;
                    AttachLinkLabelLogging(linkLabel);
                    continue;

                }
                if (control is TreeView)
                {
                    TreeView treeView = (TreeView)control;
                    treeView.AfterCheck += LogTreeViewCheckBoxAfterCheck;
                    continue;
                }
                if (control is ComboBox)
                {
                    ComboBox comboBox = (ComboBox)control;
                    comboBox.SelectedIndexChanged += ComboBoxSelectedIndexChanged;
                    continue;
                }
                // Only controls that match none of the types above are descended into. Containers
                // such as panels and group boxes are walked recursively, but the children of a
                // matched control, such as the pages of a TabControl, are not.
                AttachLogging(control.Controls);
            }
        }

        public void AttachLinkLabelLogging(LinkLabel linkLabel)
        {
            linkLabel.LinkClicked += LogLinkLabelLinkClicked;
        }
        public void LogButtonClick(Object sender, EventArgs eventArgs)
        {
            Button button = sender as Button;
            Info("Button clicked Text:{0}, Name:{1}", button.Text, button.Name);
        }
        public void LogRadioCheckedChanged(Object sender, EventArgs eventArgs)
        {
            RadioButton radioButton = sender as RadioButton;
            // CheckedChanged fires both on the button that gains the check and on the one that
            // loses it, so logging only when Checked is true records one line per selection.
            if (radioButton.Checked)
            {
                Info("RadioButton Checked Changed Text:{0}, Name:{1}", radioButton.Text, radioButton.Name);
            }
        }

        public void LogCheckBoxCheckedChanged(object sender, EventArgs eventArgs)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox.Checked)
            {
                Info("CheckBox ON  Text:{0}, Name:{1}", checkBox.Text, checkBox.Name);
            }
            else
            {
                Info("CheckBox OFF Text:{0}, Name:{1}", checkBox.Text, checkBox.Name);
            }
        }

        public void LogTabControlSelected(Object sender, TabControlEventArgs e)
        {
            TabControl senderControl = sender as TabControl;
            // The page is written through its ToString rather than its Name.
            Info("TabPage:{0}, TabIndex{1}, Action:{2}", e.TabPage, e.TabPageIndex, e.Action);
        }
        public void LogLinkLabelLinkClicked(Object sender, LinkLabelLinkClickedEventArgs e)
        {
            LinkLabel linkLabel = sender as LinkLabel;
            Info("LinkLabel Clicked Text:{0}, Name:{1}", linkLabel.Text, linkLabel.Name);
        }

        public void LogTreeViewCheckBoxAfterCheck(Object sender, TreeViewEventArgs e)
        {
            Info("TreeView Node Click Text:{0}, Checkd:{1}", e.Node.Text, e.Node.Checked);
        }

        public void ComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox box = sender as ComboBox;
            // Logs Text, the displayed value, rather than the selected index.
            Info("ComboBox Name:{0}, Selected Name:{1}", box.Name, box.Text);
        }

        public void LoggingExceptionMessageBox(NLog.LogLevel level, string message, string title, Exception ex, bool showMessageBox)
        {
            // The full exception goes to the log, while the dialog shows only the message followed
            // by ex.Message on a new line. For example, level Error gives the Error icon.
            Log(level, ex, message);
            if (showMessageBox)
            {
                MessageBox.Show(message + Environment.NewLine + ex.Message, title, MessageBoxButtons.OK, LEVEL2ICON[level]);
            }
        }

        public void LoggingExceptionMessageBox(string message, Exception ex, bool showMessageBox)
        {
            // Fixed at Error, with that level's display name as the dialog title.
            LoggingExceptionMessageBox(NLog.LogLevel.Error, message, LEVEL2JPLEVEL[NLog.LogLevel.Error], ex, showMessageBox);
        }

        public void LoggingException(string message, Exception ex)
        {
            // Logs only; no dialog is shown.
            LoggingExceptionMessageBox(message, ex, false);
        }
        public DialogResult LoggingMessageBox(NLog.LogLevel level, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // Returns the dialog result so callers can branch on the button that was pressed, for
            // example Yes or No.
            Log(level, text);
            return MessageBox.Show(text, caption, buttons, icon);
        }

        public DialogResult ValidateLoggingMessageBox(string text, string caption)
        {
            return LoggingMessageBox(ValidateLogLevel, text, caption, MessageBoxButtons.OK, LEVEL2ICON[ValidateLogLevel]);
        }

        public DialogResult ValidateLoggingMessageBox(string text)
        {
            // Same as the two-argument form, but the caption is the Warn level's display name.
            return LoggingMessageBox(ValidateLogLevel, text, LEVEL2JPLEVEL[ValidateLogLevel], MessageBoxButtons.OK, LEVEL2ICON[ValidateLogLevel]);
        }

        public void ValidateLoggingMessage(string text)
        {
            // Log-only counterpart of the validation dialogs.
            Log(ValidateLogLevel, text);
        }
    }
}
