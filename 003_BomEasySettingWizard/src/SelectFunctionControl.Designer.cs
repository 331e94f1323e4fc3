namespace BomEasySettingWizard
{
    partial class SelectFunctionControl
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
            this.components = new System.ComponentModel.Container();
            this.treeFunction = new SmartSolutions.Controls.TriStateTreeView();
            this.SuspendLayout();
            // 
            // treeFunction
            // 
            this.treeFunction.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeFunction.CheckedImageIndex = -1;
            this.treeFunction.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            this.treeFunction.IndeterminateImageIndex = -1;
            this.treeFunction.Location = new System.Drawing.Point(2, 3);
            this.treeFunction.Name = "treeFunction";
            this.treeFunction.Size = new System.Drawing.Size(299, 238);
            this.treeFunction.TabIndex = 0;
            this.treeFunction.TriStateStyleProperty = SmartSolutions.Controls.TriStateTreeView.TriStateStyles.Installer;
            this.treeFunction.UncheckedImageIndex = -1;
            this.treeFunction.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeFunction_AfterCheck);
            // 
            // SelectFunctionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeFunction);
            this.Name = "SelectFunctionControl";
            this.Size = new System.Drawing.Size(304, 245);
            this.ResumeLayout(false);

        }

        #endregion

        private SmartSolutions.Controls.TriStateTreeView treeFunction;
    }
}
