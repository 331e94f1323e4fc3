/*
 * Turns the command-line arguments into a CSV path, a delete flag and a help flag, and reports a
 * missing CSV path through ErrorMessage with a false result; ShowUsage prints the matching text.
 */
using System;
using Common;

namespace ReportETLExclusionGenerator.Arguments
{
    /// <summary>
    /// -csv:&lt;whitelist CSV&gt; [-delete] | -help
    /// </summary>
    public class CommandLineOptions
    {
        public string CsvPath { get; private set; }

        public bool DeleteReportData { get; private set; }

        public bool ShowHelp { get; private set; }

        public string ErrorMessage { get; private set; }

        public bool ParseArgument(string[] args)
        {
            var cmd = new CommandLine(args);
            ShowHelp = cmd.HasParam("help");
            DeleteReportData = cmd.HasParam("delete");
            CsvPath = cmd.GetValue("csv");
            // All three values are read before this check, so -help returns true even without
            // -csv.
            if (ShowHelp)
            {
                return true;
            }

            if (string.IsNullOrEmpty(CsvPath))
            {
                ErrorMessage = "CSVファイルが指定されていません。";
                return false;
            }

            return true;
        }

        public static void ShowUsage()
        {
            Console.WriteLine("使い方: ReportETLExclusionGenerator.exe -csv:<ホワイトリストCSV> [-delete]");
            Console.WriteLine("  -csv:<パス>  BOMインスタンスID,コンピュータ名,... のCSV (Shift_JIS)");
            Console.WriteLine("  -delete      除外したインスタンスのデータを Report DB から削除する");
            Console.WriteLine("  -help        この説明を表示する");
        }
    }
}
