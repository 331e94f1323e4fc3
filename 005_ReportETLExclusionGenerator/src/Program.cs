/*
 * Console entry point that rebuilds the ETL exclusion list from a whitelist CSV and can optionally
 * delete Report DB data for excluded instances. Main takes a named mutex in the Global namespace
 * so that only one run proceeds at a time. RunMain then goes through fixed stages: load
 * BomETLConfigure, read the whitelist, map it against all Archive DB instances, write the excluded
 * IDs into the configuration and, with the delete option, remove Report DB data for the excluded
 * instances whose name is unique. Each stage returns a RESULT_CODE, and the first failure becomes
 * the exit code.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ReportETLConfigure;
using ReportETLConfigure.DB;
using ReportETLConfigure.Log;
using ReportETLConfigure.ETL;
using ReportETLConfigure.DTOs;
using ReportETLConfigure.Interfaces;
using System.IO;
using ReportETLExclusionGenerator.Arguments;
using ReportETLExclusionGenerator.DB.Report;
using ReportETLExclusionGenerator.Models;
using ReportETLExclusionGenerator.Services;

namespace ReportETLExclusionGenerator
{
    internal sealed class Program
    {
        /// <summary>
        /// The Global\\ prefix places the mutex in the global kernel namespace, so runs started in
        /// different Windows sessions also exclude each other.
        /// </summary>
        private const string MUTEX_NAME = "Global\\ReportETLExclusionGenerator";
        
        static int Main(string[] args)
        {
            Mutex mutex = null;
            bool mutexAcquired = false;
            try
            {
                // Requesting initial ownership means the creating process holds the mutex at once;
                // createdNew is false when another process already created it, and in that case
                // this process does not own it.
                mutex = new Mutex(true, MUTEX_NAME, out bool createdNew);
                
                if (!createdNew)
                {
                    Console.Error.WriteLine("エラー: 既に別のインスタンスが起動しています。");
                    // Exit code -10 covers both the already-running case and mutex initialization
                    // failures, and is kept apart from -1 for bad arguments.
                    return -10;
                }
                
                // This is set only after ownership is confirmed, because ReleaseMutex throws when
                // called by a thread that does not own the mutex.
                mutexAcquired = true;
                
                return RunMain(args);
            }
            catch (Exception ex) when (ex is DirectoryNotFoundException || ex is PathTooLongException || ex is IOException || ex is UnauthorizedAccessException || ex is WaitHandleCannotBeOpenedException || ex is System.ArgumentException)
            {
                // The filter also matches these exception types when they escape RunMain, for
                // example an IOException while creating the log directory; such a case is reported
                // with this same mutex message and -10, and other exception types propagate.
                Console.Error.WriteLine("エラー: 排他制御（Mutex）の初期化に失敗しました。");
                Console.Error.WriteLine($"詳細: {ex.GetType().Name}: {ex.Message}");
                return -10;
            }
            finally
            {
                // Release comes before Dispose, and Dispose runs even if the release throws; the
                // mutex is held for the whole of RunMain and is released on each of its return
                // paths.
                if (mutex != null)
                {
                    try
                    {
                        if (mutexAcquired)
                        {
                            mutex.ReleaseMutex();
                        }
                    }
                    finally
                    {
                        mutex.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Returns 0 on success or help, -1 on an argument error, and otherwise the first failing
        /// stage's RESULT_CODE cast to int.
        /// </summary>
        private static int RunMain(string[] args)
        {
            CommandLineOptions options = new CommandLineOptions();
            // Argument errors and help are handled before MyLogger is created, so these paths
            // produce no log file.
            if (!options.ParseArgument(args))
            {
                Console.WriteLine($"エラー: {options.ErrorMessage}");
                CommandLineOptions.ShowUsage();
                return -1;
            }
            
            if (options.ShowHelp)
            {
                CommandLineOptions.ShowUsage();
                return 0;
            }
            
            // Every early return below leaves the using block without MakeSuccess, so MyLogger
            // keeps that run's log as the error log.
            using (var log = new MyLogger())
            {
                log.Instance.Info("=== ReportETLExclusionGenerator 開始  ===");
                log.Instance.Info($"CSV: {options.CsvPath}");
                log.Instance.Info($"Delete: {options.DeleteReportData}");
                
                var resCode = LoadBomETLConfigure(log.Instance, out BomETLConfigure bomConfig);
                if(resCode != RESULT_CODE.SUCCESS)
                {
                    return (int)resCode;
                }
                
                resCode = LoadUserInfo(options.CsvPath, log.Instance, out List<UserInfoRecord> userRecords);
                if(resCode != RESULT_CODE.SUCCESS)
                {
                    return (int)resCode;
                }
                
                // The deletable list is a subset of the excluded instances, limited to those whose
                // name occurs only once among them.
                resCode = ExecuteETLExclusion(bomConfig, userRecords, log.Instance, out List<int> exclusionIds, out List<int> deletableExclusionIds);
                if(resCode != RESULT_CODE.SUCCESS)
                {
                    return (int)resCode;
                }
                
                // 削除オプション指定時のみ Report DB のデータを削除
                if (options.DeleteReportData)
                {
                    // This runs after the exclusion configuration has already been saved, so a
                    // cleanup failure returns an error code but leaves the written exclusions in
                    // place.
                    resCode = CleanupReportData(bomConfig, deletableExclusionIds, log.Instance);
                    if(resCode != RESULT_CODE.SUCCESS)
                    {
                        return (int)resCode;
                    }
                }
                
                log.Instance.Info("=== ReportETLExclusionGenerator 終了 ===");
                // MakeSuccess comes last, so the log is deleted only when every stage, including
                // the optional cleanup, has completed.
                log.MakeSuccess();
                return 0;
            }
        }

        /// <summary>
        /// Both a false Load result and any exception map to ERROR_LOAD_CONFIG; config is assigned
        /// even on failure.
        /// </summary>
        private static RESULT_CODE LoadBomETLConfigure(Logger logger, out BomETLConfigure config)
        {
            config = new BomETLConfigure();
            try
            {
                if (!config.Load())
                {
                    logger.Error("設定ファイルのロードに失敗しました。");
                    return RESULT_CODE.ERROR_LOAD_CONFIG;
                }
                logger.Info("設定ファイルロード完了");
                return RESULT_CODE.SUCCESS;
            }
            catch (Exception ex)
            {
                logger.Error($"設定ファイルロードエラー: {ex.Message}");
                return RESULT_CODE.ERROR_LOAD_CONFIG;
            }
        }

        private static RESULT_CODE LoadUserInfo(string userInfoPath, Logger logger, out List<UserInfoRecord> userRecords)
        {
            userRecords = new List<UserInfoRecord>();
            try
            {
                userRecords = Services.CsvReader.ReadUserInfo(userInfoPath);
                // An empty whitelist is rejected because every Archive DB instance not on the
                // whitelist becomes excluded, so an empty list would exclude all of them; a
                // header-only file also ends here.
                if (userRecords.Count == 0)
                {
                    logger.Error("ホワイトリストが空です");
                    return RESULT_CODE.ERROR_READ_CSV;
                }
                Logger.Instance.Info($"ホワイトリスト読み込み完了: {userRecords.Count} 件");
                return RESULT_CODE.SUCCESS;
            }
            catch(InvalidDataException ex)
            {
                // CsvReader raises this for a missing or malformed header; all three catch
                // branches return ERROR_READ_CSV and differ only in the log text.
                logger.Error($"CSVファイル形式エラー: {ex.Message}");
                return RESULT_CODE.ERROR_READ_CSV;
            }
            catch(FileNotFoundException ex)
            {
                logger.Error($"CSVファイルが見つかりません: {ex.Message}");
                return RESULT_CODE.ERROR_READ_CSV;
            }
            catch (Exception ex)
            {
                logger.Error($"CSV読み込みエラー: {ex.Message}");
                return RESULT_CODE.ERROR_READ_CSV;
            }
        }

        /// <summary>
        /// The out lists start empty, so callers get non-null lists on every failure path. The
        /// archive accessor stays open across both the mapping and the configuration write, and the
        /// using block disposes it on every return.
        /// </summary>
        private static RESULT_CODE ExecuteETLExclusion(BomETLConfigure config, List<UserInfoRecord> userRecords, Logger logger, out List<int> exclusionIds, out List<int> deletableExclusionIds)
        {
            exclusionIds = new List<int>();
            deletableExclusionIds = new List<int>();
            
            ArchiveAccessor archiveAccessor = null;
            var resCode = CreateArchiveAccessor(config, logger, out archiveAccessor);
            if(resCode != RESULT_CODE.SUCCESS || archiveAccessor == null)
            {
                return resCode;
            }
            
            using (archiveAccessor)
            {
                if (!archiveAccessor.Open())
                {
                    logger.Error($"Archive DB への接続に失敗しました: {archiveAccessor.LastErrorMsg}");
                    return RESULT_CODE.ERROR_ARCHIVE_DB_CONNECT_FAILED;
                }
                
                var mapper = new InstanceMapper(archiveAccessor);
                resCode = ProcessInstanceMapping(mapper, userRecords, logger, out exclusionIds, out deletableExclusionIds);
                if(resCode != RESULT_CODE.SUCCESS)
                {
                    return resCode;
                }
                resCode = GenerateExclusionConfigHelper(config, exclusionIds, logger);
                if(resCode != RESULT_CODE.SUCCESS)
                {
                    return resCode;
                }
            }
            return RESULT_CODE.SUCCESS;
        }

        /// <summary>
        /// A missing Extraction section returns ERROR_LOAD_CONFIG, while an exception while
        /// building the Bom6Archive returns ERROR_ARCHIVE_DB_CONNECT_FAILED; no connection is
        /// opened here.
        /// </summary>
        private static RESULT_CODE CreateArchiveAccessor(BomETLConfigure config, Logger logger, out ArchiveAccessor archiveAccessor)
        {
            archiveAccessor = null;
            try
            {
                if (!config.TryGetExtraction(out Extraction extraction))
                {
                    logger.Error("Extraction 設定の取得に失敗しました。");
                    return RESULT_CODE.ERROR_LOAD_CONFIG;
                }
                
                archiveAccessor = new Bom6Archive(extraction.ConnectInfo());
                logger.Info("Archive DB アクセス作成完了");
                return RESULT_CODE.SUCCESS;
            }
            catch (Exception ex)
            {
                logger.Error($"Archive DB アクセス作成エラー: {ex.Message}");
                return RESULT_CODE.ERROR_ARCHIVE_DB_CONNECT_FAILED;
            }
        }

        private static RESULT_CODE ProcessInstanceMapping(InstanceMapper mapper, List<UserInfoRecord> userRecords, Logger logger, out List<int> exclusionIds, out List<int> deletableExclusionIds)
        {
            exclusionIds = new List<int>();
            deletableExclusionIds = new List<int>();
            try
            {
                // 2000年1月1日から現在+1年まで
                var startDate = new DateTime(2000, 1, 1);
                // The window runs from a fixed start in 2000 to one year past the current time,
                // and whatever GetInstances returns for it is treated as the full instance set.
                var endDate = DateTime.Now.AddYears(1);
                
                var allInstances = mapper.GetAllInstances(startDate, endDate);
                // An empty result stops the run before the configuration is touched; carrying on
                // would give an empty exclusion list, and GenerateExclusionConfig would save that,
                // clearing every existing exclusion.
                if (allInstances.Count == 0)
                {
                    logger.Warn("Archive DB からインスタンスが取得できませんでした。");
                    return RESULT_CODE.ERROR_ARCHIVE_DB_CONNECT_FAILED;
                }
                
                exclusionIds = mapper.GetExclusionInstanceIds(userRecords, allInstances);
                deletableExclusionIds = mapper.GetDeletableExclusionInstanceIds(exclusionIds, allInstances);
                logger.Info($"インスタンスマッピング完了: 除外インスタンス数 {exclusionIds.Count} 件, 削除可能 {deletableExclusionIds.Count} 件");
                return RESULT_CODE.SUCCESS;
            }
            catch (Exception ex)
            {
                logger.Error($"インスタンスマッピングエラー: {ex.Message}");
                return RESULT_CODE.ERROR_ARCHIVE_DB_CONNECT_FAILED;
            }
        }

        private static RESULT_CODE GenerateExclusionConfigHelper(BomETLConfigure config, List<int> exclusionIds, Logger logger)
        {
            try
            {
                // An empty list is not an error: the generator still runs, clears the existing
                // exclusions and saves the configuration.
                if (exclusionIds.Count == 0)
                {
                    logger.Info("除外対象インスタンスはありません。既存の除外設定のクリアを試みます。");
                }
                
                var generator = new ExclusionGenerator(config);
                if (!generator.GenerateExclusionConfig(exclusionIds))
                {
                    logger.Error("ETL除外設定生成に失敗しました。");
                    return RESULT_CODE.ERROR_ETL_IGNORE_WRITE_FAILED;
                }
                logger.Info("除外設定生成完了");
                return RESULT_CODE.SUCCESS;
            }
            catch (Exception ex)
            {
                logger.Error($"ETL除外設定生成エラー: {ex.Message}");
                return RESULT_CODE.ERROR_ETL_IGNORE_WRITE_FAILED;
            }
        }

        private static RESULT_CODE CleanupReportData(BomETLConfigure config, List<int> exclusionIds, Logger logger)
        {
            logger.Trace("CleanupReportData 開始");
            // Returns SUCCESS without touching the Report DB when nothing is deletable, which
            // happens when no instance is excluded or every excluded name is shared by several
            // instances.
            if (exclusionIds == null || exclusionIds.Count == 0)
            {
                logger.Info("削除対象インスタンスがありません。");
                return RESULT_CODE.SUCCESS;
            }
            try
            {
                if (!config.TryGetLoading(out Loading loading))
                {
                    logger.Error("Loading 設定の取得に失敗しました。");
                    return RESULT_CODE.ERROR_LOAD_CONFIG;
                }
                
                logger.Info($"Report DB 接続先: Server={loading.Server} , DB={loading.Name}");
                // SafeBom6Report is used so that leaving this block, including through the early
                // returns below, calls Close(true) before disposal.
                using (var reportRepo = new SafeBom6Report(DateTime.Now, loading.ConnectInfo()))
                {
                    if (!reportRepo.Open(true))
                    {
                        logger.Error($"Report DB への接続に失敗しました: {reportRepo.LastErrorMsg}");
                        return RESULT_CODE.ERROR_REPORT_DB_CONNECT_FAILED;
                    }
                    
                    logger.Info($"Report DB データ削除開始: 削除対象インスタンス数 = {exclusionIds.Count}");
                    CleanupResult res = ReportDataCleanupUseCase.CleanupReportDataCore(reportRepo, exclusionIds, logger);
                    
                    // Partial failure counts as failure: any failed deletion returns
                    // ERROR_REPORT_DB_DELETE_FAILED, and the result's summary is logged at warning
                    // level.
                    if (res.HasFailures)
                    {
                        logger.Warn($"Report DB データ削除に失敗しました: {res.GetSummary()}");
                        return RESULT_CODE.ERROR_REPORT_DB_DELETE_FAILED;
                    }
                    else
                    {
                        logger.Info("Report DB データ削除完了");
                    }
                }
                return RESULT_CODE.SUCCESS;
            }
            catch (Exception ex)
            {
                // Exceptions from the configuration lookup, the connection or the deletion all end
                // here as ERROR_REPORT_DB_DELETE_FAILED, whereas a false Open returns the connect
                // error.
                logger.Error($"Report DB データ削除エラー: {ex.Message}");
                return RESULT_CODE.ERROR_REPORT_DB_DELETE_FAILED;
            }
        }
    }
}
