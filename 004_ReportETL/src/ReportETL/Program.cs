/*
 * Entry point of the report ETL process. It sets up a timestamped log file, loads the
 * configuration, builds one ETLAction from the single ETL parameter element and runs it. Each
 * stage has its own exit code: -1 when creating the configuration throws, -2 when Load returns
 * false, -200 when Load throws, -3 when building the action fails, -4 when Run throws, and
 * otherwise Run's own code. LogFinally then deletes the log after success or renames it to the
 * error log after failure.
 */
using System;
using System.IO;
using System.Linq;
using ReportETL.Arguments;
using ReportETLConfigure;

namespace ReportETL
{
    // Type Definition
    using Logger = ReportETLConfigure.Log.Logger;


    /// <summary>
    /// Main
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            Property arg = new Property();
            arg.ParseArgument(args);

            // An empty LogDir setting, its default, falls back to BomETLConfigure.GetBFDLogsDir;
            // the error log always sits in the chosen directory.
            string logDirectoryName = Properties.Settings.Default.LogDir;
            // The 24-hour yyyyMMdd-HHmmss stamp gives each run started in a different second its
            // own log file, for example ReportETL_<date>-143005.log.
            string LogFileName = "ReportETL_" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".log";
            // The fixed name means a later failure replaces an earlier error log instead of adding
            // to it.
            string ErrorLogName = "ReportETL_Error.log";

            string LogFileFullPath = string.Empty;

            if (!string.IsNullOrEmpty(logDirectoryName))
            {
                logDirectoryName = Path.GetFullPath(logDirectoryName);
                LogFileFullPath = Path.Combine(Properties.Settings.Default.LogDir, LogFileName);
            }
            else
            {
                logDirectoryName = BomETLConfigure.GetBFDLogsDir();
                LogFileFullPath = Path.Combine(logDirectoryName, LogFileName);
            }
            string ErrorLogFullPath = Path.Combine(logDirectoryName, ErrorLogName);
            // The logger is set up before any other step, since every later stage logs; LogLv
            // defaults to Info.
            Logger.Instance.Init(Properties.Settings.Default.LogLv, LogFileFullPath);

            Logger.Instance.Info(LogFileName);
            Logger.Instance.Trace("");

            int nRetCode = 0;
            BomETLConfigure bomETLCf;
            ETLAction act;

            // BomETLConfigureインスタンスの作成
            try
            {
                bomETLCf = new BomETLConfigure();
            }
            catch (Exception e)
            {
                Logger.Instance.Exception(e.Message);
                //初期化失敗
                nRetCode = -1;
                LogFinally(false, LogFileFullPath, ErrorLogFullPath);
                return nRetCode;
            }
            Logger.Instance.Trace("Configure Created...");

            // 設定ファイルのロード
            try
            {
                if (!bomETLCf.Load())
                {
                    Logger.Instance.Error("");
                    nRetCode = -2;//ロード失敗
                    LogFinally(false, LogFileFullPath, ErrorLogFullPath);
                    return nRetCode;
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Exception(e.Message);
                //ロード失敗
                LogFinally(false, LogFileFullPath, ErrorLogFullPath);
                return -200;
            }
            Logger.Instance.Trace("Config Loaded...");

            try
            {
                //Configure情報から各機能分担用パラメーター作成
                act = new ETLAction(bomETLCf.GetETLParam().Single());
            }
            catch (Exception e)
            {
                Logger.Instance.Exception(e.Message);
                nRetCode = -3;//初期化失敗
                LogFinally(false, LogFileFullPath, ErrorLogFullPath);
                return nRetCode;
            }

            try
            {
                //実行
                nRetCode = act.Run();
            }
            catch (Exception e)
            {
                Logger.Instance.Exception(e.Message);
                nRetCode = -4; //エラー
                LogFinally(false, LogFileFullPath, ErrorLogFullPath);
                return nRetCode;
            }

            Logger.Instance.Info("return code = " + nRetCode.ToString());
            // Any nonzero code from Run, including its own negative codes, logs the action's last
            // error message.
            if (!nRetCode.Equals(0))
            {
                Logger.Instance.Error("result = " + act.LastErrMsg);
            }
            // Only a zero code counts as success, so every other code leaves the log under the
            // error log name.
            LogFinally(nRetCode.Equals(0), LogFileFullPath, ErrorLogFullPath);

            return nRetCode;
        }
        /// <summary>
        /// ログファイル処理
        /// </summary>
        /// <param name="isSuccess">成否</param>
        /// <param name="logFileName">ログファイルパス</param>
        /// <param name="errorLogName">エラー時ログファイルパス</param>
        private static void LogFinally(bool isSuccess, string logFileName, string errorLogName)
        {
            // With no log file written there is nothing to delete or rename.
            if (!File.Exists(logFileName))
            {
                return;
            }

            if (!isSuccess)
            {
                //エラーの場合は Error専用ファイルを作成
                //（いわゆるバッチ用連動ファイル。エラーファイルが存在している間は連続起動しない仕様側対応になる）
                if (File.Exists(errorLogName))
                {
                    // File.Move fails when the destination exists, so an older error log is
                    // removed first; failures here are only traced.
                    try
                    {
                        File.Delete(errorLogName);
                    }
                    catch (Exception e)
                    {
                        Logger.Instance.Trace(e.Message);
                    }
                }
                try
                {
                    // A failed move is only traced, and the exit code stays unchanged.
                    File.Move(logFileName, errorLogName);
                }
                catch (Exception e)
                {
                    Logger.Instance.Trace(e.Message);
                }
                return;
            }

            // After a successful run the timestamped log is removed, leaving no file behind.
            try
            {
                //成功の場合は正常終了したファイル自体を削除
                File.Delete(logFileName);
            }
            catch (Exception e)
            {
                Logger.Instance.Trace(e.Message);
            }
        }
    }
}
