/*
 * Manages one report accessor for the wizard: a probe connection through DbTryConnect, a held
 * connection through DbConnect, and term and instance queries on the held connection. Each public
 * method delegates to a private static helper that takes the accessor by ref, logs exceptions
 * through Logger and rethrows them. Disconnecting closes, disposes and nulls the accessor, so
 * every later connect builds a new Bom6Report. IsConnectRelease records whether the held connect
 * succeeded; DbDisconnect passes it to Close and then resets it to false. The query methods expect
 * a prior successful DbConnect, and they turn a false result from the accessor into an exception.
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
    /// レポートDB設定の接続クラス
    /// </summary>
    public class ReportDBConnection
    {
        #region Field
        /// <summary>
        /// Null between connections. The connect helper creates it, and the disconnect helper
        /// disposes it and sets it back to null.
        /// </summary>
        private ReportAccessor reportDB; //ETL用データベース
        /// <summary>
        /// DB接続時のConnectionを閉じるかどうか
        /// </summary>
        bool IsConnectRelease { get; set; }
        #endregion

        #region Property
        /// <summary>
        /// 出力先（レポートDB)が開いているかを取得
        /// </summary>
        public bool IsOpen
        {
            get
            {
                if (reportDB == null)
                    return false;
                return reportDB.IsOpen;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ReportDBConnection()
        {
        }
        #endregion

        #region DataHandler

        /// <summary>
        /// Opens with conEnsure set to false and always disconnects in finally, so it only reports
        /// whether a connection can be made and leaves no accessor behind. It returns false without
        /// throwing when conInfo is disabled, and throws when Open fails.
        /// </summary>
        public bool DbTryConnect(DbConnectInfo conInfo)
        {
            bool ret = true;
            try
            {
                ret = DbConnect(ref this.reportDB, conInfo, false);
            }
            catch (Exception ex)
            {
                Logger.Instance.Exception(ex.Message);
                ret = false;
                throw;
            }
            finally
            {
                // Runs on success and failure alike. Close receives the current IsConnectRelease
                // value, which this method does not set.
                DbDisconnect();
            }

            return ret;
        }
        /// <summary>
        /// レポートDBへDB接続を行う
        /// </summary>
        /// <param name="conInfo">DB接続情報</param>
        /// <returns>True:Succeeded, False:failed</returns>
        public bool DbConnect(DbConnectInfo conInfo)
        {
            bool ret = true;
            try
            {
                // Passes conEnsure as true, unlike the probe in DbTryConnect.
                ret = DbConnect(ref this.reportDB, conInfo, true);
                // IsConnectRelease becomes true only after a successful open, so the next
                // DbDisconnect passes true to Close.
                IsConnectRelease = ret;
            }
            catch (Exception ex)
            {
                Logger.Instance.Exception(ex.Message);
                IsConnectRelease = false;
                ret = false;
                throw;
            }
            finally
            {
                // On a false result or an exception (the catch sets ret to false before
                // rethrowing), the accessor is torn down. On success it stays open for the
                // queries.
                if (ret == false)
                {
                    DbDisconnect();
                }
            }

            return ret;
        }

        /// <summary>
        /// レポートDBから切断する
        /// </summary>
        public void DbDisconnect()
        {
            try
            {
                // If Close throws, the reset below is skipped and the flag keeps its value, but
                // the helper has already disposed and nulled the accessor.
                DbDisconnect(ref this.reportDB, IsConnectRelease);
                IsConnectRelease = false;
            }
            catch (Exception ex)
            {
                Logger.Instance.Exception(ex.Message);
            }
        }

        /// <summary>
        /// タームデータ一覧を取得する
        /// </summary>
        /// <param name="tds">タームデータ</param>
        /// <returns>タームデータ</returns>
        public bool DbGetTermList(ref List<TermDATA> tds)
        {
            bool ret = true;
            try
            {
                // Requires a successful DbConnect first, because the helper calls reportDB without
                // a null check.
                ret = DbGetTermList(ref this.reportDB, ref tds);
            }
            catch (Exception ex)
            {
                Logger.Instance.Exception(ex.Message);
                ret = false;
                throw;
            }
            return ret;
        }

        /// <summary>
        /// インスタンスデータ一覧を取得する
        /// </summary>
        /// <param name="tid">取得したいタームID</param>
        /// <param name="bids">取得したインスタンスドデータ</param>
        /// <returns>インスタンスデータ</returns>
        public bool DbGetInstanceList(int tid, ref List<BomInstanceDATA> bids)
        {
            bool ret = true;
            try
            {
                // Same precondition as DbGetTermList: reportDB must already be connected.
                ret = DbGetTermInstanceList(ref this.reportDB, tid, ref bids);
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
        /// <param name="ra">データベースアクセサ</param>
        /// <param name="conInfo">DB接続情報</param>
        private static bool DbConnect(ref ReportAccessor ra, DbConnectInfo conInfo, bool conEnsure=true)
        {
            bool ret = false;
            // An accessor is created only when none exists. An existing one is reopened below
            // rather than replaced.
            if (ra == null )
            {
                try
                {
                    // A disabled conInfo returns false without creating an accessor or throwing.
                    // This is the only way the connect methods return false.
                    if (conInfo.IsEnable == false)
                    {
                        return ret;
                    }
                    // The new accessor is given the current time when it is created.
                    ra = new Bom6Report(DateTime.Now, conInfo);
                }
                catch (Exception ex)
                {
                    Logger.Instance.Exception(ex.Message);
                    throw;
                }
            }
            if (ra != null)
            {
                // A false result from Open becomes an exception carrying the accessor's last error
                // message. The accessor stays in the field for the caller's cleanup.
                ret = ra.Open(conEnsure);
                if (ret == false)
                {
                    throw new InvalidOperationException(ra.LastErrorMsg);
                }
            }

            return ret;
        }

        /// <summary>
        /// データベースから切断する
        /// </summary>
        /// <param name="ra">データベースアクセサ</param>
        private static void DbDisconnect(ref ReportAccessor ra, bool isConnectRelease=true)
        {
            // Does nothing when there is no accessor, for example after a disabled conInfo or an
            // earlier disconnect.
            if (ra != null)
            {
                Logger.Instance.Trace("");
                try
                {
                    // isConnectRelease defaults to true, but the public DbDisconnect always passes
                    // the flag explicitly.
                    ra.Close(isConnectRelease); 
                   
                }
                catch (Exception ex)
                {
                    Logger.Instance.Exception(ex.Message);
                    throw;
                }
                finally
                {
                    // Dispose and null run even when Close throws, so the field never keeps a
                    // closed accessor. The ref makes the null visible in reportDB.
                    if (ra != null)
                    {
                        ra.Dispose();
                        ra = null;
                    }
                }
            }
        }

        /// <summary>
        /// タームデータ一覧を取得する
        /// </summary>
        /// <param name="ra">データベースアクセサ</param>
        /// <param name="tds">タームデータ</param>
        /// <returns>タームデータ</returns>
        private static bool DbGetTermList(ref ReportAccessor ra, ref List<TermDATA> tds)
        {
            bool ret = false;
            try
            {
                // A false result is rethrown as an exception with the last error message, so the
                // public wrapper either returns true or throws.
                ret = ra.GetTermList(ref tds);
                if (ret == false)
                {
                    throw new InvalidOperationException(ra.LastErrorMsg);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Exception(ex.Message);
                throw;
            }
            return ret;
        }

        /// <summary>
        /// タームIDを指定してインスタンスデータを取得する
        /// </summary>
        /// <param name="ra">データベースアクセサ</param>
        /// <param name="tid">取得したいタームID</param>
        /// <param name="bids">取得したインスタンスドデータ</param>
        /// <returns>インスタンスデータ</returns>
        private static bool DbGetTermInstanceList(ref ReportAccessor ra, int tid, ref List<BomInstanceDATA> bids)
        {
            bool ret = false;
            try
            {
                // Asks the accessor for the instances of term tid, filling bids. A false result is
                // handled like the term list above.
                ret = ra.GetInstances(tid, ref bids);
                if (ret == false)
                {
                    throw new InvalidOperationException(ra.LastErrorMsg);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Exception(ex.Message);
                throw;
            }
            return ret;
        }
        #endregion
    }
}
