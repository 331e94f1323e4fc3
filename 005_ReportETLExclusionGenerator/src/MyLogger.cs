/*
 * Sets up the shared Logger.Instance to write to a per-run file named with a yyyyMMdd-HHmmss
 * timestamp, and on disposal decides what remains of that file. The constructor takes the
 * directory from the LogDir setting and initializes the logger at the LogLv level. The caller runs
 * its work inside a using block and calls MakeSuccess only once everything has succeeded. On
 * disposal a successful run's log is deleted, while a failed run's log replaces the single
 * fixed-name error log, so only the most recent failure is kept.
 */
using System;
using System.Globalization;
using System.IO;
using ReportETLConfigure;
using ReportETLConfigure.Log;

namespace ReportETLExclusionGenerator
{
    internal sealed class MyLogger : IDisposable
    {
        public readonly string LogFile;
        public readonly string ErrLogFile;
        public readonly Logger Instance;
        private bool _isSuccess;
        private bool _disposed;
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        public MyLogger()
        {
            var paths = GenerateLogFilePath(Properties.Settings.Default.LogDir);
            LogFile = paths.Item1;
            ErrLogFile = paths.Item2;
            Instance = Logger.Instance;
            Instance.Init(Properties.Settings.Default.LogLv, LogFile);
        }

        private static Tuple<string, string> GenerateLogFilePath(string logDir)
        {
            string timestamp = DateTime.Now.ToString("yyyyMMdd-HHmmss", Invariant);
            string log = $"ReportETLExclusionGenerator_{timestamp}.log";
            string err = "ReportETLExclusionGenerator_Error.log";

            // An empty LogDir, which is the setting's default, falls back to
            // BomETLConfigure.GetBFDLogsDir; a relative setting is resolved against the current
            // working directory by Path.GetFullPath.
            if (string.IsNullOrEmpty(logDir))
            {
                logDir = BomETLConfigure.GetBFDLogsDir();
            }
            else
            {
                logDir = Path.GetFullPath(logDir);
            }

            // The directory is created before Init so the logger can write into a directory that
            // did not exist yet; the call does nothing when the directory already exists.
            Directory.CreateDirectory(logDir);
            string logPath = Path.Combine(logDir, log);
            string errLogPath = Path.Combine(logDir, err);
            
            return Tuple.Create(logPath, errLogPath);
        }

        public void MakeSuccess()
        {
            _isSuccess = true;
        }

        public void Dispose()
        {
            if(_disposed)
            {
                return;
            }
            _disposed = true;

            // If the logger never created the file, there is nothing to move or delete.
            if (!File.Exists(LogFile))
            {
                return;
            }
            
            if (!_isSuccess)
            {
                if (File.Exists(ErrLogFile))
                {
                    try
                    {
                        File.Delete(ErrLogFile);
                    }
                    catch (Exception ex)
                    {
                        Instance.Error($"既存のエラーログファイルの削除に失敗しました: {ex.Message}");
                    }
                }
                
                try
                {
                    File.Move(LogFile, ErrLogFile);
                }
                catch (Exception ex)
                {
                    Instance.Error($"ファイルの置き換えに失敗しました: {ex.Message}");
                }
            }
            else
            {
                try
                {
                    File.Delete(LogFile);
                }
                catch (Exception ex)
                {
                    Instance.Error($"ログファイルの削除に失敗しました: {ex.Message}");
                }
            }
        }
    }
}
