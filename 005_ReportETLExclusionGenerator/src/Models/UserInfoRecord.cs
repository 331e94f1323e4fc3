/*
 * Holds one whitelist row from the user CSV, made of up to six comma-separated fields of which the
 * first four are required, and turns it back into a comma-joined line for logging.
 */
using System;

namespace ReportETLExclusionGenerator.Models
{
    public class UserInfoRecord
    {
        /// <summary>
        /// BOMインスタンスID
        /// </summary>
        public string BomInstanceId { get; set; } = string.Empty;
        
        /// <summary>
        /// コンピュータ名
        /// </summary>
        public string ComputerName { get; set; } = string.Empty;
        
        /// <summary>
        /// 会社名
        /// </summary>
        public string CompanyName { get; set; } = string.Empty;
        
        /// <summary>
        /// 契約番号
        /// </summary>
        public string ContractNumber { get; set; } = string.Empty;
        
        /// <summary>
        /// 予備項目１
        /// </summary>
        public string Reserved1 { get; set; } = string.Empty;
        
        /// <summary>
        /// 予備項目２
        /// </summary>
        public string Reserved2 { get; set; } = string.Empty;
        
        /// <summary>
        /// CSV行から生成
        /// </summary>
        public static UserInfoRecord FromCsvLine(string line)
        {
            if (string.IsNullOrWhiteSpace(line))
            {
                return null;
            }
            
            // Split is a plain comma split with no quote handling, so a comma inside a field
            // shifts every later column.
            var parts = line.Split(',');
            // A line with fewer than four fields yields null, which CsvReader logs and skips;
            // fields five and six fall back to empty strings when absent, so "inst1, PC01, Co,
            // 123" gives four trimmed fields and empty Reserved1 and Reserved2.
            if (parts.Length < 4) return null;

            return new UserInfoRecord
            {
                BomInstanceId   = parts.Length > 0 ? parts[0].Trim() : string.Empty,
                ComputerName    = parts.Length > 1 ? parts[1].Trim() : string.Empty,
                CompanyName     = parts.Length > 2 ? parts[2].Trim() : string.Empty,
                ContractNumber  = parts.Length > 3 ? parts[3].Trim() : string.Empty,
                Reserved1       = parts.Length > 4 ? parts[4].Trim() : string.Empty,
                Reserved2       = parts.Length > 5 ? parts[5].Trim() : string.Empty,
            };
        }
        
        public override string ToString()
        {
            // Always writes six fields, so a four-field input line comes back with two trailing
            // empty fields.
            return $"{BomInstanceId},{ComputerName},{CompanyName},{ContractNumber},{Reserved1},{Reserved2}";
        }
    }
}
