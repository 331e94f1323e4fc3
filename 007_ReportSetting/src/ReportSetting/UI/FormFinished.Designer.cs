namespace ReportSetting.UI {
    partial class FormFinished {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormFinished));
            this.labelExpirationDate = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.panelButton = new System.Windows.Forms.Panel();
            this.buttonNext = new System.Windows.Forms.Button();
            this.labelTitle = new System.Windows.Forms.Label();
            this.pictureBoxSideImage = new System.Windows.Forms.PictureBox();
            this.panelMain = new System.Windows.Forms.Panel();
            this.checkBoxKickTaskSche = new System.Windows.Forms.CheckBox();
            this.pictureBoxMainIcon = new System.Windows.Forms.PictureBox();
            this.panelButton.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSideImage)).BeginInit();
            this.panelMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMainIcon)).BeginInit();
            this.SuspendLayout();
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
            // panelButton
            // 
            this.panelButton.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelButton.Controls.Add(this.labelExpirationDate);
            this.panelButton.Controls.Add(this.labelVersion);
            this.panelButton.Controls.Add(this.buttonNext);
            this.panelButton.Location = new System.Drawing.Point(-1, 379);
            this.panelButton.Name = "panelButton";
            this.panelButton.Size = new System.Drawing.Size(767, 44);
            this.panelButton.TabIndex = 5;
            // 
            // buttonNext
            // 
            this.buttonNext.Location = new System.Drawing.Point(528, 10);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Size = new System.Drawing.Size(100, 20);
            this.buttonNext.TabIndex = 90;
            this.buttonNext.Text = "完了(&F) ";
            this.buttonNext.UseVisualStyleBackColor = true;
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.labelTitle.Location = new System.Drawing.Point(202, 8);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(425, 19);
            this.labelTitle.TabIndex = 2;
            this.labelTitle.Text = "BOM 7.0 レポートデータベース設定が完了しました。";
            // 
            // pictureBoxSideImage
            // 
            this.pictureBoxSideImage.Image = ReportSetting.Properties.Resources.SideImage;
            this.pictureBoxSideImage.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxSideImage.Name = "pictureBoxSideImage";
            this.pictureBoxSideImage.Size = new System.Drawing.Size(196, 377);
            this.pictureBoxSideImage.TabIndex = 0;
            this.pictureBoxSideImage.TabStop = false;
            // 
            // panelMain
            // 
            this.panelMain.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.panelMain.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelMain.Controls.Add(this.checkBoxKickTaskSche);
            this.panelMain.Controls.Add(this.labelTitle);
            this.panelMain.Controls.Add(this.pictureBoxMainIcon);
            this.panelMain.Controls.Add(this.pictureBoxSideImage);
            this.panelMain.Location = new System.Drawing.Point(-1, -1);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(767, 382);
            this.panelMain.TabIndex = 4;
            // 
            // checkBoxKickTaskSche
            // 
            this.checkBoxKickTaskSche.AutoSize = true;
            this.checkBoxKickTaskSche.Location = new System.Drawing.Point(226, 106);
            this.checkBoxKickTaskSche.Name = "checkBoxKickTaskSche";
            this.checkBoxKickTaskSche.Size = new System.Drawing.Size(155, 16);
            this.checkBoxKickTaskSche.TabIndex = 3;
            this.checkBoxKickTaskSche.Text = "タスクスケジューラを起動する";
            this.checkBoxKickTaskSche.UseVisualStyleBackColor = true;
            // 
            // pictureBoxMainIcon
            // 
            this.pictureBoxMainIcon.BackColor = System.Drawing.Color.White;
            this.pictureBoxMainIcon.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxMainIcon.Image")));
            this.pictureBoxMainIcon.Location = new System.Drawing.Point(107, 24);
            this.pictureBoxMainIcon.Name = "pictureBoxMainIcon";
            this.pictureBoxMainIcon.Size = new System.Drawing.Size(64, 64);
            this.pictureBoxMainIcon.TabIndex = 1;
            this.pictureBoxMainIcon.TabStop = false;
            // 
            // FormFinished
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(766, 421);
            this.Controls.Add(this.panelButton);
            this.Controls.Add(this.panelMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "FormFinished";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "BOM 7.0 レポートデータベース設定ウィザード";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormFinished_FormClosing);
            this.panelButton.ResumeLayout(false);
            this.panelButton.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSideImage)).EndInit();
            this.panelMain.ResumeLayout(false);
            this.panelMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMainIcon)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label labelExpirationDate;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.Panel panelButton;
        private System.Windows.Forms.Button buttonNext;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.PictureBox pictureBoxSideImage;
        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.PictureBox pictureBoxMainIcon;
        private System.Windows.Forms.CheckBox checkBoxKickTaskSche;
    }
}
