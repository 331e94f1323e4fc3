namespace BomEasySettingWizard
{
    partial class SaveControl
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnBomInstaller = new System.Windows.Forms.Button();
            this.textBoxBomInstaller = new System.Windows.Forms.TextBox();
            this.labelBomInstaller = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnRef = new System.Windows.Forms.Button();
            this.textBoxSavePath = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnBomInstaller);
            this.groupBox1.Controls.Add(this.textBoxBomInstaller);
            this.groupBox1.Controls.Add(this.labelBomInstaller);
            this.groupBox1.Location = new System.Drawing.Point(11, 5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(473, 75);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "BOMインストーラー指定";
            // 
            // btnBomInstaller
            // 
            this.btnBomInstaller.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBomInstaller.Location = new System.Drawing.Point(392, 35);
            this.btnBomInstaller.Name = "btnBomInstaller";
            this.btnBomInstaller.Size = new System.Drawing.Size(75, 23);
            this.btnBomInstaller.TabIndex = 5;
            this.btnBomInstaller.Text = "参照(&S)...";
            this.btnBomInstaller.UseVisualStyleBackColor = true;
            this.btnBomInstaller.Click += new System.EventHandler(this.btnBomInstaller_Click);
            // 
            // textBoxBomInstaller
            // 
            this.textBoxBomInstaller.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxBomInstaller.Location = new System.Drawing.Point(9, 39);
            this.textBoxBomInstaller.MaxLength = 260;
            this.textBoxBomInstaller.Name = "textBoxBomInstaller";
            this.textBoxBomInstaller.Size = new System.Drawing.Size(370, 19);
            this.textBoxBomInstaller.TabIndex = 4;
            // 
            // labelBomInstaller
            // 
            this.labelBomInstaller.AutoSize = true;
            this.labelBomInstaller.Location = new System.Drawing.Point(7, 24);
            this.labelBomInstaller.Name = "labelBomInstaller";
            this.labelBomInstaller.Size = new System.Drawing.Size(214, 12);
            this.labelBomInstaller.TabIndex = 3;
            this.labelBomInstaller.Text = "BOMインストーラーのパスを指定してください。";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btnRef);
            this.groupBox2.Controls.Add(this.textBoxSavePath);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Location = new System.Drawing.Point(11, 97);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(473, 100);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "BOMかんたん設定ファイル保存先指定";
            // 
            // btnRef
            // 
            this.btnRef.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRef.Location = new System.Drawing.Point(392, 44);
            this.btnRef.Name = "btnRef";
            this.btnRef.Size = new System.Drawing.Size(75, 23);
            this.btnRef.TabIndex = 5;
            this.btnRef.Text = "参照(&R)...";
            this.btnRef.UseVisualStyleBackColor = true;
            this.btnRef.Click += new System.EventHandler(this.btnRef_Click);
            // 
            // textBoxSavePath
            // 
            this.textBoxSavePath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxSavePath.Location = new System.Drawing.Point(9, 46);
            this.textBoxSavePath.MaxLength = 260;
            this.textBoxSavePath.Name = "textBoxSavePath";
            this.textBoxSavePath.Size = new System.Drawing.Size(369, 19);
            this.textBoxSavePath.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(284, 12);
            this.label1.TabIndex = 3;
            this.label1.Text = "BOMかんたん設定ファイルの保存先パスを入力してください。";
            // 
            // SaveControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "SaveControl";
            this.Size = new System.Drawing.Size(493, 414);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnBomInstaller;
        private System.Windows.Forms.TextBox textBoxBomInstaller;
        private System.Windows.Forms.Label labelBomInstaller;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btnRef;
        private System.Windows.Forms.TextBox textBoxSavePath;
        private System.Windows.Forms.Label label1;
    }
}
