/*
 * Keeps a single archive accessor and opens, closes and queries it for the wizard. Each public
 * method delegates to a private static helper that takes the accessor by ref, logs any exception
 * through Logger and rethrows it, so callers get both the log entry and the exception. DbConnect
 * creates a Bom6Archive only when there is no accessor or the current one is closed.
 * DbGetMonitorItemList and DbDisconnect act only on an open accessor, so they have an effect only
 * after a successful DbConnect.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ReportETLConfigure;
using ReportETLConfigure.DB;
using ReportETLConfigure.ETL;
using ReportETLConfigure.Log;

namespace Wizard.Connection
{
    /// <summary>
    /// ETL(Extract Transform Load）設定の接続クラス
    /// </summary>
    public class ArchiveDBConnection
    {
        #region Field
        /// <summary>
        /// Null until the first DbConnect. The helper replaces it whenever a connect finds it null
        /// or closed, and closing never sets it back to null.
        /// </summary>
        private ArchiveAccessor archiveDB; //ETL用データベース
        /// <summary>
        /// DB接続時のConnectionを閉じるかどうか
        /// </summary>
        bool IsConnectRelease { get; set; }
        #endregion

        #region Property
        /// <summary>
        /// 抽出元（アーカイブDB)が開いているかを取得
        /// </summary>
        public bool IsOpen
        {
            get
            {
                // Returns false before any connect attempt, because the accessor is created only
                // by DbConnect.
                if (archiveDB == null)
                    return false;
                return archiveDB.IsOpen;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ArchiveDBConnection()
        {
            archiveDB = null;
        }
        #endregion

        #region DataHandler
        /// <summary>
        /// アーカイブDBへDB接続を行う
        /// </summary>
        /// <param name="conInfo">DB接続情報</param>
        /// <returns>True:Succeeded, False:failed</returns>
        public bool DbConnect(DbConnectInfo conInfo)
        {
            bool ret = true;
            try
            {
                // Passing the field by ref lets the helper store the newly created accessor in it.
                ret = DbConnect(ref this.archiveDB, conInfo);
                IsConnectRelease = ret;
            }
            catch (Exception ex)
            {
                Logger.Instance.Exception(ex.Message);
                ret = false;
                // The exception is rethrown after logging, so the caller receives it rather than a
                // false return.
                throw;
            }
            return ret;
        }

        /// <summary>
        /// アーカイブDBから切断する
        /// </summary>
        public void DbDisconnect()
        {
            try
            {
                // Errors from closing are logged and swallowed here, unlike the connect and query
                // paths, which rethrow.
                DbDisconnect(ref this.archiveDB);
            }
            catch (Exception ex)
            {
                Logger.Instance.Exception(ex.Message);
            }
        }

        /// <summary>
        /// 指定された時刻以前で終了している作業の監視項目を取得する
        /// </summary>
        /// <param name="dt">起点となる時刻</param>
        /// <param name="monitors">取得した監視情報</param>
        public bool DbGetMonitorItemList(DateTime dt, ref Dictionary<int, List<MonitorItem>> monitors)
        {
            // Returns true even when the accessor is null or closed, because the helper then does
            // nothing and leaves monitors unchanged.
            bool ret = true;
            try
            {
                DbGetMonitorItemList(ref this.archiveDB, dt, ref monitors);
            }
            catch (Exception ex)
            {
                Logger.Instance.Exception(ex.Message);
                ret = false;
                throw;
            }
            return ret;
        }

        #endregion

        #region BOM Function
        /// <summary>
        /// データベースへ接続する
        /// </summary>
        /// <param name="aa">データベースアクセサ</param>
        /// <param name="conInfo">DB接続情報</param>
        private static bool DbConnect(ref ArchiveAccessor aa, ConnectionInfo conInfo)
        {
            bool ret = false;
            // An open accessor is reused as it is. A null or closed one is replaced by a new
            // Bom6Archive built from conInfo.
            if (aa == null || aa.IsOpen == false)
            {
                try
                {
                    // The accessor is assigned before Open is called, so after a failed open the
                    // field holds an unopened accessor and IsOpen reports false.
                    aa = new Bom6Archive(conInfo);
                    ret = aa.Open();
                    // A false result from Open becomes an exception carrying the accessor's last
                    // error message, so a failed open never returns false.
                    if (ret == false)
                    {
                        throw new InvalidOperationException(aa.LastErrorMsg);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Exception(ex.Message);
                    throw;
                }
            }
            else
            {
                // Already open: reports success without reconnecting.
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// データベースから切断する
        /// </summary>
        /// <param name="aa">データベースアクセサ</param>
        private static void DbDisconnect(ref ArchiveAccessor aa)
        {
            // A null or already closed accessor is left as it is. The accessor is kept after
            // Close, so a later DbConnect sees it closed and builds a new one.
            if (aa != null)
            {
                if (aa.IsOpen == true)
                {
                    Logger.Instance.Trace("");
                    try
                    {
                        aa.Close();
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.Exception(ex.Message);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// 指定された時刻以前に作業で使用されている監視項目を取得する
        /// </summary>
        /// <param name="aa">データベースアクセサ</param>
        /// <param name="dateFrom">起点となる時刻</param>
        /// <param name="monitors">取得した監視情報</param>
        private static void DbGetMonitorItemList(ref ArchiveAccessor aa, DateTime dateFrom, ref Dictionary<int, List<MonitorItem>> monitors)
        {
            // Leaves monitors untouched when there is no open accessor.
            if (aa != null)
            {
                if (aa.IsOpen == true)
                {
                    Logger.Instance.Trace("");
                    try
                    {
                        // Passes dateFrom and the caller's dictionary straight to the accessor,
                        // which fills it.
                        aa.GetMonitorItemList(dateFrom,  ref monitors);
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.Exception(ex.Message);
                        throw;
                    }
                }
            }
        }
        #endregion
    }
}
