using System;
using System.Windows.Forms;
using System.Drawing;

namespace ReportSetting.UI
{
    partial class FormSelectDB
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelExpirationDate;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Panel panelButton;
        private System.Windows.Forms.Button buttonNext;
        private System.Windows.Forms.Button buttonPrev;
        protected System.Windows.Forms.Label labelTitle;
        protected System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.PictureBox pictureBoxMainIcon;
        private System.Windows.Forms.Label labelServer;
        private System.Windows.Forms.TextBox textBoxServer;
        private System.Windows.Forms.Label labelUser;
        private System.Windows.Forms.TextBox textBoxUser;
        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.CheckBox checkBoxSavePlain;
        private System.Windows.Forms.Button buttonTryConnect;
        private System.Windows.Forms.Label labelConnectResult;

        /// <summary>
        /// 使用されているリソースに後処理を実行します。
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

        #region Windows Form Designer generated code

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.labelExpirationDate = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.panelButton = new System.Windows.Forms.Panel();
            this.buttonNext = new System.Windows.Forms.Button();
            this.buttonPrev = new System.Windows.Forms.Button();
            this.labelTitle = new System.Windows.Forms.Label();
            this.panelMain = new System.Windows.Forms.Panel();
            this.pictureBoxMainIcon = new System.Windows.Forms.PictureBox();
            this.labelServer = new System.Windows.Forms.Label();
            this.textBoxServer = new System.Windows.Forms.TextBox();
            this.labelUser = new System.Windows.Forms.Label();
            this.textBoxUser = new System.Windows.Forms.TextBox();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.checkBoxSavePlain = new System.Windows.Forms.CheckBox();
            this.buttonTryConnect = new System.Windows.Forms.Button();
            this.labelConnectResult = new System.Windows.Forms.Label();
            this.panelButton.SuspendLayout();
            this.panelMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMainIcon)).BeginInit();
            this.SuspendLayout();
            //
            // labelExpirationDate
            //
            this.labelExpirationDate.AutoSize = true;
            this.labelExpirationDate.Location = new System.Drawing.Point(13, 21);
            this.labelExpirationDate.Name = "labelExpirationDate";
            this.labelExpirationDate.Text = "有効期限 yyyy/MM/dd";
            //
            // labelVersion
            //
            this.labelVersion.AutoSize = true;
            this.labelVersion.Location = new System.Drawing.Point(13, 6);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Text = "Version";
            //
            // buttonCancel
            //
            this.buttonCancel.Location = new System.Drawing.Point(648, 10);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(100, 20);
            this.buttonCancel.Text = "キャンセル";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            //
            // buttonNext
            //
            this.buttonNext.Location = new System.Drawing.Point(528, 10);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Size = new System.Drawing.Size(100, 20);
            this.buttonNext.Text = "次へ(&N) >";
            this.buttonNext.UseVisualStyleBackColor = true;
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            //
            // buttonPrev
            //
            this.buttonPrev.Location = new System.Drawing.Point(428, 10);
            this.buttonPrev.Name = "buttonPrev";
            this.buttonPrev.Size = new System.Drawing.Size(100, 20);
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
            this.panelButton.Location = new System.Drawing.Point(-1, 379);
            this.panelButton.Name = "panelButton";
            this.panelButton.Size = new System.Drawing.Size(767, 44);
            //
            // labelTitle
            //
            this.labelTitle.AutoSize = true;
            this.labelTitle.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.labelTitle.Location = new System.Drawing.Point(20, 20);
            this.labelTitle.Name = "labelTitle";
            
            //
            // pictureBoxMainIcon
            //
            this.pictureBoxMainIcon.BackColor = System.Drawing.Color.White;
            this.pictureBoxMainIcon.Image = global::ReportSetting.Properties.Resources.MainIcon1;
            this.pictureBoxMainIcon.Location = new System.Drawing.Point(680, 10);
            this.pictureBoxMainIcon.Name = "pictureBoxMainIcon";
            this.pictureBoxMainIcon.Size = new System.Drawing.Size(64, 64);
            this.pictureBoxMainIcon.TabStop = false;
            //
            // labelServer
            //
            this.labelServer.AutoSize = true;
            this.labelServer.Location = new System.Drawing.Point(40, 93);
            this.labelServer.Name = "labelServer";
            this.labelServer.Text = "サーバ名(&S):";
            //
            // textBoxServer
            //
            this.textBoxServer.Location = new System.Drawing.Point(180, 90);
            this.textBoxServer.Name = "textBoxServer";
            this.textBoxServer.Size = new System.Drawing.Size(300, 19);
            //
            // labelUser
            //
            this.labelUser.AutoSize = true;
            this.labelUser.Location = new System.Drawing.Point(40, 123);
            this.labelUser.Name = "labelUser";
            this.labelUser.Text = "ユーザ名(&U):";
            //
            // textBoxUser
            //
            this.textBoxUser.Location = new System.Drawing.Point(180, 120);
            this.textBoxUser.Name = "textBoxUser";
            this.textBoxUser.Size = new System.Drawing.Size(300, 19);
            //
            // labelPassword
            //
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new System.Drawing.Point(40, 153);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Text = "パスワード(&P):";
            //
            // textBoxPassword
            //
            this.textBoxPassword.Location = new System.Drawing.Point(180, 150);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.Size = new System.Drawing.Size(300, 19);
            this.textBoxPassword.PasswordChar = '*';
            //
            // checkBoxSavePlain
            //
            this.checkBoxSavePlain.AutoSize = true;
            this.checkBoxSavePlain.Location = new System.Drawing.Point(180, 178);
            this.checkBoxSavePlain.Name = "checkBoxSavePlain";
            this.checkBoxSavePlain.Text = "接続情報を暗号化せずに保存する";
            //
            // buttonTryConnect
            //
            this.buttonTryConnect.Location = new System.Drawing.Point(500, 148);
            this.buttonTryConnect.Name = "buttonTryConnect";
            this.buttonTryConnect.Size = new System.Drawing.Size(120, 23);
            this.buttonTryConnect.Text = "接続確認(&T)";
            this.buttonTryConnect.UseVisualStyleBackColor = true;
            this.buttonTryConnect.Click += new System.EventHandler(this.buttonTryConnect_Click);
            //
            // labelConnectResult
            //
            this.labelConnectResult.Location = new System.Drawing.Point(500, 178);
            this.labelConnectResult.Name = "labelConnectResult";
            this.labelConnectResult.Size = new System.Drawing.Size(250, 60);
            //
            // panelMain
            //
            this.panelMain.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.panelMain.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelMain.Controls.Add(this.labelTitle);
            this.panelMain.Controls.Add(this.pictureBoxMainIcon);
            this.panelMain.Controls.Add(this.labelServer);
            this.panelMain.Controls.Add(this.textBoxServer);
            this.panelMain.Controls.Add(this.labelUser);
            this.panelMain.Controls.Add(this.textBoxUser);
            this.panelMain.Controls.Add(this.labelPassword);
            this.panelMain.Controls.Add(this.textBoxPassword);
            this.panelMain.Controls.Add(this.checkBoxSavePlain);
            this.panelMain.Controls.Add(this.buttonTryConnect);
            this.panelMain.Controls.Add(this.labelConnectResult);
            this.panelMain.Location = new System.Drawing.Point(-1, -1);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(767, 382);
            //
            // FormSelectDB
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(766, 421);
            this.Controls.Add(this.panelButton);
            this.Controls.Add(this.panelMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = global::ReportSetting.Properties.Resources.MainIcon;
            this.MaximizeBox = false;
            this.Name = "FormSelectDB";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "BOM 7.0 レポートデータベース設定ウィザード";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormSelectDB_FormClosing);
            this.Shown += new System.EventHandler(this.FormSelectDB_Shown);
            this.panelButton.ResumeLayout(false);
            this.panelButton.PerformLayout();
            this.panelMain.ResumeLayout(false);
            this.panelMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMainIcon)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

    }
}
