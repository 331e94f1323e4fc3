namespace BomEasySettingWizard
{
    partial class CompleteControl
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
            this.labelCompleteMessage = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // labelCompleteMessage
            // 
            this.labelCompleteMessage.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.labelCompleteMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelCompleteMessage.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.labelCompleteMessage.Location = new System.Drawing.Point(0, 0);
            this.labelCompleteMessage.Multiline = true;
            this.labelCompleteMessage.Name = "labelCompleteMessage";
            this.labelCompleteMessage.ReadOnly = true;
            this.labelCompleteMessage.Size = new System.Drawing.Size(493, 414);
            this.labelCompleteMessage.TabIndex = 1;
            this.labelCompleteMessage.TabStop = false;
            this.labelCompleteMessage.Text = "出力が正常に完了しました。";
            // 
            // CompleteControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelCompleteMessage);
            this.Name = "CompleteControl";
            this.Size = new System.Drawing.Size(493, 414);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox labelCompleteMessage;
    }
}
