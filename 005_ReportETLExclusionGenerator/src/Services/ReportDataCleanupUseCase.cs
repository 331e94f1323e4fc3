using System.Collections.Generic;
using ReportETLConfigure;
using ReportETLConfigure.DTOs;
using ReportETLConfigure.Interfaces;
using ReportETLConfigure.Log;

namespace ReportETLExclusionGenerator.Services
{
    /// <summary>
    /// Report DB のデータ削除に関わるユースケース
    /// DB 操作は IReportRepository に委譲し、ロジックのみここに記述する
    /// </summary>
    public static class ReportDataCleanupUseCase
    {
        /// <summary>
        /// 削除インスタンスが存在する場合、リポジトリを呼び出してデータ削除を実行する
        /// </summary>
        /// <param name="repo">データ削除インタフェース</param>
        /// <param name="exclusionIds">削除対象のインスタンス ID リスト</param>
        /// <param name="logger">ログ出力先</param>
        /// <returns>削除結果（削除対象が無ければ空の結果）</returns>
        public static CleanupResult CleanupReportDataCore(IReportRepository repo, List<int> exclusionIds, Logger logger)
        {
            // This repeats the caller's empty check so the method still returns an empty result
            // when called directly.
            if (exclusionIds == null || exclusionIds.Count == 0)
            {
                logger.Info("削除インスタンスはありません");
                return new CleanupResult();
            }

            return repo.DeleteInstancesCompletely(exclusionIds);
        }
    }
}
