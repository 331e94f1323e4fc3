/*
 * Entry point of the wizard, which lets only one copy run at a time. Main first loads the NLog
 * configuration and stops if that fails. It then creates a named mutex and tries to own it without
 * waiting. The owner installs global exception handlers and runs the main form until it closes. A
 * second copy looks for the earlier process by executable path and brings that window to the
 * front, or shows a duplicate-start warning when there is no window to restore. The finally block
 * always closes the mutex handle, whichever way Main ends.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Threading;
using System.Diagnostics;
using BomEasySettingWizard.Properties;
using System.Runtime.InteropServices;

namespace BomEasySettingWizard
{
    static class Program
    {
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        private static extern bool IsIconic(IntPtr hWnd);

        /// <summary>
        /// Win32 ShowWindow command that restores a minimized window to its former size and
        /// position.
        /// </summary>
        private const int SW_RESTORE = 9;

        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        private static readonly string APPCONSTMUTEXNAME = "BomEasySettingWizard";

        private static Mutex _mutexObject = null; // 排他用Mutex

        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                // Logging has to be configured before anything else runs, because every later step
                // writes to _logger.
                if (!Program.NLogInitialize())
                {
                    return;
                }

                _logger.Info(string.Format(Resources.ApplicationStartLog, Settings.Default.TITLE));

                // MUTEX 生成
                try {
                    // If creating the mutex throws ApplicationException, the user sees the
                    // duplicate-start warning and the program exits without showing the form.
                    _mutexObject = GetMutex(Program.APPCONSTMUTEXNAME);
                }
                catch (ApplicationException ex) {
                    _logger.Warn(ex, Resources.MultiplexStartupError);
                    MessageBox.Show(
                        Resources.MultiplexStartupError,
                        Resources.MultiplexStartupErrorTitle,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return;
                }

                // A timeout of 0 makes WaitOne return at once: true means this process now owns
                // the mutex and is the first instance, false means another process holds it.
                if (_mutexObject.WaitOne(0, false) == true)
                {
                    // Both handlers are attached before Application.Run. UI-thread exceptions then
                    // reach ShowErrorMessage, and exceptions on other threads reach it through the
                    // AppDomain event.
                    Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
                    AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(Application_UnhandledException);

                    Application.EnableVisualStyles();
                    // This must run before the first window is created, so it comes before the
                    // form is constructed.
                    Application.SetCompatibleTextRenderingDefault(false);

                    Application.Run(new BomEasySettingWizard() { Text = Settings.Default.TITLE });

                    _logger.Info(string.Format(Resources.ApplicationEndLog, Settings.Default.TITLE));
                    // The mutex is released here, once the form has closed normally. The Close in
                    // the finally block then frees the handle.
                    _mutexObject.ReleaseMutex();
                }
                else
                {
                    // 起動済みプロセス取得
                    Process process = Program.GetPreviousProcess();
                    // MainWindowHandle is zero when the earlier process has no main window, so in
                    // that case the code falls through to the warning below.
                    if (process != null && process.MainWindowHandle != IntPtr.Zero)
                    {
                        // 起動済みプロセスの起動処理
                        WakeupWindow(process.MainWindowHandle);

                        // 起動済みであることをログ出力する
                        _logger.Info(string.Format(Resources.ExistProcess, Settings.Default.TITLE));

                        return;
                    }

                    // 起動済みウィンドウを復帰できないため、多重起動エラーを表示する
                    _logger.Warn(Resources.MultiplexStartupError);
                    MessageBox.Show(
                        Resources.MultiplexStartupError,
                    Resources.MultiplexStartupErrorTitle,
                    MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
            }
            finally
            {
                // This runs on every exit path, including the early returns. It only closes the
                // handle when GetMutex succeeded.
                if (_mutexObject != null)
                {
                    _mutexObject.Close();
                    _mutexObject = null;
                }
            }
        }

        public static bool NLogInitialize()
        {
            // The config file path is resolved against the folder of the executable, not the
            // current working directory.
            string currentPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            string filePath = Path.Combine(currentPath, Properties.Settings.Default.NLogConfig);

            NLog.Config.XmlLoggingConfiguration configuration = new NLog.Config.XmlLoggingConfiguration(filePath);
            // InitializeSucceeded can be null as well as false, and both are treated as failure.
            // The message shows the full path that was tried.
            if (!configuration.InitializeSucceeded.HasValue || !configuration.InitializeSucceeded.Value)
            {
                MessageBox.Show(
                        Properties.Resources.LoggerInitializeError + "(" + filePath + ")",
                        Properties.Resources.LoggerInitializeErrorTitle,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);

                return false;
            }

            // The configuration only takes effect once it is assigned here, after the check has
            // passed.
            NLog.LogManager.Configuration = configuration;

            return true;
        }

        /// <summary>
        /// ハンドルされない例外が発生した時に呼び出される。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            ShowErrorMessage(e.Exception, Properties.Resources.Application_ThreadException);
        }

        /// <summary>
        /// ハンドルされない例外が発生した時に呼び出される。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void Application_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is typed as object. When it is not an Exception, nothing is logged
            // or shown.
            Exception ex = e.ExceptionObject as Exception;
            if (ex != null)
            {
                ShowErrorMessage(ex, Properties.Resources.Application_UnhandledException);
            }
        }

        /// <summary>
        /// エラーメッセージ表示
        /// </summary>
        /// <param name="ex">エラーの原因</param>
        public static void ShowErrorMessage(Exception ex, string extraMessage)
        {
            // The resource format receives the caller's context text, the exception message and
            // the stack trace, in that order. The same text is logged as Fatal and then shown.
            string message = string.Format(Properties.Resources.Application_ErrorMessage, extraMessage, ex.Message, ex.StackTrace);
            _logger.Fatal(ex, message);
            //表示
            MessageBox.Show(message);
        }

        /// <summary>
        /// Mutex取得
        /// </summary>
        /// <param name="appName"></param>
        /// <returns></returns>
        private static Mutex GetMutex(string appName)
        {
            string mutexName = Settings.Default.MutexName;
            OperatingSystem osInfo = Environment.OSVersion;
            // On Windows NT version 5 or later, the "Global\" prefix places the mutex in the
            // global namespace. A copy started in another logon session therefore also finds it.
            // The name itself comes from Settings.Default.MutexName.
            if (osInfo.Platform == PlatformID.Win32NT && 5 <= osInfo.Version.Major)
            {
                // セッション間をまたいで排他するため、"Global"を付ける
                mutexName = @"Global\" + mutexName;
            }

            // initiallyOwned is false, so ownership is only taken later by WaitOne in Main.
            return new Mutex(false, mutexName);
        }

        /// <summary>
        /// 以前の起動プロセス取得
        /// </summary>
        /// <returns>以前の起動プロセス</returns>
        public static Process GetPreviousProcess()
        {
            // 現在のプロセスを取得
            Process currentProcess = Process.GetCurrentProcess();
            // 現在のプロセスから、プロセス名で検索をかける
            Process[] processes = Process.GetProcessesByName(currentProcess.ProcessName);
            // 検索してきたプロセスの中から、一致しないものがあったら、以前を起動したプロセス
            foreach (Process process in processes)
            {
                // A process counts as the earlier instance when it has a different Id and the same
                // executable file, compared case-insensitively. The first such process is
                // returned, and null when none is found.
                if (process.Id != currentProcess.Id &&
                    String.Compare(process.MainModule.FileName, currentProcess.MainModule.FileName, true) == 0)
                {
                    return process;
                }
            }

            return null;
        }

        /// <summary>
        /// プロセスを復帰させます
        /// </summary>
        /// <param name="hWnd">ウィンドウハンドル</param>
        public static void WakeupWindow(IntPtr hWnd)
        {
            // A minimized window is restored first, because bringing it to the foreground alone
            // would leave it minimized.
            if (IsIconic(hWnd))
            {
                ShowWindowAsync(hWnd, SW_RESTORE);
            }

            SetForegroundWindow(hWnd);
        }
    }
}
