/*
 * Wizard step where the user picks monitor items and output table names for the report database.
 * When the form is shown, the sampling-interval combo and the output list are rebuilt from the
 * stored settings. The tree is filled from the monitor-item lookup delegate, which SetTryGet must
 * set before the form is shown. Items move from the tree into the list through AddDistinct, which
 * stops the same ETLItem from being listed twice, and table names are edited in place in the list.
 * Next copies the list back into Et.TargetItems after validation, and the canClose flag lets the
 * Prev and Next buttons close the form without the cancel confirmation that every other close goes
 * through.
 */
namespace ReportSetting.UI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    using ReportSetting.Properties;
    using ReportSetting.WizardSequence;
    using ReportETLConfigure.DB;
    using ReportETLConfigure.ETL;
    using ReportETLConfigure.LIB;

    public partial class FormShowArchiveItems : Form
    {
        /// <summary>
        /// Wizard state shared with the other steps: TargetItems is read into the list when the
        /// form is shown and replaced by Validation, and BaseDate is passed to the lookup delegate.
        /// </summary>
        public Extraction Et { get; set; }

        /// <summary>
        /// 監視結果のサンプリング周期。
        /// 単位は"分"。
        /// </summary>
        public int SamplingInterval { get; set; }

        /// <summary>
        /// 監視結果のサンプリング周期(時間単位)。
        /// 単位は"時間"。
        /// </summary>
        public int SamplingIntervalHour
        {
            get
            {
                // Integer division drops partial hours, so 90 minutes reads as 1 hour.
                return this.SamplingInterval / 60;
            }

            set
            {
                // For example, choosing 6 in the combo stores 360 minutes.
                this.SamplingInterval = value * 60;
            }
        }

        public DateTime BaseDate { get { return this.Et.BaseDate; } }

        /// <summary>
        /// Shown sets this to false and only Prev and Next set it to true, so a close through
        /// Cancel, the title bar or Alt+F4 reaches the confirmation in
        /// FormShowArchiveItems_FormClosing.
        /// </summary>
        private bool canClose { get; set; }

        /// <summary>
        /// Filled by the lookup delegate. The instance combo is built from the Values in
        /// enumeration order and showMonitorItem indexes the Keys in that same order, so combo
        /// position n maps to the nth key.
        /// </summary>
        private Dictionary<Int32, List<MonitorItem>> _monitorItems;

        /// <summary>
        /// Selectable intervals in hours; the combo shows them through its "00時間" format string.
        /// </summary>
        private readonly int[] samplingIntervals = new int[] { 1, 3, 6, 12, 24 };

        /// <summary>
        /// Invoked as a plain delegate in FormShowArchiveItems_Shown rather than raised as an
        /// event. It returns whether the lookup succeeded and fills the dictionary it is given by
        /// ref.
        /// </summary>
        public event GetMonitorItemList GetMonitorItemMethod;

        public FormShowArchiveItems()
        {
            this.InitializeComponent();
            _monitorItems = new Dictionary<Int32, List<MonitorItem>>();
        }

        #region 設定情報表示

        /// <summary>
        /// Overwrites the placeholder footer texts set in the designer.
        /// </summary>
        public void SetVersionInfoString(String version, String expireDate)
        {
            this.labelVersion.Text = version;
            this.labelExpirationDate.Text = expireDate;
        }

        #endregion

        #region Button Events
        /// <summary>
        /// 戻るボタン押下処理
        /// </summary>
        private void buttonPrev_Click(object sender, EventArgs e)
        {
            // Setting canClose before Close keeps FormClosing from asking for cancel confirmation,
            // so the caller receives No and can step back.
            this.canClose = true;
            this.DialogResult = DialogResult.No;
            this.Close();
        }

        /// <summary>
        /// 次へボタン押下処理
        /// </summary>
        private void buttonNext_Click(object sender, EventArgs e)
        {
            String errMsg = String.Empty;

            //validation
            if (this.Validation(ref errMsg))
            {
                // DialogResult Yes tells the caller to go on to the next step; Validation has
                // already written the list back into Et.TargetItems.
                this.canClose = true;
                this.DialogResult = DialogResult.Yes;
                this.Close();
            }
            else
            {
                MessageBox.Show(
                this,
                errMsg,
                Resources.Type_Error,
                MessageBoxButtons.OK,
                MessageBoxIcon.Hand);
                // None keeps the form open so the item Validation selected can be corrected.
                this.DialogResult = DialogResult.None;
            }
        }

        /// <summary>
        /// キャンセルボタン押下処理
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // canClose stays false here, so FormClosing decides through
            // WizardSeqAction.CancelButtonClick whether the form really closes.
            this.Close();
        }
        #endregion

        #region Wizard Shown

        private void FormShowArchiveItems_Shown(object sender, EventArgs e)
        {
            // Reset on every show so that a form reused after Prev or Next again asks for
            // confirmation when it is cancelled.
            this.canClose = false;

            //サンプリング周期
            this.comboBoxSamplingInterval.BeginUpdate();
            this.comboBoxSamplingInterval.Items.Clear();
            int index = 0;
            for (int i = 0; i < samplingIntervals.Length; ++i)
            {
                int item = samplingIntervals[i];
                // If no entry matches, index stays 0. For example, SamplingInterval 120 gives 2
                // hours, which is not in the list, so 1 hour is selected and SelectedIndexChanged
                // then rewrites SamplingInterval to 60.
                if (item.Equals(this.SamplingIntervalHour))
                {
                    index = i;
                }
                this.comboBoxSamplingInterval.Items.Add(item);
            }
            // Setting this raises comboBoxSamplingInterval_SelectedIndexChanged, which writes the
            // shown value back into SamplingInterval.
            this.comboBoxSamplingInterval.SelectedIndex = index;
            this.comboBoxSamplingInterval.EndUpdate();

            //listView表示
            foreach (var item in this.Et.TargetItems)
            {
                // selectControl is left false, so items restored from the settings are listed
                // without being selected, and duplicates in TargetItems show up only once.
                this.AddDistinct(item);
            }

            if (this.GetMonitorItemMethod != null)
            {
                //モニタ名を検索する
                _monitorItems.Clear();

                // The delegate fills _monitorItems. A false return leaves the tree and the
                // instance combo exactly as the designer built them.
                if (this.GetMonitorItemMethod(this.BaseDate, ref _monitorItems))
                {
                    if (!_monitorItems.Count.Equals(0))
                    {
                        //データベースに見つかる場合

                        //インスタンス名
                        this.comboBoxSelectInstance.BeginUpdate();
                        this.comboBoxSelectInstance.Items.Clear();
                        foreach (var item in _monitorItems.Values)
                        {
                            var instanceName = item.Select(r => r.InstanceName).FirstOrDefault();
                            instanceName = instanceName.TrimEnd();
                            this.comboBoxSelectInstance.Items.Add(instanceName);
                        }
                        // Selecting index 0 in code does not raise SelectionChangeCommitted, so
                        // the tree for the first instance is built by the explicit call below.
                        this.comboBoxSelectInstance.SelectedIndex = 0;
                        this.comboBoxSelectInstance.EndUpdate();

                        showMonitorItem(0);
                    }
                    else
                    {
                        //データベースに見つからない
                        this.comboBoxSelectInstance.Items.Clear();

                        //ツリービュー設定
                        TreeNode tnInst = this.treeViewMonitorItem.Nodes["InstanceName"];
                        // With no instances found, the placeholder root node becomes a warning
                        // message and has no children, so Add finds nothing to add.
                        tnInst.Text = Properties.Resources.MsgWarnNoInstance;
                        tnInst.Nodes.Clear();
                    }
                }
            }
            else
            {
                // The lookup has to be set with SetTryGet before the form is shown.
                throw new InvalidOperationException("Please Call SetTryGet Before");
            }
            this.comboBoxSelectInstance.Focus();
        }
        #endregion

        #region ボタンクリック前Validation判定処理

        /// <summary>
        /// 画面コントロール動作確認処理
        /// </summary>
        public bool Validation(ref String errMsg)
        {
            // Walks the list in display order and stops at the first item whose table name is
            // empty. That item is selected and focused, and errMsg holds the message for it.
            bool isValid = true;
            List<ReportETLConfigure.ETL.ETLItem> newTargetItems = new List<ReportETLConfigure.ETL.ETLItem>();

            foreach (ListViewItem lvItem in this.listViewMonitorItem.Items)
            {
                if (lvItem.Tag != null)
                {
                    ReportETLConfigure.ETL.ETLItem item = (ReportETLConfigure.ETL.ETLItem)lvItem.Tag;
                    if (item != null)
                    {
                        if (String.IsNullOrEmpty(item.Name))
                        {
                            errMsg = Resources.MsgErrDBTableNameEmpty;
                            isValid = false;
                        }
                        if (!isValid)
                        {
                            lvItem.Selected = true;
                            lvItem.Focused = true;
                            this.listViewMonitorItem.Focus();
                            break;
                        }
                        // The items collected here, in list order, become the new TargetItems, so
                        // deleting or reordering in the list carries over to the settings.
                        newTargetItems.Add(item);
                    }
                }
            }

            if (isValid)
            {
                // The old list object is emptied before it is replaced, so any other reference to
                // it also sees no items.
                this.Et.TargetItems.Clear();
                this.Et.TargetItems = newTargetItems;
            }
            return isValid;
        }

        #endregion

        #region 公開メソッド

        /// <summary>
        /// C#4.0 機能によって、
        /// デリゲートに既定値を与えたり、Optionalを出力することは、
        /// できないかわりに、別メソッドを用意することで、
        /// 既定値の設定処理を行う。
        /// </summary>
        public void SetTryGet(GetMonitorItemList method)
        {
            // Must run before the form is shown, because FormShowArchiveItems_Shown throws
            // InvalidOperationException when no lookup is set.
            this.GetMonitorItemMethod = method;
        }
        #endregion

        #region プライベートメソッド

        /// <summary>
        /// 監視項目ツリービューにモニタ詳細結果を表示する。
        /// </summary>
        private void showMonitorItem(int index)
        {
            // The index is a position in the instance combo. Turning Keys into a list lets it be
            // matched to the combo entries, which were built from Values in the same order.
            var key = _monitorItems.Keys.ToList()[index];

            //ツリービュー設定
            TreeNode tnInst = this.treeViewMonitorItem.Nodes["InstanceName"];
            if (tnInst != null)
            {
                var items = _monitorItems[key];

                // Only the first entry's InstanceName is used as the root text; the rest of the
                // list is assumed to belong to the same instance.
                var instanceName = items.Select(r => r.InstanceName).FirstOrDefault();
                tnInst.Text = instanceName;
                tnInst.Nodes.Clear();

                // Builds one child per distinct GroupName, in first-seen order, with one leaf per
                // monitor in that group. A group keeps its node even when none of its monitors
                // converts.
                foreach (var grp in items.Select(r => r.GroupName).Distinct())
                {
                    TreeNode tnTbl = new TreeNode(grp);

                    //グループ
                    foreach (var ki in items.Where(r => r.GroupName.Equals(grp)))
                    {
                        TreeNode tnMon = new TreeNode(ki.MonitorName);

                        ReportETLConfigure.ETL.ETLItem item;
                        if (this.convert(ki, out item))
                        {
                            // Only leaves carry an ETLItem Tag, and NodeAdd and
                            // treeViewMonitorItem_AfterSelect act only on nodes that have one.
                            tnMon.Tag = item;
                            tnTbl.Nodes.Add(tnMon);
                        }
                    }
                    tnInst.Nodes.Add(tnTbl);
                }
                this.treeViewMonitorItem.ExpandAll();
                this.treeViewMonitorItem.Nodes[0].EnsureVisible();
            }
        }

        /// <summary>
        /// Turns a MonitorItem into an ETLItem with ETLItem.GetETLItem. Any exception is written to
        /// the console and reported as false, so showMonitorItem skips that monitor.
        /// </summary>
        private bool convert(MonitorItem monItem, out ReportETLConfigure.ETL.ETLItem etlItem)
        {
            bool isSuccess = true;
            etlItem = null;

            try
            {
                ReportETLConfigure.ETL.ETLItem.GetETLItem(monItem, out etlItem);
            }
            catch (Exception e)
            {
                isSuccess = false;
                Console.WriteLine(e.Message);
            }
            return isSuccess;
        }

        /// <summary>
        /// Fires only for a selection made by the user, and rebuilds the tree for the chosen
        /// instance.
        /// </summary>
        private void comboBoxSelectInstance_SelectionChangeCommitted(object sender, EventArgs e)
        {
            //選択したインスタンスに紐づく監視項目の取得
            int index = this.comboBoxSelectInstance.SelectedIndex;
            showMonitorItem(index);
        }

        /// <summary>
        /// 編集後処理
        /// </summary>
        /// <remarks>
        /// 半角の空白、0-9a-zA-Z以外を、弾く
        /// </remarks>
        private void listViewMonitorItem_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            //英数記号チェック
            const String regExp = @"^[0-9a-zA-Z_]+$";

            // Checks run in order: SummaryDATA.TableNameValidation with its length message, then
            // half- and full-width spaces, then the pattern. For example, "sales 01" fails the
            // space check, "売上" fails the pattern, and "sales_01" is accepted.
            if (!String.IsNullOrEmpty(e.Label))
            {
                if (!SummaryDATA.TableNameValidation(e.Label))
                {
                    MessageBox.Show(
                    this,
                    Resources.MsgErrDBTableNameLengthOver,
                    Resources.Type_Error,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                    e.CancelEdit = true;
                }
                else if (e.Label.Contains(" ") || e.Label.Contains("　"))
                {
                    MessageBox.Show(
                        this,
                        Resources.MsgWarnDBTableNameRegexUnmatch,
                        Resources.Type_Warning,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    e.CancelEdit = true;
                }
                else if (!Regex.IsMatch(e.Label, regExp))
                {
                    MessageBox.Show(
                        this,
                        Resources.MsgWarnDBTableNameRegexUnmatch,
                        Resources.Type_Warning,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    e.CancelEdit = true;
                }
                else
                {
                    // On success the new name goes into the tagged ETLItem. The ListView itself
                    // updates the row text because CancelEdit stays false.
                    int index = e.Item;
                    var listItem = this.listViewMonitorItem.Items[index];
                    ReportETLConfigure.ETL.ETLItem etlItem = listItem.Tag as ReportETLConfigure.ETL.ETLItem;

                    etlItem.Name = e.Label;
                    listViewMonitorItem.Items[index].Tag = etlItem;
                }
            }
            else
            {
                // An empty or null label arrives here. At this point lvItem.Text still holds the
                // old name, so only a row that was already empty stores an empty name, and any
                // other row keeps its old name because the edit is cancelled.
                int index = e.Item;

                ListViewItem lvItem = this.listViewMonitorItem.Items[index];

                if (String.IsNullOrEmpty(lvItem.Text))
                {
                    ReportETLConfigure.ETL.ETLItem etlItem = lvItem.Tag as ReportETLConfigure.ETL.ETLItem;

                    etlItem.Name = String.Empty;
                    listViewMonitorItem.Items[index].Tag = etlItem;
                }
                else
                {
                    e.CancelEdit = true;
                }
            }
        }

        /// <summary>
        /// 追加ボタンクリック
        /// </summary>
        private void buttonAdd_Click(object sender, EventArgs e)
        {
            bool success = false;
            if (treeViewMonitorItem.SelectedNode == null)
            {
                MessageBox.Show(
                this,
                Resources.MsgErrNoSelectItem,
                Resources.Type_Error,
                MessageBoxButtons.OK,
                MessageBoxIcon.Hand);
                return;
            }
            // A leaf adds its own ETLItem. A group or root node adds every leaf under it through
            // the recursive overload.
            if (treeViewMonitorItem.SelectedNode.Nodes.Count.Equals(0))
            {
                success = this.NodeAdd(treeViewMonitorItem.SelectedNode);
            }
            else
            {
                success = this.NodeAdd(treeViewMonitorItem.SelectedNode.Nodes);
            }

            if (success)
            {
                // New rows are added at the end, so scrolling to the last index shows the row just
                // added.
                listViewMonitorItem.EnsureVisible(this.listViewMonitorItem.Items.Count - 1);
            }
            else
            {
                // Nothing was added, usually because every item was already listed; AddDistinct
                // has selected the existing row, and focusing the list shows it.
                this.listViewMonitorItem.Focus();
            }
        }

        /// <summary>
        /// 削除ボタンクリック
        /// </summary>
        private void buttonDel_Click(object sender, EventArgs e)
        {
            if ((this.listViewMonitorItem.SelectedItems == null) || (this.listViewMonitorItem.SelectedItems.Count.Equals(0)))
            {
                //選択されていない場合
                MessageBox.Show(
                this,
                Resources.MsgErrNoSelectItem,
                Resources.Type_Error,
                MessageBoxButtons.OK,
                MessageBoxIcon.Hand);
                return;
            }

            var collectionCount = listViewMonitorItem.SelectedItems.Count;
            //リストビュー削除
            if (!collectionCount.Equals(0))
            {
                // Goes from last to first because each Remove also shrinks SelectedItems.
                for (int i = collectionCount - 1; i >= 0; i--)
                {
                    var item = listViewMonitorItem.SelectedItems[i];
                    if (item != null)
                    {
                        listViewMonitorItem.Items.Remove(item);
                    }
                }
            }
        }

        /// <summary>
        /// 追加ボタンクリック用
        /// 単一ノードの追加処理
        /// </summary>
        private bool NodeAdd(TreeNode node)
        {
            bool success = false;
            if (node.Tag != null)
            {
                ReportETLConfigure.ETL.ETLItem item = node.Tag as ReportETLConfigure.ETL.ETLItem;
                if (item != null)
                {
                    success = this.AddDistinct(item, true);
                }
            }
            return success;
        }

        /// <summary>
        /// 追加ボタンクリック用
        /// ツリーノードのコレクション分追加する
        /// </summary>
        private bool NodeAdd(TreeNodeCollection nodes)
        {
            bool success = false;
            foreach (TreeNode item in nodes)
            {
                if (item.Nodes != null)
                {
                    bool res = false;
                    if (item.Nodes.Count.Equals(0))
                    {
                        res = this.NodeAdd(item);
                    }
                    else
                    {
                        res = this.NodeAdd(item.Nodes);
                    }
                    if (res)
                    {
                        //一つでもTrueが設定されたら、Trueを返す
                        success = true;
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Linear search by ETLItem.Equals; lvItem receives the first matching row, or null when
        /// there is none.
        /// </summary>
        private bool IsMulti(ReportETLConfigure.ETL.ETLItem item, out ListViewItem lvItem)
        {
            bool hit = false;
            lvItem = null;
            if (this.listViewMonitorItem.Items != null)
            {
                foreach (ListViewItem i in this.listViewMonitorItem.Items)
                {
                    if (i.Tag != null)
                    {
                        ReportETLConfigure.ETL.ETLItem etlItem = (ReportETLConfigure.ETL.ETLItem)i.Tag;
                        if ((etlItem != null) && (etlItem.Equals(item)))
                        {
                            hit = true;
                            lvItem = i;
                            break;
                        }
                    }
                }
            }
            return hit;
        }

        /// <summary>
        /// 監視オブジェクトの重複チェックを行う
        /// </summary>
        private bool AddDistinct(ReportETLConfigure.ETL.ETLItem item, bool selectControl = false)
        {
            ListViewItem lvItem;
            if (IsMulti(item, out lvItem))
            {
                //trueの場合既に存在する
                this.selectedOff();
                lvItem.Selected = true;
                return false;
            }
            else
            {
                //falseの場合新規項目
                Add(item, selectControl);
                return true;
            }
        }

        /// <summary>
        /// 監視オブジェクトを追加する
        /// </summary>
        private void Add(ReportETLConfigure.ETL.ETLItem item, bool selectControl = false)
        {
            // Column order is table name (the editable label), then kind, object and value,
            // matching the column headers.
            ListViewItem lvItem = new ListViewItem();
            lvItem.Checked = false;
            lvItem.Tag = item;
            lvItem.Text = item.Name;
            lvItem.SubItems.Add(item.ListViewItemKind);
            lvItem.SubItems.Add(item.ListViewItemObject);
            lvItem.SubItems.Add(item.ListViewItemValue);
            if (selectControl)
            {
                // When selectControl is true, the earlier selection is cleared first so that only
                // the new row is highlighted.
                this.selectedOff();
                this.setSelected(ref lvItem, true);
            }
            this.listViewMonitorItem.Items.Add(lvItem);
        }

        /// <summary>
        /// Selecting a tree leaf that is already listed tints its row AliceBlue. A tint is used
        /// because the list does not have focus, and listViewMonitorItem_Enter clears it again.
        /// </summary>
        private void treeViewMonitorItem_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node != null)
            {
                ReportETLConfigure.ETL.ETLItem etlItem = e.Node.Tag as ReportETLConfigure.ETL.ETLItem;
                if (etlItem != null)
                {
                    //リストビューの選択状況を外す
                    this.selectedColorOff();
                    ListViewItem lvItem;
                    //同じアイテムが存在する場合、リストビュー選択状況を変更する
                    if (this.IsMulti(etlItem, out lvItem))
                    {
                        this.setSelectedColor(ref lvItem, true);
                    }
                }
            }
        }

        private void setSelectedColor(ref ListViewItem lvi, bool selected)
        {
            if (selected)
            {
                // AliceBlue marks a highlighted row and White resets it; no other colours are
                // used.
                lvi.BackColor = System.Drawing.Color.AliceBlue;
            }
            else
            {
                lvi.BackColor = System.Drawing.Color.White;
            }
        }

        /// <summary>
        /// Keeps the tint and the real selection state in step.
        /// </summary>
        private void setSelected(ref ListViewItem lvi, bool selected)
        {
            this.setSelectedColor(ref lvi, selected);
            lvi.Selected = selected;
        }

        private void comboBoxSamplingInterval_SelectedIndexChanged(object sender, EventArgs e)
        {
            int index = this.comboBoxSamplingInterval.SelectedIndex;

            // The items are the boxed ints from samplingIntervals, so ToString gives plain digits
            // such as "12" for ToInt to parse.
            string item = this.comboBoxSamplingInterval.Items[index].ToString();

            int result = 0;
            if (item.ToInt(out result))
            {
                this.SamplingIntervalHour = result;
            }
        }

        /// <summary>
        /// 画面クローズ処理
        /// </summary>
        private void FormShowArchiveItems_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Unless Prev or Next allowed the close, the user is asked through WizardSeqAction.
            // Any answer other than Cancel stops the close, and the form stays open.
            if (!this.canClose)
            {
                this.DialogResult = WizardSeqAction.CancelButtonClick(this);
                if (this.DialogResult != DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// リストビュー選択状態解除処理
        /// </summary>
        private void listViewMonitorItem_Enter(object sender, EventArgs e)
        {
            // Removes the tint left by treeViewMonitorItem_AfterSelect once the list has focus, so
            // it cannot be mistaken for a selection.
            selectedColorOff();
        }

        /// <summary>
        ///  リストビューの選択状況を外す
        /// </summary>
        private void selectedColorOff()
        {
            // Resets the tint on every row without changing the selection.
            this.listViewMonitorItem.BeginUpdate();
            foreach (var lvi in this.listViewMonitorItem.Items)
            {
                ListViewItem i = (ListViewItem)lvi;
                this.setSelectedColor(ref i, false);
            }
            this.listViewMonitorItem.EndUpdate();
        }

        /// <summary>
        /// リストビューの選択状況を外す
        /// </summary>
        private void selectedOff()
        {
            // Clears both the selection and the tint of the selected rows. The update is wrapped
            // in BeginUpdate so the rows are repainted only once.
            if (!(this.listViewMonitorItem.SelectedItems.Count.Equals(0)))
            {
                this.listViewMonitorItem.BeginUpdate();

                foreach (ListViewItem i in this.listViewMonitorItem.SelectedItems)
                {
                    if (i != null)
                    {
                        ListViewItem k = i;
                        this.setSelected(ref k, false);
                    }
                }
                this.listViewMonitorItem.EndUpdate();
            }
        }
        #endregion
    }
}
