/*
 * Adds query hooks for an archive database to the base connection handling: instances, summary
 * data, monitor items and inventory for a period. Every hook here logs and returns false, so only
 * a derived class that overrides them yields data, and callers read the results through the ref
 * arguments. ExtInstances gathers the instance ids passed to SetExclusInstances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Data.SqlClient;
using System.Data;
using ReportETLConfigure.Log;
using ReportETLConfigure.ETL;
using ReportETLConfigure.ETL.Item;
using ReportETLConfigure.LIB;
using ReportETLConfigure.DB;

namespace ReportETLConfigure.DB
{
    /// <summary>
    /// To access to ArchiveDB directly
    /// </summary>
    public class ArchiveAccessor : Accessor, ReportETLConfigure.Interfaces.IArchiveAccessor
    {
        /// <summary>
        /// Starts empty in the constructor and only grows: SetExclusInstances adds to it and
        /// nothing here removes entries.
        /// </summary>
        public List<BomInstanceDATA> ExtInstances { get; protected set; }
        public ArchiveAccessor(string server, string db, string user, string pass,
                                int dbConTimeOut = 10, int dbConRetryCnt = 3, int dbConRetryInt = 1000, int dbCmdTimeOut = 10,
                                bool trustedConn = false, bool pooling = true, int maxPool = 100, int minPool = 0)
            :base(server, db, user, pass, dbConTimeOut, dbConRetryCnt, dbConRetryInt, dbCmdTimeOut, trustedConn, pooling, maxPool, minPool)
        {   this.ExtInstances = new List<BomInstanceDATA>();
        }

        #region С# issue, HAS TO BE impl generics version 

        /// <summary>
        /// 「貯蔵用と参照用を切り分けたDBシステムを導入したソリューション」において、ユーザが直接指定した期間（このため期間によって任意のテーブル名を切り替える必要がある）
        /// に基づくデータを取得する処理は抽象度が高く、それ故抽象クラスのみ記載し、引数を any-return delegateとしたメソッドの定義に止め、
        /// 派生クラスが対象データ取得に関する詳細な処理を実装するようにする。
        ///
        /// </summary>
        /// <param name="sd"></param>
        /// <param name="ed"></param>
        /// <param name="bids"></param>
        /// <returns></returns>
        public virtual bool GetInstances(DateTime sd, DateTime ed, ref List<BomInstanceDATA> bids)
        {
            // The base hook reports failure and leaves bids untouched.
            Logger.Instance.Trace("");
            return false;
        }

        /// <summary>
        /// Turns the bool-and-ref form into a throwing one: when it returns false, this throws
        /// InvalidOperationException carrying LastErrorMsg. Unless a derived class overrides the
        /// ref form, this always throws.
        /// </summary>
        public List<BomInstanceDATA> GetInstances(DateTime startDate, DateTime endDate)
        {
            var instances = new List<BomInstanceDATA>();
            if (!GetInstances(startDate, endDate, ref instances))
            {
                throw new InvalidOperationException(LastErrorMsg);
            }

            return instances;
        }
        /// <summary>
        /// * WindowsInformationで必要とした、
        /// </summary>
        /// <param name="sd"></param>
        /// <param name="ed"></param>
        /// <param name="sds"></param>
        /// <returns></returns>
        public virtual bool GetData(DateTime sd, DateTime ed, ref List<SummaryDATA> sds)
        {
            Logger.Instance.Trace("");
            return false;
        }

        /// <param name="instances"></param>
        /// <param name="termId"></param>
        /// <param name="sDate"></param>
        /// <param name="item"></param>
        /// <param name="sdts"></param>
        /// <returns></returns>
        public virtual bool CreateSummaries(ref List<BomInstanceDATA> instances, int termId, DateTime sDate, ETLItem item, ref Dictionary<int, List<SummaryDATA>> sdts)
        {
            // Returns false and leaves instances and sdts unchanged.
            Logger.Instance.Trace("");
            return false;
        }

        public virtual bool GetMonitorItemList(DateTime dateFrom, ref Dictionary<int, List<MonitorItem>> monItems)
        {
            Logger.Instance.Trace("");
            return false;
        }
        public virtual bool GetInventory(DateTime dateFrom, DateTime dateTo, ref Dictionary<int, List<InventoryDATA>> inventories)
        {
            Logger.Instance.Trace("");
            return false;
        }
        /// <summary>
        /// Bom-client-library-WCFではGetInstancesのように抽象度を高くしたメソッドを定義できない。しかし、Bom-client-library-EFなら可能。
        /// </summary>
        /// <param name="iids"></param>
        public virtual void SetExclusInstances(List<int> iids)
        {
            // Adds a BomInstanceDATA for each id not yet present, so a repeated id, whether within
            // iids or across calls, never produces a duplicate. Each lookup scans the whole list,
            // so n ids checked against m entries cost about n×m comparisons. A null iids throws.
            foreach (int iid in iids)
            {
                BomInstanceDATA ins = ExtInstances.Where(r => r.InstanceId.Equals(iid)).FirstOrDefault();
                if (ins == null)
                {
                    ExtInstances.Add(new BomInstanceDATA(iid));
                }
            }
        }
        #endregion С# issue HAS TO BE impl generics version
    }
}
