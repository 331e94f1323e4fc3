namespace ReportSetting.UI
{
    using ReportSetting.Properties;

    partial class FormShowArchiveItems
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel panelButton;
        private System.Windows.Forms.Label labelExpirationDate;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonNext;
        private System.Windows.Forms.Button buttonPrev;
        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.PictureBox pictureBoxMainIcon;
        private System.Windows.Forms.Label labelNote1;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.ComboBox comboBoxSelectInstance;
        private System.Windows.Forms.ListView listViewMonitorItem;
        private System.Windows.Forms.ColumnHeader columnHeaderWatchKind;
        private System.Windows.Forms.ColumnHeader columnHeaderWatchObject;
        private System.Windows.Forms.TreeView treeViewMonitorItem;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Button buttonDel;
        private System.Windows.Forms.ColumnHeader columnHeaderWatchValName;
        private System.Windows.Forms.ColumnHeader columnHeaderTableName;
        private System.Windows.Forms.ComboBox comboBoxSamplingInterval;
        private System.Windows.Forms.Label label1;

        /// <summary>
        /// 使用されているリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// このメソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("ノード0");
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormShowArchiveItems));
            this.panelButton = new System.Windows.Forms.Panel();
            this.labelExpirationDate = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonNext = new System.Windows.Forms.Button();
            this.buttonPrev = new System.Windows.Forms.Button();
            this.panelMain = new System.Windows.Forms.Panel();
            this.pictureBoxMainIcon = new System.Windows.Forms.PictureBox();
            this.labelNote1 = new System.Windows.Forms.Label();
            this.labelTitle = new System.Windows.Forms.Label();
            this.comboBoxSelectInstance = new System.Windows.Forms.ComboBox();
            this.listViewMonitorItem = new System.Windows.Forms.ListView();
            this.columnHeaderTableName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderWatchKind = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderWatchObject = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderWatchValName = new System.Windows.Forms.ColumnHeader();
            this.treeViewMonitorItem = new System.Windows.Forms.TreeView();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonDel = new System.Windows.Forms.Button();
            this.comboBoxSamplingInterval = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.panelButton.SuspendLayout();
            this.panelMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMainIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // panelButton
            // 
            this.panelButton.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelButton.Controls.Add(this.labelExpirationDate);
            this.panelButton.Controls.Add(this.labelVersion);
            this.panelButton.Controls.Add(this.buttonCancel);
            this.panelButton.Controls.Add(this.buttonNext);
            this.panelButton.Controls.Add(this.buttonPrev);
            this.panelButton.Location = new System.Drawing.Point(-1, 379);
            this.panelButton.Name = "panelButton";
            this.panelButton.Size = new System.Drawing.Size(767, 44);
            this.panelButton.TabIndex = 60;
            // 
            // labelExpirationDate
            // 
            this.labelExpirationDate.AutoSize = true;
            this.labelExpirationDate.Location = new System.Drawing.Point(13, 21);
            this.labelExpirationDate.Name = "labelExpirationDate";
            this.labelExpirationDate.Size = new System.Drawing.Size(123, 12);
            this.labelExpirationDate.TabIndex = 101;
            this.labelExpirationDate.Text = "有効期限 yyyy/MM/dd";
            // 
            // labelVersion
            // 
            this.labelVersion.AutoSize = true;
            this.labelVersion.Location = new System.Drawing.Point(13, 10);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(126, 12);
            this.labelVersion.TabIndex = 3;
            this.labelVersion.Text = "Version 5.0.2.0 (評価版)";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(648, 10);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(100, 20);
            this.buttonCancel.TabIndex = 100;
            this.buttonCancel.Text = "キャンセル";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonNext
            // 
            this.buttonNext.Location = new System.Drawing.Point(528, 10);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Size = new System.Drawing.Size(100, 20);
            this.buttonNext.TabIndex = 90;
            this.buttonNext.Text = "次へ(&N) >";
            this.buttonNext.UseVisualStyleBackColor = true;
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            // 
            // buttonPrev
            // 
            this.buttonPrev.Location = new System.Drawing.Point(428, 10);
            this.buttonPrev.Name = "buttonPrev";
            this.buttonPrev.Size = new System.Drawing.Size(100, 20);
            this.buttonPrev.TabIndex = 80;
            this.buttonPrev.Text = "< 戻る(&B)";
            this.buttonPrev.UseVisualStyleBackColor = true;
            this.buttonPrev.Click += new System.EventHandler(this.buttonPrev_Click);
            // 
            // panelMain
            // 
            this.panelMain.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.panelMain.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelMain.Controls.Add(this.pictureBoxMainIcon);
            this.panelMain.Controls.Add(this.labelNote1);
            this.panelMain.Controls.Add(this.labelTitle);
            this.panelMain.Location = new System.Drawing.Point(-1, -1);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(767, 80);
            this.panelMain.TabIndex = 7;
            // 
            // pictureBoxMainIcon
            // 
            this.pictureBoxMainIcon.BackColor = System.Drawing.Color.White;
            this.pictureBoxMainIcon.Image = global::ReportSetting.Properties.Resources.MainIcon1;
            this.pictureBoxMainIcon.Location = new System.Drawing.Point(696, 7);
            this.pictureBoxMainIcon.Name = "pictureBoxMainIcon";
            this.pictureBoxMainIcon.Size = new System.Drawing.Size(64, 64);
            this.pictureBoxMainIcon.TabIndex = 507;
            this.pictureBoxMainIcon.TabStop = false;
            // 
            // labelNote1
            // 
            this.labelNote1.Location = new System.Drawing.Point(29, 31);
            this.labelNote1.Name = "labelNote1";
            this.labelNote1.Size = new System.Drawing.Size(480, 36);
            this.labelNote1.TabIndex = 4;
            this.labelNote1.Text = "レポートデータベースに出力する監視項目および出力テーブル名を設定し、[次へ]をクリックして" +
    "ください。";
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.labelTitle.Location = new System.Drawing.Point(11, 8);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(89, 19);
            this.labelTitle.TabIndex = 2;
            this.labelTitle.Text = "出力設定";
            // 
            // comboBoxSelectInstance
            // 
            this.comboBoxSelectInstance.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSelectInstance.FormattingEnabled = true;
            this.comboBoxSelectInstance.Location = new System.Drawing.Point(6, 85);
            this.comboBoxSelectInstance.Name = "comboBoxSelectInstance";
            this.comboBoxSelectInstance.Size = new System.Drawing.Size(273, 20);
            this.comboBoxSelectInstance.TabIndex = 8;
            this.comboBoxSelectInstance.SelectionChangeCommitted += new System.EventHandler(this.comboBoxSelectInstance_SelectionChangeCommitted);
            // 
            // listViewMonitorItem
            // 
            this.listViewMonitorItem.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderTableName,
            this.columnHeaderWatchKind,
            this.columnHeaderWatchObject,
            this.columnHeaderWatchValName});
            this.listViewMonitorItem.FullRowSelect = true;
            this.listViewMonitorItem.GridLines = true;
            this.listViewMonitorItem.LabelEdit = true;
            this.listViewMonitorItem.Location = new System.Drawing.Point(285, 85);
            this.listViewMonitorItem.Name = "listViewMonitorItem";
            this.listViewMonitorItem.Size = new System.Drawing.Size(476, 259);
            this.listViewMonitorItem.TabIndex = 10;
            this.listViewMonitorItem.UseCompatibleStateImageBehavior = false;
            this.listViewMonitorItem.View = System.Windows.Forms.View.Details;
            this.listViewMonitorItem.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listViewMonitorItem_AfterLabelEdit);
            this.listViewMonitorItem.Enter += new System.EventHandler(this.listViewMonitorItem_Enter);
            // 
            // columnHeaderTableName
            // 
            this.columnHeaderTableName.Text = "出力テーブル名";
            this.columnHeaderTableName.Width = 140;
            // 
            // columnHeaderWatchKind
            // 
            this.columnHeaderWatchKind.Text = "監視種別";
            this.columnHeaderWatchKind.Width = 70;
            // 
            // columnHeaderWatchObject
            // 
            this.columnHeaderWatchObject.Text = "監視オブジェクト";
            this.columnHeaderWatchObject.Width = 125;
            // 
            // columnHeaderWatchValName
            // 
            this.columnHeaderWatchValName.Text = "監視値名";
            this.columnHeaderWatchValName.Width = 125;
            // 
            // treeViewMonitorItem
            // 
            this.treeViewMonitorItem.Location = new System.Drawing.Point(6, 108);
            this.treeViewMonitorItem.Name = "treeViewMonitorItem";
            treeNode1.Name = "InstanceName";
            treeNode1.Text = "ノード0";
            this.treeViewMonitorItem.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode1});
            this.treeViewMonitorItem.Size = new System.Drawing.Size(273, 236);
            this.treeViewMonitorItem.TabIndex = 9;
            this.treeViewMonitorItem.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewMonitorItem_AfterSelect);
            // 
            // buttonAdd
            // 
            this.buttonAdd.Location = new System.Drawing.Point(194, 350);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(85, 23);
            this.buttonAdd.TabIndex = 11;
            this.buttonAdd.Text = "追加";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // buttonDel
            // 
            this.buttonDel.Location = new System.Drawing.Point(649, 350);
            this.buttonDel.Name = "buttonDel";
            this.buttonDel.Size = new System.Drawing.Size(100, 23);
            this.buttonDel.TabIndex = 13;
            this.buttonDel.Text = "削除";
            this.buttonDel.UseVisualStyleBackColor = true;
            this.buttonDel.Click += new System.EventHandler(this.buttonDel_Click);
            // 
            // comboBoxSamplingInterval
            // 
            this.comboBoxSamplingInterval.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSamplingInterval.FormatString = "00時間";
            this.comboBoxSamplingInterval.FormattingEnabled = true;
            this.comboBoxSamplingInterval.Location = new System.Drawing.Point(548, 352);
            this.comboBoxSamplingInterval.Name = "comboBoxSamplingInterval";
            this.comboBoxSamplingInterval.Size = new System.Drawing.Size(81, 20);
            this.comboBoxSamplingInterval.TabIndex = 12;
            this.comboBoxSamplingInterval.SelectedIndexChanged += new System.EventHandler(this.comboBoxSamplingInterval_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(389, 355);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(140, 12);
            this.label1.TabIndex = 68;
            this.label1.Text = "監視結果のサンプリング周期";
            // 
            // FormShowArchiveItems
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(766, 421);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboBoxSamplingInterval);
            this.Controls.Add(this.buttonDel);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.listViewMonitorItem);
            this.Controls.Add(this.comboBoxSelectInstance);
            this.Controls.Add(this.treeViewMonitorItem);
            this.Controls.Add(this.panelMain);
            this.Controls.Add(this.panelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "FormShowArchiveItems";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "BOM 7.0 レポートデータベース設定ウィザード";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormShowArchiveItems_FormClosing);
            this.Shown += new System.EventHandler(this.FormShowArchiveItems_Shown);
            this.panelButton.ResumeLayout(false);
            this.panelButton.PerformLayout();
            this.panelMain.ResumeLayout(false);
            this.panelMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMainIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
