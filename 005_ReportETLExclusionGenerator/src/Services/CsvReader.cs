/*
 * Reads the whitelist CSV as Shift_JIS text into UserInfoRecord objects. The public method checks
 * that the file exists and opens it. The private overload walks the lines, requires a recognized
 * header on the first line, skips blank lines and drops rows that do not yield a record with a BOM
 * instance ID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ReportETLConfigure.Log;
using ReportETLExclusionGenerator.Models;

namespace ReportETLExclusionGenerator.Services
{
    public static class CsvReader
    {
        public static List<UserInfoRecord> ReadUserInfo(string csvPath)
        {
            Logger.Instance.Trace($"CSV読み込み開始：{csvPath}");
            // A missing file throws FileNotFoundException, which Program.LoadUserInfo turns into
            // ERROR_READ_CSV.
            if (!File.Exists(csvPath))
            {
                throw new FileNotFoundException($"CSVファイルが見つかりません: {csvPath}");
            }
            
            var records = new List<UserInfoRecord>();
            var encoding = Encoding.GetEncoding("shift_jis");
            
            using (var reader = new StreamReader(csvPath, encoding))
            {
                records = ReadUserInfo(reader);
            }
            
            Logger.Instance.Info($"CSV読み込み完了:{records.Count}件");
            return records;
        }
        
        private static List<UserInfoRecord> ReadUserInfo(StreamReader reader)
        {
            var records = new List<UserInfoRecord>();
            string line;
            int lineNumber = 0;
            
            // An empty file never reaches the header check and yields an empty list, which the
            // caller rejects as an empty whitelist.
            while ((line = reader.ReadLine()) != null)
            {
                // lineNumber counts every line, so only the physical first line is treated as the
                // header; if that line is blank, validation fails.
                lineNumber++;
                if (lineNumber == 1)
                {
                    // ヘッダー行をスキップ（先頭カラムの期待値を検証）
                    if (!ValidateHeader(line))
                    {
                        throw new InvalidDataException("CSVファイルのヘッダー形式が不正です。先頭カラムは「BOMインスタンスID,コンピュータ名」の順で指定してください。");
                    }
                    Logger.Instance.Trace($"ヘッダー行をスキップ:{line}");
                    continue;
                }

                if (string.IsNullOrWhiteSpace(line))
                {
                    Logger.Instance.Trace($"空行なのでスキップしました。:{line}");
                    continue;
                }
                
                var record = UserInfoRecord.FromCsvLine(line);
                // Rows with fewer than four fields come back null, and rows with an empty first
                // field are skipped; both cases are logged as warnings, not errors.
                if (record != null && !string.IsNullOrEmpty(record.BomInstanceId))
                {
                    records.Add(record);
                    Logger.Instance.Trace($"レコード読み込み:{record}");
                }
                else
                {
                    Logger.Instance.Warn($"無効なレコードをスキップ:{record}");
                }
            }
            return records;
        }

        private static bool ValidateHeader(string headerLine)
        {
            if (string.IsNullOrWhiteSpace(headerLine))
            {
                return false;
            }

            var columns = headerLine.Split(',');
            // Columns are trimmed and lower-cased with the invariant culture, so a header starting
            // "BOMインスタンスID , コンピュータ名" passes; further columns are not checked.
            var normalizedColumns = Array.ConvertAll(columns, c => c.Trim().ToLowerInvariant());

            // 最低限、必要な2列（インスタンス名、コンピュータ名）が先頭にあるか確認
            if (normalizedColumns.Length < 2)
            {
                return false;
            }

            bool first = normalizedColumns[0] == "bomインスタンスid";
            bool second = normalizedColumns[1] == "コンピュータ名";

            return first && second;
        }
    }
}
