/*
 * Hidden host form whose Load event runs the whole wizard sequence and then closes itself. On load
 * it hides itself, builds a UISequence from this form through CreateMain, hands it Prop and
 * executes it. Any exception is logged by its message and rethrown. Prop must be set before the
 * form loads. GetInitPosition returns the form's location, or the centre of the primary screen
 * when that location is unset.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ReportSetting.Configure;
using ReportSetting.WizardSequence;
using ReportETLConfigure.Log;

namespace ReportSetting.UI {

    public partial class FormMain : Form {

        /// <summary>
        /// プロパティ
        /// </summary>
        public ConfigureProperty Prop { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FormMain() {
            InitializeComponent();
        }

        /// <summary>
        /// 初期ポジション取得
        /// </summary>
        /// <returns>初期表示位置の座標</returns>
        public Point GetInitPosition() {

            Point ret = this.Location;
            // If reading the screen fails, ret keeps the form's own location.
            try {
                // A zero or negative coordinate on either axis counts as unset. For example, a
                // 300×300 form on a 1920×1080 screen is centred at (810, 390).
                if(ret.X <= 0 || ret.Y <= 0) {
                    // 画面中央を求める
                    ret = new Point(
                            (Screen.PrimaryScreen.Bounds.Width - this.Width) / 2,
                            (Screen.PrimaryScreen.Bounds.Height - this.Height) / 2);
                }
            } catch {
                // 取得失敗
            }

            return ret;
        }

        /// <summary>
        /// 実行
        /// </summary>
        private void Execute() {
            UISequence seq = UISequence.CreateMain(this);
            try {
                seq.SetProperty(this.Prop);

                // 処理開始
                seq.Execute();
            } catch(Exception ex) {
                Logger.Instance.Exception(ex.Message);
                // The bare throw keeps the original stack trace after the message is logged.
                throw;
            }
        }

        /// <summary>
        /// フォームロードイベント
        /// </summary>
        private void FormMain_Load(object sender, EventArgs e) {
            Logger.Instance.Trace("");
            // The host stays hidden so that only the sequence's dialogs are seen.
            this.Visible = false;

            // 実行する
            Execute();

            // 終了する
            Close();
        }
    }
}
