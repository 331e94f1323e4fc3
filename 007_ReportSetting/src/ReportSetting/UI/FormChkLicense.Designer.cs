namespace ReportSetting.UI {
    partial class FormChkLicense {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormChkLicense));
            this.labelExpirationDate = new System.Windows.Forms.Label();
            this.buttonClear = new System.Windows.Forms.Button();
            this.labelVersion = new System.Windows.Forms.Label();
            this.textBoxLicense5 = new System.Windows.Forms.TextBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.panelMain = new System.Windows.Forms.Panel();
            this.pictureBoxMainIcon = new System.Windows.Forms.PictureBox();
            this.labelNote1 = new System.Windows.Forms.Label();
            this.labelTitle = new System.Windows.Forms.Label();
            this.textBoxLicense4 = new System.Windows.Forms.TextBox();
            this.textBoxLicense3 = new System.Windows.Forms.TextBox();
            this.textBoxLicense2 = new System.Windows.Forms.TextBox();
            this.textBoxLicense1 = new System.Windows.Forms.TextBox();
            this.buttonPrev = new System.Windows.Forms.Button();
            this.panelButton = new System.Windows.Forms.Panel();
            this.buttonNext = new System.Windows.Forms.Button();
            this.labelLicenseKey = new System.Windows.Forms.Label();
            this.panelMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMainIcon)).BeginInit();
            this.panelButton.SuspendLayout();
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
            // buttonClear
            // 
            this.buttonClear.Location = new System.Drawing.Point(534, 184);
            this.buttonClear.Name = "buttonClear";
            this.buttonClear.Size = new System.Drawing.Size(64, 20);
            this.buttonClear.TabIndex = 59;
            this.buttonClear.Text = "クリア(&C)";
            this.buttonClear.UseVisualStyleBackColor = true;
            this.buttonClear.Click += new System.EventHandler(this.buttonClear_Click);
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
            // textBoxLicense5
            // 
            this.textBoxLicense5.Location = new System.Drawing.Point(464, 184);
            this.textBoxLicense5.MaxLength = 5;
            this.textBoxLicense5.Name = "textBoxLicense5";
            this.textBoxLicense5.Size = new System.Drawing.Size(64, 19);
            this.textBoxLicense5.TabIndex = 58;
            this.textBoxLicense5.TextChanged += new System.EventHandler(this.textBoxLicense5_TextChanged);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(653, 10);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(100, 20);
            this.buttonCancel.TabIndex = 100;
            this.buttonCancel.Text = "キャンセル";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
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
            this.panelMain.Size = new System.Drawing.Size(768, 80);
            this.panelMain.TabIndex = 51;
            // 
            // pictureBoxMainIcon
            // 
            this.pictureBoxMainIcon.BackColor = System.Drawing.Color.White;
            this.pictureBoxMainIcon.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxMainIcon.Image")));
            this.pictureBoxMainIcon.Location = new System.Drawing.Point(697, 3);
            this.pictureBoxMainIcon.Name = "pictureBoxMainIcon";
            this.pictureBoxMainIcon.Size = new System.Drawing.Size(64, 64);
            this.pictureBoxMainIcon.TabIndex = 122;
            this.pictureBoxMainIcon.TabStop = false;
            // 
            // labelNote1
            // 
            this.labelNote1.Location = new System.Drawing.Point(29, 31);
            this.labelNote1.Name = "labelNote1";
            this.labelNote1.Size = new System.Drawing.Size(480, 36);
            this.labelNote1.TabIndex = 4;
            this.labelNote1.Text = "レポートオプションの正規ライセンスキーを入力してください。\r\nライセンスキーの入力を省略して[次へ]をクリックした場合、評価版(30日間有効)として動作します。\r\nこの画面は製品版ライセンスキーを入力すると表示されなくなります。";
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.labelTitle.Location = new System.Drawing.Point(11, 8);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(126, 19);
            this.labelTitle.TabIndex = 2;
            this.labelTitle.Text = "ライセンス認証";
            // 
            // textBoxLicense4
            // 
            this.textBoxLicense4.Location = new System.Drawing.Point(394, 184);
            this.textBoxLicense4.MaxLength = 5;
            this.textBoxLicense4.Name = "textBoxLicense4";
            this.textBoxLicense4.Size = new System.Drawing.Size(64, 19);
            this.textBoxLicense4.TabIndex = 57;
            this.textBoxLicense4.TextChanged += new System.EventHandler(this.textBoxLicense4_TextChanged);
            // 
            // textBoxLicense3
            // 
            this.textBoxLicense3.Location = new System.Drawing.Point(324, 184);
            this.textBoxLicense3.MaxLength = 5;
            this.textBoxLicense3.Name = "textBoxLicense3";
            this.textBoxLicense3.Size = new System.Drawing.Size(64, 19);
            this.textBoxLicense3.TabIndex = 56;
            this.textBoxLicense3.TextChanged += new System.EventHandler(this.textBoxLicense3_TextChanged);
            // 
            // textBoxLicense2
            // 
            this.textBoxLicense2.Location = new System.Drawing.Point(254, 184);
            this.textBoxLicense2.MaxLength = 5;
            this.textBoxLicense2.Name = "textBoxLicense2";
            this.textBoxLicense2.Size = new System.Drawing.Size(64, 19);
            this.textBoxLicense2.TabIndex = 55;
            this.textBoxLicense2.TextChanged += new System.EventHandler(this.textBoxLicense2_TextChanged);
            // 
            // textBoxLicense1
            // 
            this.textBoxLicense1.Location = new System.Drawing.Point(184, 184);
            this.textBoxLicense1.MaxLength = 25;
            this.textBoxLicense1.Name = "textBoxLicense1";
            this.textBoxLicense1.Size = new System.Drawing.Size(64, 19);
            this.textBoxLicense1.TabIndex = 54;
            this.textBoxLicense1.TextChanged += new System.EventHandler(this.textBoxLicense1_TextChanged);
            // 
            // buttonPrev
            // 
            this.buttonPrev.Location = new System.Drawing.Point(433, 10);
            this.buttonPrev.Name = "buttonPrev";
            this.buttonPrev.Size = new System.Drawing.Size(100, 20);
            this.buttonPrev.TabIndex = 80;
            this.buttonPrev.Text = "< 戻る(&B)";
            this.buttonPrev.UseVisualStyleBackColor = true;
            this.buttonPrev.Click += new System.EventHandler(this.buttonPrev_Click);
            // 
            // panelButton
            // 
            this.panelButton.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelButton.Controls.Add(this.labelExpirationDate);
            this.panelButton.Controls.Add(this.labelVersion);
            this.panelButton.Controls.Add(this.buttonCancel);
            this.panelButton.Controls.Add(this.buttonNext);
            this.panelButton.Controls.Add(this.buttonPrev);
            this.panelButton.Location = new System.Drawing.Point(-1, 378);
            this.panelButton.Name = "panelButton";
            this.panelButton.Size = new System.Drawing.Size(768, 44);
            this.panelButton.TabIndex = 52;
            // 
            // buttonNext
            // 
            this.buttonNext.Location = new System.Drawing.Point(533, 10);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Size = new System.Drawing.Size(100, 20);
            this.buttonNext.TabIndex = 90;
            this.buttonNext.Text = "次へ(&N) >";
            this.buttonNext.UseVisualStyleBackColor = true;
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            // 
            // labelLicenseKey
            // 
            this.labelLicenseKey.AutoSize = true;
            this.labelLicenseKey.Location = new System.Drawing.Point(184, 170);
            this.labelLicenseKey.Name = "labelLicenseKey";
            this.labelLicenseKey.Size = new System.Drawing.Size(84, 12);
            this.labelLicenseKey.TabIndex = 53;
            this.labelLicenseKey.Text = "ライセンスキー(&L)";
            // 
            // FormChkLicense
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(766, 421);
            this.Controls.Add(this.buttonClear);
            this.Controls.Add(this.textBoxLicense5);
            this.Controls.Add(this.panelMain);
            this.Controls.Add(this.textBoxLicense4);
            this.Controls.Add(this.textBoxLicense3);
            this.Controls.Add(this.textBoxLicense2);
            this.Controls.Add(this.textBoxLicense1);
            this.Controls.Add(this.panelButton);
            this.Controls.Add(this.labelLicenseKey);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "FormChkLicense";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "BOM 7.0 レポートデータベース設定ウィザード";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormChkLicense_FormClosing);
            this.Shown += new System.EventHandler(this.FormChkLicense_Shown);
            this.panelMain.ResumeLayout(false);
            this.panelMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMainIcon)).EndInit();
            this.panelButton.ResumeLayout(false);
            this.panelButton.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label labelExpirationDate;
        private System.Windows.Forms.Button buttonClear;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.TextBox textBoxLicense5;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.PictureBox pictureBoxMainIcon;
        private System.Windows.Forms.Label labelNote1;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.TextBox textBoxLicense4;
        private System.Windows.Forms.TextBox textBoxLicense3;
        private System.Windows.Forms.TextBox textBoxLicense2;
        private System.Windows.Forms.TextBox textBoxLicense1;
        private System.Windows.Forms.Button buttonPrev;
        private System.Windows.Forms.Panel panelButton;
        private System.Windows.Forms.Button buttonNext;
        private System.Windows.Forms.Label labelLicenseKey;
    }
}
