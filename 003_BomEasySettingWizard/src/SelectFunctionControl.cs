/*
 * Wizard page that shows plug-in functions as a tri-state tree, with enabled groups at the root
 * and one leaf per loaded plug-in page. SetFunctions builds the tree and pre-checks the defaults.
 * Each check change on a leaf is passed on through UpdateMenuEvent as group name, function title
 * and checked state. SetCheck lets other code check or uncheck a leaf by its plug-in index. The
 * page is valid only while at least one function is checked.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BomEasySettingWizard.Properties;
using LibPluginInterface;
using NLog;

namespace BomEasySettingWizard
{
    public partial class SelectFunctionControl : UserControl, IWizardPage, ISelectFunction
    {
        private static readonly LoggerEx _logger = LogManager.GetCurrentClassLogger(typeof(LoggerEx)) as LoggerEx;

        /// <summary>
        /// This stays false until SetFunctions has run, so callers can tell through Setted whether
        /// the tree has been filled.
        /// </summary>
        private bool _isSetted;

        public SelectFunctionControl()
        {
            this.InitializeComponent();

            _logger.AttachLogging(Controls);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        #region IWizardPage メンバ

        /// <summary>
        /// 中断を行った場合に発生
        /// </summary>
        public void Cancel()
        {

        }

        public UserControl Content
        {
            get { return this; }
        }

        public bool IsValid
        {
            get
            {
                // CheckdChildNodesNum comes from the tri-state tree. Zero or less means no
                // function is selected, and the page blocks moving on.
                if (this.treeFunction.CheckdChildNodesNum <= 0)
                {
                    _logger.ValidateLoggingMessageBox(Resources.FunctionNoneSelectError);
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// ページ遷移後に自身が表示される場合に発生
        /// </summary>
        public void Load()
        {
            this.treeFunction.Focus();
        }

        /// <summary>
        /// 内容の保存を行う場合に発生
        /// </summary>
        public void Save()
        {

        }

        /// <summary>
        /// 副題
        /// </summary>
        public string SubTitle
        {
            get { return Resources.FunctionSubTitle; }
        }

        /// <summary>
        /// タイトル文字列
        /// </summary>
        public string Title
        {
            get { return Resources.FunctionTitle; }
        }

        #endregion

        private void treeFunction_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Group nodes have no parent and are ignored, so only leaf changes reach
            // UpdateMenuEvent.
            if (e.Node.Parent == null)
            {
                return;
            }

            // The event carries the group and function display texts, not the plug-in index kept
            // in the node's Tag.
            UpdateMenuEventArgs arg = new UpdateMenuEventArgs();
            arg.group = e.Node.Parent.Text;
            arg.function = e.Node.Text;
            arg.Checked = e.Node.Checked;
            this.UpdateMenuEvent(this.treeFunction, arg);
        }

        public event EventHandler<UpdateMenuEventArgs> UpdateMenuEvent;

        public bool Setted
        {
            get { return this._isSetted; }
        }

        public void SetFunctions(List<Group> functions)
        {
            this.treeFunction.BeginUpdate();
            // Clearing first means a second call replaces the tree rather than adding to it.
            this.treeFunction.Nodes.Clear();

            foreach (Group g in functions)
            {
                // Disabled groups get no node at all, so their functions can never be selected.
                if (!g.Enabled)
                {
                    continue;
                }

                TreeNode node = new TreeNode(g.name);
                int defaultFuncCount = 0;
                foreach (PluginSetting p in g.PluginList)
                {
                    // A plug-in that failed to load has no page, so it offers no function.
                    if (p.Page == null)
                    {
                        continue;
                    }
                    TreeNode child = new TreeNode(p.Page.Title);
                    // The plug-in index stored here is the id that SetCheck later looks for.
                    child.Tag = p.Idx;

                    if (p.Default)
                    {
                        child.StateImageIndex = 1;
                        child.Checked = true;
                        defaultFuncCount++;
                    }

                    node.Nodes.Add(child);
                }

                // The count includes only plug-ins that have a page, but Length includes them all.
                // A group of three default plug-ins where one failed to load gives 2 against 3, so
                // the group node is not checked. An empty group gives 0 against 0 and is checked.
                if (defaultFuncCount == g.PluginList.Length)
                {
                    // すべての機能がデフォルトなので、機能グループごとチェック
                    node.StateImageIndex = 1;
                    node.Checked = true;
                }

                this.treeFunction.Nodes.Add(node);
            }
            this.treeFunction.ExpandAll();
            this.treeFunction.EndUpdate();

            // This is set only after the whole tree has been built.
            _isSetted = true;
        }

        public void SetCheck(int id, bool isCheck)
        {
            foreach (TreeNode node in this.treeFunction.Nodes)
            {
                SetFunctionRecursive(node, id, isCheck);
            }
        }

        private void SetFunctionRecursive(TreeNode treeNode, int id, bool isCheck)
        {
            // Only the direct children of the given root node are scanned, and only those that
            // have no children of their own. Within one group the first leaf whose Tag matches is
            // changed, and then the loop stops.
            foreach (TreeNode node in treeNode.Nodes)
            {
                if (node.Nodes.Count <= 0)
                {
                    object tag = node.Tag;
                    if (tag is IConvertible)
                    {
                        // ToInt32(null) converts using the current culture. Tags that are not
                        // IConvertible are skipped.
                        int funcNo = (tag as IConvertible).ToInt32(null);
                        if (funcNo == id)
                        {
                            // The node is already in the tree, so setting Checked raises
                            // AfterCheck, which in turn raises UpdateMenuEvent.
                            node.Checked = isCheck;
                            return;
                        }
                    }
                }
            }
        }
    }
}
