/*
 * Collects the outcome of each instance in a cleanup that covers several instances. Each id goes
 * into the success list or the failure list as it is handled, and a failure also records a message
 * keyed by that id. The totals and flags are computed from the list counts on each read, so
 * nothing needs updating after an add.
 */
using System.Collections.Generic;

namespace ReportETLConfigure.DTOs
{
    /// <summary>
    /// クリーンアップ処理の結果
    /// 複数のインスタンスを削除した際の成功/失敗情報を保持
    /// </summary>
    public class CleanupResult
    {
        /// <summary>
        /// 完全に成功したInstanceID（メインテーブル + 全字句解析テーブルから削除済み）
        /// </summary>
        public List<int> SuccessfulIds { get; private set; }

        /// <summary>
        /// 何らかのエラーが発生したInstanceID
        /// </summary>
        public List<int> FailedIds { get; private set; }

        /// <summary>
        /// 失敗したInstanceIDと対応するエラーメッセージのディクショナリ
        /// </summary>
        public Dictionary<int, string> ErrorMessages { get; private set; }

        /// <summary>
        /// 処理対象の総数
        /// </summary>
        public int TotalProcessed => SuccessfulIds.Count + FailedIds.Count;

        /// <summary>
        /// 失敗が存在するかどうか
        /// </summary>
        public bool HasFailures => FailedIds.Count > 0;

        /// <summary>
        /// すべて成功したかどうか
        /// </summary>
        public bool IsAllSuccess => !HasFailures;

        public CleanupResult()
        {
            SuccessfulIds = new List<int>();
            FailedIds = new List<int>();
            ErrorMessages = new Dictionary<int, string>();
        }

        /// <summary>
        /// 成功したInstanceIDを追加
        /// </summary>
        public void AddSuccess(int instanceId)
        {
            SuccessfulIds.Add(instanceId);
        }

        /// <summary>
        /// 失敗したInstanceIDとエラーメッセージを追加
        /// </summary>
        public void AddFailure(int instanceId, string errorMessage)
        {
            FailedIds.Add(instanceId);
            // The indexer overwrites the message when the same id fails twice, while FailedIds
            // then holds the id twice and TotalProcessed counts both.
            ErrorMessages[instanceId] = errorMessage;
        }

        /// <summary>
        /// 処理結果のサマリーを取得
        /// </summary>
        public string GetSummary()
        {
            // Two successes and one failure give Total: 3, Success: 2, Failed: 1.
            return $"Total: {TotalProcessed}, Success: {SuccessfulIds.Count}, Failed: {FailedIds.Count}";
        }
    }
}
