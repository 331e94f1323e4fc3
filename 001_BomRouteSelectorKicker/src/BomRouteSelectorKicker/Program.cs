/*
 * Parses the arguments and runs a file-conversion command. Unless only conversion was asked for,
 * it then sends the result by HTTPS or SMTP. If parsing or the settings update fails, it prints
 * the message and every argument and returns ErrorInvalidParameter. The send command runs inside
 * AppDisposable, so its temporary files are handled when Main leaves that block. RunHTTPSorSMTP
 * chooses the order of transports from the forced flags and the HTTPS ini file. It tries each
 * proxy in turn for HTTPS and asks for a retry file only on the final attempt.
 */
using BomRouteSelectorKicker.Arguments;
using BomRouteSelectorKicker.Commands;
using BomRouteSelectorKicker.Config;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace BomRouteSelectorKicker
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int ret = 0;
            AppDomain domain = Thread.GetDomain();
            // The handler is registered before parsing so that later unhandled failures are also
            // printed.
            domain.UnhandledException += new UnhandledExceptionEventHandler(ApplicationUnhandledException);

            if (args == null)
            {
                throw new ArgumentNullException("args", "args cannot be null");
            }

            BomCmd bomCmd = null;
            try
            {
                bomCmd = new BomCmd(args);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                //エラーの場合は変数を出力
                foreach (string arg in args)
                {
                    Console.WriteLine(arg);
                }
                return (int)ResultCode.ErrorInvalidParameter;
            }

            //実行用のオブジェクトを作成
            BomSelectorCmd cmd = new BomSelectorCmd(bomCmd);

            try
            {
                //wiz記載時の処理
                if (cmd.HasMailSettingPath)
                {
                    cmd.Update();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                //エラーの場合は変数を出力
                foreach (string arg in args)
                {
                    Console.WriteLine(arg);
                }
                return (int)ResultCode.ErrorInvalidParameter;
            }

            bool isConvertOnly = cmd.HasParam(Command.CmdConv);

            //ファイル変換バッチ起動
            Command converter = Command.CreateConverter(cmd);

            converter.Warm();
            if (!converter.Check())
            {
                return (int)ResultCode.ErrorInvalidParameter;
            }
            // ret holds the converter's result and is returned unchanged when only conversion was
            // requested.
            ret = converter.Run();


            //変換後のファイルとメール送信対象のファイルがちがうファイル
            if (isConvertOnly)
            {
                return ret;
            }

            //送信対象ファイルのためCreateを使用する
            Command exec = Command.Create(cmd);

            // Dispose runs on every exit from this block, including the early returns, so
            // temporary files follow the YamlDel setting whatever the outcome.
            using (AppDisposable obj = new AppDisposable(exec.Cmd))
            {
                exec.Warm();
                if (exec.Check() == false)
                {
                    return (int)ResultCode.ErrorPathNotFound;
                }

                // A forced SMTP run skips the ini file, the proxies and the fallback logic
                // entirely.
                if (exec.HasForceSMTP)
                {
                    return exec.Run();
                }

                ret = RunHTTPSorSMTP(exec);
            }

            return ret;
        }

        public static void ApplicationUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e", "e cannot be null");
            }

            // Exception objects that are not of type Exception are not printed.
            if (e.ExceptionObject is Exception ex)
            {
                Console.WriteLine("予期せぬ例外が発生しました。\r\n" +
                                    "【エラー内容】\r\n" +
                                    $"{ex.Message}\r\n" +
                                    "【スタックトレース】\r\n" +
                                    $"{ex.StackTrace}\r\n");
            }
        }

        /// <summary>
        /// Chooses the transport order. Forced HTTPS or HTTPSOnly uses HTTPS alone, SMTPOnly uses
        /// SMTP alone, SMTPFirst tries SMTP then HTTPS, and otherwise it tries HTTPS then SMTP.
        /// Only the transport that runs last may make a retry file, so a failure that the other
        /// transport will retry leaves none. It returns the first zero result or the last failure.
        /// </summary>
        private static int RunHTTPSorSMTP(Command exec)
        {
            int result = 0;

            // notify is null when exec is not a Notification. It is only used after
            // IsMakeRetryFile has confirmed the type.
            Notification notify = exec as Notification;
            BomIMailHttps bomIMailHttps = LoadBomIMailHttps(exec.Cmd.HttpsIniPath);

            List<string> proxys = GetProxys(bomIMailHttps);
            //プロキシがない場合は空白を追加しておく
            if (proxys.Count == 0)
            {
                // An empty entry makes the HTTPS loop run once even when no proxy was found.
                proxys.Add("");
            }

            //HTTPS 送信時暗号化フラグ (w)
            if (exec.HasForceHTTPS || bomIMailHttps.HTTPSOnly)
            {
                return SendHTTPS(exec, proxys, notify, true);

            }

            //強制送信フラグ (f)
            if (bomIMailHttps.SMTPOnly)
            {
                return SendSMTP(exec, notify, true);
            }

            if (bomIMailHttps.SMTPFirst)
            {
                result = SendSMTP(exec, notify, false);
                if (result == 0)
                {
                    return result;
                }

                return SendHTTPS(exec, proxys, notify, true);
            }

            result = SendHTTPS(exec, proxys, notify, false);
            if (result == 0)
            {
                return result;
            }

            return SendSMTP(exec, notify, true);
        }

        /// <summary>
        /// Runs exec once per proxy, in list order, and stops at the first zero result. With
        /// requireRetryFile, MakeRetryFile is true only for the last proxy; with three proxies,
        /// that is i = 2. On success the HTTPS flag stays set. If every proxy fails, the flag is
        /// cleared so that a following SMTP attempt is not sent as HTTPS.
        /// </summary>
        private static int SendHTTPS(Command exec, List<string> proxys, Notification cmdNotify, bool requireRetryFile)
        {
            int result = 0;

            //HTTPS版に変更する
            exec.SetSubmoduleForceHTTPS(true);

            for (int i = 0; i < proxys.Count; i++)
            {
                string proxy = proxys[i];
                exec.BuildCurlParameter(proxy);

                if (IsMakeRetryFile(exec))
                {

                    if (requireRetryFile)
                    {
                        cmdNotify.MakeRetryFile = i == proxys.Count - 1;
                    }
                    else
                    {
                        cmdNotify.MakeRetryFile = false;
                    }
                }

                result = exec.Run();
                if (result == 0)
                {
                    return result;
                }
            }

            exec.SetSubmoduleForceHTTPS(false);

            return result;
        }

        /// <summary>
        /// Follows the same pattern for a single SMTP run. The SMTP flag is cleared only on
        /// failure, before any HTTPS fallback.
        /// </summary>
        private static int SendSMTP(Command exec, Notification cmdNotify, bool requireRetryFile)
        {
            int result = 0;

            //cURLにより解析するパターンに変更
            exec.SetSubmoduleForceSMTP(true);
            if (IsMakeRetryFile(exec))
            {
                cmdNotify.MakeRetryFile = requireRetryFile;
            }

            result = exec.Run();
            if (result == 0)
            {
                return result;
            }

            exec.SetSubmoduleForceSMTP(false);

            return result;
        }

        private static bool IsMakeRetryFile(Command exec)
        {
            // Retry files are wanted only when the command has an error folder and is a
            // Notification.
            return exec.Cmd.IsMakeErrorFolder == true && exec is Notification;
        }

        /// <summary>
        /// A missing ini file prints a message and leaves the defaults in place; other read errors
        /// propagate.
        /// </summary>
        private static BomIMailHttps LoadBomIMailHttps(string path)
        {
            //ファイル読み込み
            BomIMailHttps Https = new BomIMailHttps();
            try
            {
                Https.ReadFile(path);
            }
            catch (System.IO.FileNotFoundException e)
            {
                Console.WriteLine($"ファイルが見つかりませんでした。{e.Message}");
            }

            //宛先ドメインの設定がなたない場合は、送信テスト用に宛先を設定しておく
            if (Https.SendTo.Count <= 0)
            {
                // With no destinations, a fixed test host is added so that the proxy lookup has a
                // URL.
                Https.SendTo.Add("www.google.co.jp");
            }
            return Https;
        }

        /// <summary>
        /// Gathers proxies for every destination, passing true to Build only for the first one, and
        /// removes duplicates across destinations.
        /// </summary>
        private static List<string> GetProxys(BomIMailHttps bomIMailHttps)
        {
            //プロキシリストの作成
            List<string> Proxys = new List<string>();
            CURLProxy proxy = new CURLProxy(bomIMailHttps);
            bool firstDestUrl = true;
            foreach (string DestUrl in bomIMailHttps.SendTo)
            {
                Proxys.AddRange(proxy.Build(DestUrl, firstDestUrl));
                firstDestUrl = false;
            }

            //重複排除して返却
            return Proxys.Distinct().ToList();
        }
    }
}
