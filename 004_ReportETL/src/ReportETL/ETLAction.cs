/*
 * Runs one extract-transform-load pass. Data comes from an archive database through
 * ArchiveAccessor and goes into a report database through ReportAccessor, driven by an XML
 * parameter element parsed into extraction, transformation and loading settings. Run opens both
 * accessors through open, applies any environment change and lists the terms. It then fetches and
 * filters instances, and for each term merges per-instance summaries, makes sure the data and
 * inventory tables exist, copies inventory and writes each tag's records inside a named
 * transaction. The accessors live in Run's locals and are released by close. Each failing stage
 * has its own negative return code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ReportETL.Models;
using ReportETLConfigure;
using ReportETLConfigure.DB;
using ReportETLConfigure.ETL;
using ReportETLConfigure.Log;
using Logger = ReportETLConfigure.Log.Logger;

namespace ReportETL
{
    /// <summary>
    /// The et, trs and ld settings are fixed by the constructor; Run opens fresh accessors on each
    /// call.
    /// </summary>
    public class ETLAction
    {
        /// <summary>
        /// et supplies the target items, the sampling interval and the archive connection, trs
        /// supplies the EBomIns exclusion list, and ld supplies the report connection and SaveUnit.
        /// </summary>
        private Extraction et;
        private Transformation trs;
        private Loading ld;
        /// <summary>
        /// Set by open and by the failure paths of Run, taken from the failing accessor or
        /// exception; Program logs it when Run returns a nonzero code.
        /// </summary>
        public string LastErrMsg { get; private set; }
        /// <summary>
        /// Falls back to SamplingInterval.DefaultInterval when the transformation carries no
        /// interval.
        /// </summary>
        protected SamplingInterval SamplingInterval
        {
            get
            {
                if (null == trs.Interval)
                {
                    return SamplingInterval.DefaultInterval;
                }
                else
                {
                    return trs.Interval;
                }
            }
        }

        /// <summary>
        /// Throws FormatException, with the expected element name as its message, when the root
        /// name is wrong or the extraction or loading element is absent. Only the first matching
        /// child of each kind is read.
        /// </summary>
        public ETLAction(XElement xe)
        {
            if(!xe.Name.Equals(BomETLConfigure.ParamRoot))
            {
                throw new FormatException(BomETLConfigure.ParamRoot.ToString());
            }

            XElement pe = xe.Elements(BomETLConfigure.PExtraction).FirstOrDefault();
            if (null == pe)
            {
                throw new FormatException(BomETLConfigure.PExtraction.ToString());
            }
            et = new Extraction(pe);
            pe = xe.Elements(BomETLConfigure.PTransformation).FirstOrDefault();
            // A transformation element is optional; when present it is also handed to the
            // extraction through SetParam.
            if(null != pe)
            {
                trs = new Transformation(pe);
                et.SetParam(trs);
            }
            else
            {
                // An empty Transformation keeps trs non-null, so Run can read trs.EBomIns with no
                // transformation element.
                trs = new Transformation();
            }
            pe = xe.Element(BomETLConfigure.PLoading);
            if (null == pe)
            {
                throw new FormatException(BomETLConfigure.PLoading.ToString());
            }
            ld = new Loading(pe);

        }

        /// <summary>
        /// Returns 0 on success or when there is no term or no instance to process. On failure it
        /// returns -100 for a connection, -101 for an environment change, -102 for the environment
        /// check, -103 for the term list, -104 for the instance list and -105 for any error while
        /// loading terms.
        /// </summary>
        public int Run()
        {
            Logger.Instance.Trace("");
            ReportAccessor ra = null;
            ArchiveAccessor aa = null;
            //処理要求時
            DateTime RequestTime = DateTime.Now;

            Logger.Instance.Trace("Connect Try...");
            // On failure open has already set LastErrMsg and released both accessors, so nothing
            // is left to close here.
            if (!open(RequestTime, out ra, out aa))
            {
                //DB接続失敗
                return -100;
            }
            Logger.Instance.Trace("Connect Success...");
            Logger.Instance.Trace("Check EnvironmentChange...");
            
            // インスタンス除外リストの構築（EBomInsから抽出）
            List<int> exclusInstances = trs.EBomIns.Select(r => r.InstanceSetupId).ToList();
            // ArchiveAccessorに除外リストを設定
            aa.SetExclusInstances(exclusInstances);
            
            // The inner catch handles a failing EnvironmentChange and returns -101 itself, so the
            // outer catch sees only a failing IsEnvironmentChange, which gives -102.
            try
            {
                if (ra.IsEnvironmentChange(et, ld))
                {
                    Logger.Instance.Info("EnvironmentChange...");
                    try
                    {
                        //バインド変更
                        ra.EnvironmentChange(et, ld);
                    }
                    catch (Exception ex)
                    {
                        //バインド失敗
                        Logger.Instance.Exception(ex.Message);
                        LastErrMsg = ra.LastErrorMsg;
                        close(ref ra, ref aa);
                        return -101;
                    }
                }
            }
            catch (Exception ex)
            {
                //世代テーブル確認失敗
                Logger.Instance.Exception(ex.Message);
                LastErrMsg = ra.LastErrorMsg;
                close(ref ra, ref aa);
                return -102;
            }

            Logger.Instance.Trace("Get Term List...");
            List<TermDATA> termList = new List<TermDATA>();
            // CreateTermList fills termList through ref; false means the list could not be built,
            // not that it is empty.
            if (!ra.CreateTermList(ref termList))
            {
                //termList作成失敗
                LastErrMsg = ra.LastErrorMsg;
                close(ref ra, ref aa);
                return -103;
            }
            Logger.Instance.Trace(termList.Count.ToString());

            // With no term there is nothing to load.
            if (termList.Count == 0)
            {
                close(ref ra, ref aa);
                return 0;
            }
            // Min and Max are taken before terms starting after RequestTime are removed, so
            // maxDate still reaches the end of the latest listed term.
            var minDate = termList.Min(r => r.StartDate);
            var maxDate = termList.Max(r => r.EndDate);
            termList.RemoveAll(r => r.StartDate > RequestTime);

            List<BomInstanceDATA> fullInstances = new List<BomInstanceDATA>();
            // The range runs from DateTime.MinValue, so every instance up to the end of the latest
            // listed term is fetched at once and shared by all terms.
            if (!aa.GetInstances(DateTime.MinValue, maxDate, ref fullInstances))
            {
                //全インスタンス取得失敗
                Logger.Instance.Error(aa.LastErrorMsg);
                LastErrMsg = aa.LastErrorMsg;
                close(ref ra, ref aa);
                return -104;
            }
            // Excluded instances are matched by id alone, the only field they carry. With no
            // instances left, the run returns 0 before any term is registered or written.
            fullInstances = fullInstances.Where(r => !aa.ExtInstances.Any(e => e.InstanceId == r.InstanceId)).ToList();
            if(fullInstances.Count == 0)
            {
                close(ref ra, ref aa);
                return 0;
            }

            // Set by either catch; it decides whether the finally block purges old terms and
            // whether -105 is returned.
            bool bAnyError = false;
            try
            {
                // Terms are processed in list order. Any exception leaves the loop, so the
                // remaining terms are not processed in this run.
                foreach (TermDATA term in termList)
                {
                    int termId = term.TermId;
                    Logger.Instance.Trace("TermId Updating...");
                    // int.MinValue marks a term with no stored id; SetTermData registers it and
                    // returns the new id, or int.MinValue again when it fails, which the next
                    // check turns into an exception.
                    if(int.MinValue == termId)
                    {
                        //今回から
                        termId = ra.SetTermData(term, DateTime.MinValue);
                    }
                    if(int.MinValue == termId)
                    {
                        //TermId id Get Fail
                        Logger.Instance.Error("TermId Updating Fail...");
                        throw new Exception(ra.LastErrorMsg);
                    }

                    //サンプリング対象データ
                    Dictionary<int, List<SummaryDATA>> summaries = new SummariesById();

                    //今回作成分
                    //RESERVE:途中失敗からの再開処理は別途設計しデフォルト無効(正常終了時のみ日時を前送り)
                    if (term.TermId != termId)
                    {
                        //FirstTime
                        term.TermId = termId;
                        // A freshly assigned id starts with empty summaries.
                        Logger.Instance.Info("TermId[" + term.TermId.ToString() + "]:" + term.StartDate.ToString() + " to " + term.EndDate.ToString());
                    }
                    else
                    {
                        //中断処理分
                        ra.GetSummary(term, ref summaries);
                        // A term that already had an id reloads its saved summaries, so the items
                        // gathered below are merged into them instead of replacing them.
                        Logger.Instance.Info("TermId[" + term.TermId.ToString() + "]:" + term.StartDate.ToString() + " to " + term.EndDate.ToString());
                    }

                    if(!fullInstances.Count.Equals(0))
                    {
                        //各監視対象要素分
                        foreach (ETLItem item in et.TargetItems)
                        {
                            Dictionary<int, List<SummaryDATA>> currItem = new SummariesById();
                            // CreateSummaries fills currItem keyed by instance id for one target
                            // item; when it returns false that item adds nothing and no error is
                            // raised.
                            if (aa.CreateSummaries(ref fullInstances, termId, term.StartDate, item, ref currItem))
                            {
                                //既存のカレント条件分
                                foreach (var currSummaries in currItem)
                                {
                                    //既存分とのランキング数を精査
                                    if (!summaries.ContainsKey(currSummaries.Key))
                                    {
                                        //無ければ追加
                                        summaries.Add(currSummaries.Key, currSummaries.Value);

                                    }
                                    else
                                    {
                                        //すでに登録済みの場合は精査対象の条件数の差分確認
                                        var diffCounts = currSummaries.Value.Except(summaries[currSummaries.Key]);

                                        //今回収集のみの条件数を監査対象に五回
                                        foreach (SummaryDATA itemForAdd in diffCounts)
                                        {
                                            // Only entries not already present, as SummaryDATA
                                            // equality judges, are appended. For example, existing
                                            // [A, B] and current [B, C] leave [A, B, C].
                                            summaries[currSummaries.Key].Add(itemForAdd);
                                        }
                                        foreach (SummaryDATA updtItem in currSummaries.Value.Except(diffCounts))
                                        {
                                            // TermIDを初期化
                                            var targetItem = summaries[currSummaries.Key].Where(r => (r.Tag.Kind.Equals(updtItem.Tag.Kind) && r.MonitorId.Equals(updtItem.MonitorId))).FirstOrDefault();
                                            // The first existing entry with the same Tag.Kind and
                                            // MonitorId takes the freshly collected Tag; with no
                                            // match nothing changes.
                                            if (targetItem != null)
                                            {
                                                targetItem.Tag = updtItem.Tag;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //テーブル作成
                    var targetNames = et.TargetItems.Select(r => r.Name).Distinct().ToList();
                    // Required table names come from the term start and the distinct target names.
                    // Tables already listed are removed, so CreateTables receives only the missing
                    // ones, possibly none.
                    var requiredTables = SummaryDATA.TableNames(term.StartDate, targetNames);
                    List<string> tables = new List<string>();
                    if (!ra.GetDataTableList(term.StartDate, ref tables))
                    {
                        Logger.Instance.Error(ra.LastErrorMsg);
                        throw new Exception(ra.LastErrorMsg);
                    }
                    requiredTables.RemoveAll(tables.Contains);
                    if (!ra.CreateTables(requiredTables))
                    {
                        Logger.Instance.Error(ra.LastErrorMsg);
                        throw new Exception(ra.LastErrorMsg);
                    }

                    //インベントリ作成（世代開始日時指定で現世代のテーブル名を定義している）
                    if (!tables.Contains(term.InventoryTableName) && !ra.CreateInventoryTable(term.StartDate, term.InventoryTableName))
                    {
                        // Reached only when the inventory table was missing and creating it
                        // failed; an existing table skips creation through the short-circuit.
                        Logger.Instance.Error(ra.LastErrorMsg);
                        throw new Exception(ra.LastErrorMsg);
                    }

                    //前回保存したインスタンス数が取得できれば、インスタンス追加削除を確認できる。
                    bool bPerfectSample = RequestTime < term.EndDate;   // 世代最終値確認

                    //インベントリ
                    Logger.Instance.Trace("GetInventory ...");
                    // Each instance is fetched and stored on its own through a one-entry
                    // dictionary keyed by its id. A failure in either call throws to the outer
                    // catch.
                    foreach (BomInstanceDATA ins in fullInstances)
                    {
                        List<InventoryDATA> inventoryItem = new List<InventoryDATA>();
                        Dictionary<int, List<InventoryDATA>> inventoryById = new Dictionary<int, List<InventoryDATA>>()
                        {
                            {ins.InstanceId,inventoryItem},
                        };

                        if (!aa.GetInventory(term.StartDate, term.EndDate, ref inventoryById))
                        {
                            //世代インスタンス設定情報取得失敗
                            Logger.Instance.Error(aa.LastErrorMsg);
                            throw new Exception(aa.LastErrorMsg);
                        }
                        Logger.Instance.Trace("GetInventory ...[" + ins.InstanceId.ToString() + ":" + inventoryItem.Count.ToString() + "]");
                        if (!ra.SetInventory(term.StartDate, term.InventoryTableName, ref inventoryById))
                        {
                            //世代インスタンス設定情報保存失敗
                            Logger.Instance.Error(ra.LastErrorMsg);
                            throw new Exception(ra.LastErrorMsg);
                        }
                    }

                    Logger.Instance.Trace("Inventory Update...");
                    // Every summary entry with a TrsItem is prepared against the report accessor
                    // before any data is loaded; entries without one are skipped.
                    foreach (var currSummaries in summaries.Values)
                    {
                        foreach (SummaryDATA summaryItem in currSummaries)
                        {
                            if (summaryItem.TrsItem != null)
                            {
                                summaryItem.TrsItem.Prepare(ra);                            
                            }
                        }
                    }

                    Logger.Instance.Trace("Start Loading...");

                    // Summaries of instances whose setup id is in EBomIns are dropped before
                    // loading, and each removed id is logged.
                    foreach (int removed in summaries.RemoveExcludedInstances(trs.EBomIns.Select(r => r.InstanceSetupId)))
                    {
                        Logger.Instance.Trace(string.Format("Excluded instance {0} removed from summaries", removed));
                    }
                    // Collects the instances already saved with SetBomInstances for this term, so
                    // each is saved at most once per term.
                    List<BomInstanceDATA> compInstances = new List<BomInstanceDATA>();
                    foreach (var instanceItem in summaries)
                    {
                        int instanceId = instanceItem.Key;
                        foreach (var tagItem in instanceItem.Value)
                        {
                            //Transform(全レコード)
                            List<SummaryDATA> summary = new List<SummaryDATA>()
                            {
                                tagItem,
                            };
                            // The one-element list lets the list-based GetData fill this single
                            // tag for the term's date range.
                            if (!aa.GetData(term.StartDate, term.EndDate, ref summary))
                            {
                                Logger.Instance.Error(aa.LastErrorMsg);
                                throw new Exception(aa.LastErrorMsg);
                            }

                            // 世代最終値確認
                            if (bPerfectSample)
                            {
                                //最終値について
                                tagItem.ExceptLastSample(et.Interval.Value);
                            }


                            ReportDATA reportRecords;
                            // A nonzero MonId is resampled at the extraction interval; MonId 0
                            // loads the raw records as they are.
                            if (!tagItem.Tag.MonId.Equals(0))
                            {
                                //Transform(Sampling)
                                reportRecords = tagItem.Sampling(et.Interval.Value);
                            }
                            else
                            {
                                reportRecords = tagItem.Records;
                            }
                            // Tags with no new records are skipped: no transaction is started and
                            // their records are not cleared.
                            if (!reportRecords.NewRecordCount.Equals(0))
                            {
                                //TransForm(増減値算出)
                                tagItem.CalculateIncrementalValue();

                                //残存量算出後、ロールバック用にSampling値を退避
                                var restoralName = tagItem.MonitorId.ToString() + "_" + RequestTime.ToString("yyyyMMdd_hhmmss");
                                // The restore name is MonitorId, an underscore and RequestTime as
                                // yyyyMMdd_hhmmss, where hh is the 12-hour hour. For example,
                                // MonitorId 12 at 14:30:05 gives a name ending 12_<date>_023005.
                                // Begin comes before SetData, so a failure in SetData or
                                // SetSummary can be undone with RollBack under the same name.
                                ra.Begin(restoralName);
                                try
                                {
                                    //作業テーブル退避
                                    //Loading(世代テーブルSho保存)
                                    if (!ra.SetData(tagItem.TableName, reportRecords))
                                    {
                                        Logger.Instance.Error(tagItem.TableName + " [SetData]: " + ra.LastErrorMsg);
                                        throw new Exception(ra.LastErrorMsg);
                                    }

                                    //最終値日時をWaterMarkでも使用
                                    var lastRecord = reportRecords.LastOrDefault();

                                    //世代設定情報
                                    //WaterMark
                                    if (!tagItem.Tag.MonId.Equals(0))
                                    {
                                        // bPerfectSample is true while the term is still open,
                                        // that is when RequestTime is before EndDate. Then the
                                        // watermark follows the last written record; for a closed
                                        // term it is set to the term's EndDate. With a 5-minute
                                        // interval and a last record at 10:05, NewestDate becomes
                                        // 10:10.
                                        if (bPerfectSample)
                                        {
                                            //世代最終値確認が不要な場合は現状の最終値の次（5分サンプリング幅）を次回処理開始日時に設定
                                            tagItem.NewestDate = lastRecord.RecTime.AddMinutes(et.Interval.Value);                                            
                                        }
                                        else
                                        {
                                            //世代最終値確認が必要な場合、設定終了日時を世代終了日時に設定
                                            tagItem.NewestDate = term.EndDate;
                                        }
                                    }
                                    else
                                    {
                                        if (bPerfectSample)
                                        {
                                            //RecTimeはミリ秒までを扱って無いため、最終レコード+3ms（仕様上のミリ秒向数の最小値）を次回処理開始日時に設定
                                            tagItem.NewestDate = lastRecord.RecTime.AddMilliseconds(3);
                                        } 
                                        else 
                                        {
                                            //世代最終値確認が必要な場合、設定終了日時を世代終了日時に設定
                                            tagItem.NewestDate = term.EndDate;
                                        }
                                    }
                                    //世代設定情報登録
                                    if (!ra.SetSummary(tagItem))
                                    {
                                        Logger.Instance.Error("[SetSummary]: " + ra.LastErrorMsg);
                                        throw new Exception(ra.LastErrorMsg);
                                    }

                                    // Commit runs only after both the data and the summary with
                                    // its new watermark are written, so they persist together.
                                    ra.Commit();
                                    //一回の世代更新で各インスタンスも最新のものに更新
                                    var instance = fullInstances.Where(r => r.InstanceId.Equals(instanceId)).SingleOrDefault();
                                    if (instance == null)
                                    {
                                        // Excluded等でfullInstancesに含まれない→スキップ
                                        Logger.Instance.Warn(string.Format("Instance {0} not found in fullInstances (possibly excluded), skipping...", instanceId));
                                        // The continue moves on to the next tag, and the finally
                                        // block still runs ShrinkLog and ClearRecords.
                                        continue;
                                    }
                                    // Instances already saved for this term are not saved again
                                    // for their other tags.
                                    if (!compInstances.Contains(instance))
                                    {
                                        //特定インスタンスの対象世代を完了終了日時で更新
                                        compInstances.Add(instance);
                                        //ロード対象BOMインスタンスの現時点での最新状態を保存
                                        Logger.Instance.Trace("BomInstance Updating...");
                                        ra.SetBomInstances(term.TermId, new List<BomInstanceDATA>() { instance });
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // ここから下をcatchした場合
                                    // →直前で実行しようとしたRestoralを出力
                                    bAnyError = true;
                                    Logger.Instance.Exception(ex.Message);
                                    ra.RollBack(restoralName);
                                    Logger.Instance.Error(term.TermId.ToString() + ":" + tagItem.MonitorId.ToString() + " RollBacked...");
                                    // Rethrowing sends control to the outer catch, so no further
                                    // tags or terms are loaded, and the finally block still clears
                                    // this tag.
                                    throw;
                                }
                                finally
                                {
                                    //作業テーブルをクリア(失敗してもクリア（後始末))
                                    ra.ShrinkLog();
                                    // Runs after success, failure and continue, so the log is
                                    // shrunk and the tag's records are cleared in every case.
                                    tagItem.ClearRecords();
                                }
                            }
                        }
                    }
                    //世代終了
                    ra.SetTermData(term);
                }
            }
            catch (Exception ex)
            {
                // LastErrMsg takes the exception's message, which for most throws above is the
                // failing accessor's LastErrorMsg.
                bAnyError = true;
                Logger.Instance.Exception(ex.Message);
                Logger.Instance.Error(Properties.Resources.MsgErrAborting);
                LastErrMsg = ex.Message;
            }
            finally
            {
                // Old terms are purged only when every term loaded without error; on any error
                // they are kept.
                if (!bAnyError)
                {
                    Logger.Instance.Trace("Complete Loading...");
                    //成功した場合

                    //上位で保存世代数分を残し廃棄
                    List<TermDATA> delList = new List<TermDATA>();
                    if (ra.GetTermList(ref delList))
                    {
                        // Only terms whose end date falls before their execution date are
                        // candidates. They are ordered newest TermId first and the first SaveUnit
                        // are kept. With SaveUnit 3 and candidates 1 to 5, terms 2 and 1 are
                        // deleted. When GetTermList fails, nothing is purged and no error is
                        // raised.
                        delList = delList.Where(r => r.EndDate.Date < r.ExeDate.Date).OrderByDescending(r => r.TermId).Skip(ld.SaveUnit).ToList();
                        ra.DeleteTermLists(ref delList);
                    }
                }

                // close runs after the purge because the purge still needs the report connection.
                close(ref ra, ref aa);
            }
            Logger.Instance.Trace("Terminate");

            if(bAnyError)
            {
                // Returned when either catch ran, including a failure inside a single tag's
                // transaction.
                return -105;
            }
            return 0;
        }
        /// <summary>
        /// The report accessor is opened first, and the archive accessor is opened only after it
        /// succeeds. On any failure both are released and the out parameters end up null, so Run
        /// must not use them.
        /// </summary>
        private bool open(DateTime requestTime, out ReportAccessor ra, out ArchiveAccessor aa)
        {
            Logger.Instance.Trace("");
            bool bResult = true;
            bool bConnectRelease = false;

            // The report accessor receives requestTime, the same moment Run uses for its term
            // cut-off.
            ra = new Bom6Report(requestTime, ld.ConnectInfo());
            aa = new Bom6Archive(et.ConnectInfo());

            Logger.Instance.Info("Report DataBase Server:" + ld.ConnectInfo().Server);
            if (!ra.Open(true)) //直接接続
            {
                //Loading(DW)サーバ接続失敗
                Logger.Instance.Error("Loading Server Open Fail :" + ra.LastErrorMsg);
                LastErrMsg = ra.LastErrorMsg;
                bResult = false;
            }
            else
            {
                // From here the report connection is open, so a later failure must release it.
                bConnectRelease = true;
                Logger.Instance.Info("Archive DataBase Server:" + et.ConnectInfo().Server);
                if(!aa.Open())
                {
                    //Extraction(OLTP)サーバ接続失敗
                    Logger.Instance.Error("Extraction Server Open Fail :" + aa.LastErrorMsg);
                    LastErrMsg = aa.LastErrorMsg;
                    bResult = false;
                }
            }

            if (!bResult)
            {
                // When the report open itself failed, bConnectRelease is false and the report
                // accessor is closed with false.
                close(ref ra, ref aa, bConnectRelease);
            }

            return bResult;
        }
        /// <summary>
        /// Each non-null accessor is closed, disposed and set to null through ref, so a second call
        /// does nothing. The report log is shrunk first, and isConnectRelease is passed only to the
        /// report accessor's Close.
        /// </summary>
        private void close(ref ReportAccessor ra, ref ArchiveAccessor aa, bool isConnectRelease = true)
        {
            Logger.Instance.Trace("");
            if (null != ra)
            {
                Logger.Instance.Info("Report DataBase Server:" + ld.ConnectInfo().Server);
                ra.ShrinkLog();
                ra.Close(isConnectRelease);
                ra.Dispose();
                ra = null;
            }
            if (null != aa)
            {
                Logger.Instance.Info("Archive DataBase Server:" + et.ConnectInfo().Server);
                aa.Close();
                aa.Dispose();
                aa = null;
            }
        }
    }
}
