/*
 * Wraps one SqlConnection and at most one SqlTransaction for derived accessors. The constructor
 * builds ConStr once, and Open retries connecting with it. CreateCommand gives out commands bound
 * to the live connection and to the pending transaction if Begin has set one, and Commit or
 * RollBack ends that transaction. Failures are caught rather than thrown: methods return false or
 * nothing, log, and add the exception text to LastErrorMsg. Close and Dispose release the
 * connection and set it to null, so a later Open starts from a new SqlConnection.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using ReportETLConfigure.Log;

namespace ReportETLConfigure.DB
{
    public class Accessor : IDisposable
    {
        public enum ExtType
        {
            Invalid = 0,
            BomArchive,
            BomReport
        }

        #region fields,properties
        /// <summary>
        /// Pending transaction set by Begin and cleared by a successful Commit or by RollBack;
        /// while it is set, CreateCommand attaches it to every command it makes.
        /// </summary>
        private SqlTransaction st;
        // public
	    public string ConStr { get; private set; }
	    protected SqlConnection Connect { get; private set; }
        public int DbConRetryCnt { get; protected set; }
        public int DbConRetryInt { get; protected set; }
        public int DbConTimeOut { get; protected set; }

        /// <summary>
        /// True only when a connection object exists and reports Open; after Close or Dispose it is
        /// false because Connect is null.
        /// </summary>
        public bool IsOpen { get { return ((this.Connect != null) && (this.Connect.State.Equals(System.Data.ConnectionState.Open))); } }
        private int _sc_timeout;
        private string _lastErrMsg;
        public string LastErrorMsg
        {
            get { return this._lastErrMsg; }
            // The setter adds to the text rather than replacing it: a null or empty value resets
            // it, and any other value is joined to what is already there. Two failures with no
            // reset between them leave both messages run together, with no separator.
            protected set
            {
                if (string.IsNullOrEmpty(value))
                {   this._lastErrMsg = string.Empty;
                }
                else
                {   this._lastErrMsg += value;
                }
            }
        }
        #endregion fields,properties

        #region constructor
        /// <summary>
        /// dbConRetryInt is passed to Thread.Sleep, so it counts milliseconds; dbCmdTimeOut goes to
        /// SqlCommand.CommandTimeout and dbConTimeOut to the Connection Timeout keyword, and both
        /// of those count seconds.
        /// </summary>
        protected Accessor(string server, string db, string user, string pass, int dbConTimeOut = 10, int dbConRetryCnt = 3, int dbConRetryInt = 1000, int dbCmdTimeOut = 10000, bool trustedConn = false, bool pooling = true, int maxPool = 100, int minPool = 0)
        {   this._sc_timeout = dbCmdTimeOut;
            
            this.DbConRetryCnt = dbConRetryCnt;
            this.DbConRetryInt = dbConRetryInt;
            this.DbConTimeOut = dbConTimeOut;
            // createConStr is virtual and is called from the base constructor, so an override runs
            // before any derived constructor body has executed.
            this.createConStr(server, db, dbConTimeOut,
                                trustedConn, user, pass,
                                pooling, maxPool, minPool);
        }
        #endregion constructor

        #region method

        #region connection

        // call after instance variables are set
        protected virtual void createConStr(string server, string db, int dbTimeOut,
                                            bool trustedConn, string user, string pass,
                                            bool pooling, int maxPool, int minPool)
        {
            // Builds a semicolon-separated keyword list; for example, server S, database D, user
            // U, no integrated security, timeout 10, pooling on and pool sizes 100 and 0 give
            // "Server=S;Trusted_Connection=no;User ID=U;Pwd=...;Database=D;Connection
            // Timeout=10;Pooling=yes;Max Pool Size=100;Min Pool Size=0;".
            StringBuilder sb = new StringBuilder();
            // 必須部分
            sb.Append("Server=");
            sb.Append(server);
            sb.Append(";");

            sb.Append("Trusted_Connection=");
            sb.Append((trustedConn) ? "yes" : "no");
            sb.Append(";");

            // With integrated security the user and password arguments are ignored and no
            // credentials appear in the string.
            if (!trustedConn)
            {   sb.Append("User ID=");
                sb.Append(user);
                sb.Append(";");
                sb.Append("Pwd=");
                sb.Append(pass);
                sb.Append(";");
            }

            sb.Append("Database=");
            sb.Append(db);
            sb.Append(";");

            sb.Append("Connection Timeout=");
            sb.Append(dbTimeOut.ToString());
            sb.Append(";");

            sb.Append("Pooling=");
            sb.Append((pooling) ? "yes" : "no");
            sb.Append(";");

            // The pool size keywords are written only when pooling is on.
            if (pooling)
            {   sb.Append("Max Pool Size=");
                sb.Append(maxPool);
                sb.Append(";");

                sb.Append("Min Pool Size=");
                sb.Append(minPool);
                sb.Append(";");
            }

            this.ConStr = sb.ToString();
        }
        /// <summary>
        /// back ground
        /// </summary>
        /// <param name="conStr"></param>
        /// <returns></returns>
        protected virtual bool Open(string conStr)
        {
            // A connection that is already open is reused and counts as success; one in any other
            // state is disposed and dropped, so each attempt below starts from a new
            // SqlConnection.
            Logger.Instance.Trace("");
            bool flat = false;

            // check whether the connection is already open
            if (this.Connect != null)
            {
                if (this.Connect.State == ConnectionState.Open)
                {
                    Logger.Instance.Info("aleady Open");
                    return true;
                }
                // not connecting
                this.Connect.Dispose();
                this.Connect = null;
            }

            // Makes at most DbConRetryCnt attempts, and with a count of zero or less makes none
            // and returns false. After each failure, the last one included, the thread sleeps
            // DbConRetryInt ms, so the defaults of 3 attempts and 1000 ms add 3 seconds of waiting
            // on top of each attempt's own connection timeout.
            for (int retry = 0; retry < this.DbConRetryCnt; retry++)
            {
                // Clearing at the start of each attempt means that when the loop ends,
                // LastErrorMsg holds only the latest attempt's error.
                this.LastErrorMsg = string.Empty;
                try
                {
                    // try to connect
                    this.Connect = new SqlConnection();
                    this.Connect.ConnectionString = conStr;
                    this.Connect.Open();
                    flat = true;
                }
                catch (SqlException err)
                {   this.LastErrorMsg = err.Message;
                    Logger.Instance.Exception($"SqlException Occured...");
                    flat = false;
                }
                catch (Exception err)
                {   this.LastErrorMsg = err.Message;
                    Logger.Instance.Exception($"Exception Occured...");
                    flat = false;
                }
                
                if (flat)
                {
                    Logger.Instance.Info("Open success");
                    break;// success
                }
                else
                {
                    Logger.Instance.Error(this.LastErrorMsg);
                    System.Threading.Thread.Sleep(this.DbConRetryInt); // failed, wait retry interval
                }

            }
            return flat;
        }
        public virtual bool Open()
        {
            // Uses the string built once in the constructor.
            return this.Open(this.ConStr);
        }
        public virtual void Close()
        {
            Logger.Instance.Trace("");
            // Errors from closing are recorded, not thrown. The finally block disposes Connect and
            // sets it to null whether or not closing succeeded, which lets Open build a new
            // connection next time.
            try
            {
                if (this.Connect != null)
                {
                    if (!this.Connect.State.Equals(ConnectionState.Closed))
                    {
                        this.Connect.Close();
                        Logger.Instance.Info("Closing");
                    }
                }
            }
            catch (SqlException err)
            {   this.LastErrorMsg = err.Message;
                Logger.Instance.Exception($"SqlException Occured...");
            }
            catch (Exception err)
            {   this.LastErrorMsg = err.Message;
                Logger.Instance.Exception($"Exception Occured...");
            }
            finally
            {
                // always dispose, because that reoccurred Open must be already disposed
                if (this.Connect != null)
                {   this.Connect.Dispose();
                    this.Connect = null;
                }
            }
        }
        /// <summary>
        /// Only the connection is released here; st is not touched.
        /// </summary>
        public virtual void Dispose()
        {
            Logger.Instance.Trace("");
            this.Close();
        }
        /// <summary>
        /// Callers must Open first: the command takes whatever Connect holds at this moment, null
        /// included.
        /// </summary>
        public virtual SqlCommand CreateCommand()
        {
            Logger.Instance.Debug("");
            SqlCommand command;
            command = new SqlCommand();
            // CommandTimeout counts seconds.
            command.CommandTimeout = this._sc_timeout;
            command.Connection = this.Connect;
            if (this.st != null)
            {
                command.Transaction = this.st;
            }
            return command;
        }
        #endregion connection

        #region transaction
        /// <summary>
        /// The success flag from Begin(string) is discarded here; callers that need it use that
        /// overload.
        /// </summary>
        public virtual void Begin()
        {
            Logger.Instance.Trace("");
            this.Begin(string.Empty);
        }
        /// <summary>
        /// Needs an open connection, because otherwise the exception from BeginTransaction or from
        /// a null Connect is caught and false is returned. Isolation is always ReadCommitted, and a
        /// non-empty name is passed on as the transaction name.
        /// </summary>
        public virtual bool Begin(string name)
        {
            Logger.Instance.Trace("");
            bool flat = true;
            try
            {
                if (string.IsNullOrEmpty(name))
                {   this.st = this.Connect.BeginTransaction(IsolationLevel.ReadCommitted);
                }
                else
                {   this.st = this.Connect.BeginTransaction(IsolationLevel.ReadCommitted, name);
                }
            }
            catch (SqlException err)
            {   flat = false;
                this.LastErrorMsg = err.Message;
                Logger.Instance.Exception($"SqlException Occured...");
            }
            catch (Exception err)
            {   flat = false;
                this.LastErrorMsg = err.Message;
                Logger.Instance.Exception($"Exception Occured...");
            }
            return flat;
        }

        /// <summary>
        /// st is disposed and cleared only after Commit succeeds. On failure it stays set, so later
        /// commands still join it and RollBack can end it. Without an active transaction, the null
        /// access is caught and false is returned.
        /// </summary>
        public virtual bool Commit()
        {
            Logger.Instance.Trace("");
            bool flat = true;
            try
            {   this.st.Commit();
                this.st.Dispose();
                this.st = null;
            }
            catch (SqlException err)
            {   flat = false;
                this.LastErrorMsg = err.Message;
                Logger.Instance.Exception($"SqlException Occured...");
            }
            catch(Exception err)
            {   flat = false;
                this.LastErrorMsg = err.Message;
                Logger.Instance.Exception($"{LastErrorMsg}");
            }
            return flat;
        }
        /// <summary>
        /// With a name, SqlTransaction.Rollback(name) is used; a null or empty name rolls back the
        /// whole transaction. Whatever happens, finally disposes and clears st so that the next
        /// Begin starts clean.
        /// </summary>
        public virtual void RollBack(string txName)
        {
            Logger.Instance.Trace("");
            try
            {
                if (string.IsNullOrEmpty(txName))
                {   
                    this.st.Rollback();
                }
                else
                {
                    this.st.Rollback(txName);
                }
            }
            catch (SqlException err)
            {   this.LastErrorMsg = err.Message;
                Logger.Instance.Exception($"SqlException Occured...");
            }
            catch (Exception err)
            {   this.LastErrorMsg = err.Message;
                Logger.Instance.Exception($"Exception Occured...");
            }
            finally
            {   this.st?.Dispose();
                this.st = null;
            }
        }
        #endregion transaction
        #endregion method
    }
}
