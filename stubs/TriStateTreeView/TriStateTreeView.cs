// Stand-in for the outside control SmartSolutions.Controls.TriStateTreeView, which no registry
// serves: a TreeView whose check boxes keep parents and children in step (a parent is checked
// when all its children are), with the members that BomEasySettingWizard's pages use.
using System.Linq;
using System.Windows.Forms;

namespace SmartSolutions.Controls
{
    public class TriStateTreeView : TreeView
    {
        public enum TriStateStyles
        {
            Standard,
            Installer,
        }

        private bool updating;

        public TriStateTreeView()
        {
            CheckBoxes = true;
        }

        public TriStateStyles TriStateStyleProperty { get; set; }

        public int CheckedImageIndex { get; set; }

        public int UncheckedImageIndex { get; set; }

        public int IndeterminateImageIndex { get; set; }

        /// <summary>The checked nodes that have no children of their own.</summary>
        public int CheckdChildNodesNum
        {
            get { return Nodes.Cast<TreeNode>().Sum(CountChecked); }
        }

        private static int CountChecked(TreeNode node)
        {
            return node.Nodes.Count == 0 ? (node.Checked ? 1 : 0) : node.Nodes.Cast<TreeNode>().Sum(CountChecked);
        }

        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            if (!updating)
            {
                updating = true;
                try
                {
                    SetChildren(e.Node, e.Node.Checked);
                    for (TreeNode parent = e.Node.Parent; parent != null; parent = parent.Parent)
                    {
                        bool all = parent.Nodes.Cast<TreeNode>().All(n => n.Checked);
                        parent.Checked = all;
                        parent.StateImageIndex = all ? CheckedImageIndex : parent.Nodes.Cast<TreeNode>().Any(n => n.Checked) ? IndeterminateImageIndex : UncheckedImageIndex;
                    }
                }
                finally
                {
                    updating = false;
                }
            }

            base.OnAfterCheck(e);
        }

        private void SetChildren(TreeNode node, bool isChecked)
        {
            foreach (TreeNode child in node.Nodes)
            {
                // Setting Checked raises AfterCheck for the child, so the page hears of each one.
                child.Checked = isChecked;
                SetChildren(child, isChecked);
            }
        }
    }
}
