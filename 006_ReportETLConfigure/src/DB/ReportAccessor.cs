/*
 * Defines a database accessor that extends Accessor with the operations a report ETL run needs:
 * terms, BOM instances, summaries, report and inventory tables, and raw SQL reads and commands. It
 * keeps the run's execution time, fixed at construction, and a settable list of TermDATA. Every
 * public method is virtual, so a derived class can replace any of them, and each writes an empty
 * trace entry through the Logger singleton before anything else.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ReportETLConfigure.ETL;
using ReportETLConfigure.Log;

namespace ReportETLConfigure.DB {
	public class ReportAccessor : Accessor {
		#region Property 
		/// <summary>
		/// The setter is private, and in this class only the constructor assigns it, so the value
		/// stays fixed for the accessor's lifetime.
		/// </summary>
		public DateTime ExeTime { get; private set; }
		/// <summary>
		/// Publicly settable and never assigned here, so it stays null until a caller sets it.
		/// </summary>
		public List<TermDATA> Terms { get; set; }
		#endregion
		#region Constructor
		/// <summary>
		/// Every argument after exe_time goes unchanged and in the same order to Accessor's
		/// constructor. When only the required ones are given, the base gets a connect timeout of
		/// 10, 3 retries with an interval of 1000, a command timeout of 10, trustedConn false, and
		/// pooling on with a pool of 0 to 100.
		/// </summary>
		public ReportAccessor(DateTime exe_time, string server, string db, string user, string pass, int dbConTimeOut = 10, int dbConRetryCnt = 3, int dbConRetryInt = 1000, int dbCmdTimeOut = 10, bool trustedConn = false, bool pooling = true, int maxPool = 100, int minPool = 0) 
			: base(server, db, user, pass, dbConTimeOut, dbConRetryCnt, dbConRetryInt, dbCmdTimeOut, trustedConn, pooling, maxPool, minPool) {
			this.ExeTime = exe_time;
		}
		#endregion
		#region Public methods
		public virtual bool Open(bool isConnectEnsure) {
			Logger.Instance.Trace("");

			throw new NotImplementedException();
		}
		public virtual void Close(bool isConnectRelease = true) {
			Logger.Instance.Trace("");
			// The connection is closed by the base class's parameterless Close, after the trace
			// entry.
			base.Close();
		}

		public virtual bool IsEnvironmentChange(Extraction et, Loading ld) {
			Logger.Instance.Trace("");

			throw new NotImplementedException();
		}
		public virtual void EnvironmentChange(Extraction et, Loading ld) {
			Logger.Instance.Trace("");

			throw new NotImplementedException();
		}
		public virtual int GetEnvironment(out Extraction et, out Loading ld) {
			Logger.Instance.Trace("");
			
			throw new NotImplementedException();
		}
		public virtual bool GetTermList(ref List<TermDATA> tds) {
			Logger.Instance.Trace("");

			throw new NotImplementedException();
		}
		public virtual bool CreateTermList(ref List<TermDATA> tds) {
			Logger.Instance.Trace("");

			throw new NotImplementedException();
		}
		public virtual bool GetInstances(int termId, ref List<BomInstanceDATA> bids) {
			Logger.Instance.Trace("");

			throw new NotImplementedException();
		}
		public virtual int SetTermData(TermDATA td) {
			Logger.Instance.Trace("");

			throw new NotImplementedException();
		}
		/// <summary>
		/// This overload takes a DateTime along with the term, unlike the single-argument form
		/// above.
		/// </summary>
		public virtual int SetTermData(TermDATA td, DateTime dt) {
			Logger.Instance.Trace("");

			throw new NotImplementedException();
		}
		public virtual bool SetBomInstances(int termId, List<BomInstanceDATA> bids) {
			Logger.Instance.Trace("");
			
			throw new NotImplementedException();
		}
		public virtual bool GetSummary(TermDATA term, ref Dictionary<int, List<SummaryDATA>> sds) {
			Logger.Instance.Trace("");

			throw new NotImplementedException();
		}
		public virtual bool SetSummary(SummaryDATA summary) {
			Logger.Instance.Trace("");

			throw new NotImplementedException();
		}
		public virtual bool SetSummaries(List<SummaryDATA> summaries) {
			Logger.Instance.Trace("");

			throw new NotImplementedException();
		}
		public virtual bool InitializeDB() {
			Logger.Instance.Trace("");

			throw new NotImplementedException();
		}
		public virtual bool GetDataTableList(DateTime dt, ref List<string> names) {
			Logger.Instance.Trace("");

			throw new NotImplementedException();
		}
		public virtual bool CreateTable(string name) {
			Logger.Instance.Trace("");

			throw new NotImplementedException();
		}
		public virtual bool CreateTables(List<string> names) {
			Logger.Instance.Trace("");

			throw new NotImplementedException();
		}
		public virtual bool SetData(string tbl, ReportDATA sum) {
			Logger.Instance.Trace("");

			throw new NotImplementedException();
		}

		public virtual bool CreateInventoryTable(DateTime sd, string name) {
			Logger.Instance.Trace("");

			throw new NotImplementedException();
		}
		public virtual bool SetInventory(DateTime sd, string name, ref Dictionary<int, List<InventoryDATA>> inventories) {
			Logger.Instance.Trace("");

			throw new NotImplementedException();
		}
		public virtual bool DeleteTermData(TermDATA td) {
			Logger.Instance.Trace("");

			throw new NotImplementedException();
		}

		public virtual bool DeleteTermLists(ref List<TermDATA> tds) {
			Logger.Instance.Trace("");

			throw new NotImplementedException();
		}

		/// <summary>
		/// The callback that ExecuteRead receives: it gets the open SqlDataReader and adds decoded
		/// rows to the list passed by ref, so each query can supply its own row layout.
		/// </summary>
		public delegate void Parser(SqlDataReader reader, ref List<object> records);
		public virtual bool ExecuteRead(string sql, Parser act, ref List<object> record) {
			Logger.Instance.Trace("");

			throw new NotImplementedException();
		}

		/// <summary>
		/// parameters maps each parameter name to a dictionary that pairs a SqlDbType with the
		/// value to bind.
		/// </summary>
		public virtual bool ExecuteCommand(string sql, ref Dictionary<string, Dictionary<SqlDbType, object>> parameters) {
			Logger.Instance.Trace("");

			throw new NotImplementedException();
		}
		#endregion
		#region Maintenance methods
		/// <summary>
		/// Sits in its own Maintenance region, apart from the per-run data methods above.
		/// </summary>
		public virtual bool ShrinkLog() {
			Logger.Instance.Trace("");

			throw new NotImplementedException();
		}
		#endregion
	}
}
