/*
 * Builds a parameterized DELETE that removes every row with a given instance_setup_id from one
 * table in the dbo schema, and returns the SQL text with its parameter map as a DeleteCommand. A
 * table name cannot be passed as a SQL parameter, so it is checked against an identifier pattern
 * before being put into the text, while the id goes in as @id. Sql holds only the @id placeholder,
 * so each Parameters entry must be bound to the command before Sql is executed.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

namespace ReportETLConfigure.DB.Builders
{
    /// <summary>
    /// DELETE文を安全に構築するビルダークラス
    /// SQLインジェクション防止のため、パラメータ化されたクエリを使用
    /// </summary>
    public class SqlDeleteCommandBuilder
    {
        /// <summary>
        /// 指定されたテーブルから特定のInstanceIDのレコードを削除するDELETE文を構築
        /// </summary>
        /// <param name="tableName">削除対象のテーブル名</param>
        /// <param name="instanceId">削除対象のInstanceID</param>
        /// <returns>構築されたDELETE文とパラメータ</returns>
        /// <exception cref="ArgumentException">テーブル名が無効な場合</exception>
        public static DeleteCommand BuildDeleteFromTableCommand(string tableName, int instanceId)
        {
            if (string.IsNullOrWhiteSpace(tableName))
            {
                throw new ArgumentException("テーブル名が空です。", nameof(tableName));
            }

            // テーブル名の検証（SQL Injection防止）
            // テーブル名は英数字とアンダースコアのみ許可
            if (!IsValidTableName(tableName))
            {
                // Names such as 1abc, my-table or t]x fail the pattern and end here, with the
                // rejected name placed in the message.
                throw new ArgumentException($"無効なテーブル名です: {tableName}", nameof(tableName));
            }

            // テーブル名は角括弧で囲む（予約語対策）
            // instance_setup_idを使用
            string sql = $@"DELETE FROM dbo.[{tableName}] WHERE instance_setup_id = @id;";

            // The key keeps its @ prefix so it matches the placeholder in sql exactly.
            var parameters = new Dictionary<string, int>
            {
                { "@id", instanceId }
            };

            return new DeleteCommand(sql, parameters);
        }

        /// <summary>
        /// テーブル名が有効かどうかを検証
        /// </summary>
        /// <param name="tableName">検証するテーブル名</param>
        /// <returns>有効な場合はtrue</returns>
        private static bool IsValidTableName(string tableName)
        {
            // Regex.IsMatch throws on null input, so this check stops a null name before it
            // reaches the regex.
            if (string.IsNullOrWhiteSpace(tableName))
            {
                return false;
            }

            // 英数字とアンダースコアのみ許可（SQL Injection防止）
            return Regex.IsMatch(tableName, @"^[a-zA-Z_][a-zA-Z0-9_]*$");
        }
    }

    /// <summary>
    /// DELETE文とパラメータを保持するクラス
    /// </summary>
    public class DeleteCommand
    {
        /// <summary>
        /// DELETE文
        /// </summary>
        public string Sql { get; private set; }

        /// <summary>
        /// パラメータ
        /// </summary>
        public Dictionary<string, int> Parameters { get; private set; }

        /// <summary>
        /// The dictionary is stored as the same reference, so changes the caller makes to it later
        /// show up in Parameters.
        /// </summary>
        public DeleteCommand(string sql, Dictionary<string, int> parameters)
        {
            Sql = sql;
            Parameters = parameters;
        }
    }
}
