/*
 * Starts the settings tool. It initializes logging from application settings and builds the
 * argument and configuration objects. It then allows only one running instance through a named
 * mutex, parses the command-line arguments and runs the main form with the configuration attached.
 */
using System;
using System.Windows.Forms;
using System.Threading;

using ReportSetting.Arguments;
using ReportSetting.UI;

using ReportETLConfigure.Log;
using ReportSetting.Configure;

namespace ReportSetting
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main(String[] args)
        {
            // Logging is set up first so the constructors and the wizard that follow can already
            // write to the log; the level and file come from application settings.
            Logger.Instance.Init(
                ReportSetting.Properties.Settings.Default.LogLv,
                ReportSetting.Properties.Settings.Default.LogFile);

            Property p = null;
            ConfigureProperty cp = null;
            // Both objects are built before the mutex is taken; if either constructor throws, its
            // message is shown in an error box with no owner window and the program exits.
            try
            {
                p = new Property();
                cp = new ConfigureProperty();
            }
            catch (Exception e)
            {
                MessageBox.Show(
                    null, e.Message,
                    Properties.Resources.Type_Error,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }

            // A named mutex is visible to other processes; WaitOne(0) returns at once and is false
            // while another instance holds it, so a second launch shows a message and stops.
            Mutex mutex = new Mutex(false, "BFDReportSetting");
            if (!mutex.WaitOne(0, false))
            {
                MessageBox.Show(
                    Properties.Resources.MsgErrMUTEX_CREATED,
                    Properties.Resources.Type_Error,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }
            // 各種パラメータ解析
            p.ParseArgument(args);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            try
            {
                // The form receives the configuration before Application.Run, and the using block
                // disposes it when the message loop ends.
                using (FormMain Main = new FormMain())
                {
                    Main.Prop = cp;
                    Application.Run(Main);
                }
            }
            catch (Exception e)
            {
                // Exceptions from the form are written only to the console and are not shown to
                // the user.
                Console.WriteLine(e.Message);
                return;
            }
            finally
            {
                // KeepAlive keeps the mutex reachable until the form has closed, so it cannot be
                // collected and released while this instance is still running.
                GC.KeepAlive(mutex);
            }
        }
    }
}
