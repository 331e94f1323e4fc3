namespace BomEasySettingWizard
{
    partial class LoadControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナーで生成されたコード

        private void InitializeComponent()
        {
            this.radioInit = new System.Windows.Forms.RadioButton();
            this.radioExisting = new System.Windows.Forms.RadioButton();
            this.groupBoxExisting = new System.Windows.Forms.GroupBox();
            this.btnRef = new System.Windows.Forms.Button();
            this.textPath = new System.Windows.Forms.TextBox();
            this.labelDescription = new System.Windows.Forms.Label();
            this.groupBoxExisting.SuspendLayout();
            this.SuspendLayout();
            // 
            // radioInit
            // 
            this.radioInit.AutoSize = true;
            this.radioInit.Checked = true;
            this.radioInit.Location = new System.Drawing.Point(23, 21);
            this.radioInit.Name = "radioInit";
            this.radioInit.Size = new System.Drawing.Size(62, 16);
            this.radioInit.TabIndex = 0;
            this.radioInit.TabStop = true;
            this.radioInit.Text = "新規(&S)";
            this.radioInit.UseVisualStyleBackColor = true;
            this.radioInit.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
            // 
            // radioExisting
            // 
            this.radioExisting.AutoSize = true;
            this.radioExisting.Location = new System.Drawing.Point(23, 45);
            this.radioExisting.Name = "radioExisting";
            this.radioExisting.Size = new System.Drawing.Size(63, 16);
            this.radioExisting.TabIndex = 0;
            this.radioExisting.Text = "既存(&O)";
            this.radioExisting.UseVisualStyleBackColor = true;
            this.radioExisting.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
            // 
            // groupBoxExisting
            // 
            this.groupBoxExisting.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxExisting.Controls.Add(this.btnRef);
            this.groupBoxExisting.Controls.Add(this.textPath);
            this.groupBoxExisting.Controls.Add(this.labelDescription);
            this.groupBoxExisting.Location = new System.Drawing.Point(27, 47);
            this.groupBoxExisting.Name = "groupBoxExisting";
            this.groupBoxExisting.Size = new System.Drawing.Size(430, 65);
            this.groupBoxExisting.TabIndex = 1;
            this.groupBoxExisting.TabStop = false;
            // 
            // btnRef
            // 
            this.btnRef.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRef.Enabled = false;
            this.btnRef.Location = new System.Drawing.Point(346, 35);
            this.btnRef.Name = "btnRef";
            this.btnRef.Size = new System.Drawing.Size(75, 23);
            this.btnRef.TabIndex = 2;
            this.btnRef.Text = "参照(&R)...";
            this.btnRef.UseVisualStyleBackColor = true;
            this.btnRef.Click += new System.EventHandler(this.btnRef_Click);
            // 
            // textPath
            // 
            this.textPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textPath.Enabled = false;
            this.textPath.Location = new System.Drawing.Point(9, 37);
            this.textPath.MaxLength = 260;
            this.textPath.Name = "textPath";
            this.textPath.Size = new System.Drawing.Size(331, 19);
            this.textPath.TabIndex = 1;
            // 
            // labelDescription
            // 
            this.labelDescription.AutoSize = true;
            this.labelDescription.Enabled = false;
            this.labelDescription.Location = new System.Drawing.Point(7, 21);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(369, 12);
            this.labelDescription.TabIndex = 0;
            this.labelDescription.Text = "変更したいBOMかんたん設定ファイルが存在するフォルダーを選択してください。";
            // 
            // LoadControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.radioExisting);
            this.Controls.Add(this.radioInit);
            this.Controls.Add(this.groupBoxExisting);
            this.Name = "LoadControl";
            this.Size = new System.Drawing.Size(493, 414);
            this.groupBoxExisting.ResumeLayout(false);
            this.groupBoxExisting.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.RadioButton radioInit;
        private System.Windows.Forms.RadioButton radioExisting;
        private System.Windows.Forms.GroupBox groupBoxExisting;
        private System.Windows.Forms.Button btnRef;
        private System.Windows.Forms.TextBox textPath;
        private System.Windows.Forms.Label labelDescription;
    }
}
