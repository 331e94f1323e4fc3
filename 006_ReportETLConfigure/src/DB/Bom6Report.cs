/*
 * Keeps report data in a SQL Server database: settings in t_environmental, collection terms in
 * t_collect_terms, instances in t_instance, summary rows in t_summary_report_data, plus monthly
 * data tables, monthly inventory tables and views built on the inventory tables. Open refuses to
 * go on while another machine's name is stored under IS_RUNNING, then stores its own name there,
 * and Close clears it again. Most private methods build one SQL statement, run it through
 * CreateCommand, and on error keep the message in LastErrorMsg and return false or a sentinel.
 * Public methods chain these calls inside Begin/Commit/RollBack transactions and usually call
 * ShrinkLog afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using ReportETLConfigure.ETL;
using ReportETLConfigure.Properties;
using System.Data.SqlTypes;

namespace ReportETLConfigure.DB
{
    /// <summary>
    /// Relies on members it does not declare itself, namely CreateCommand, Begin, Commit, RollBack,
    /// Connect, ExeTime and LastErrorMsg, and overrides Open and Close so that connecting also
    /// takes and releases the IS_RUNNING marker row.
    /// </summary>
    public class Bom6Report : ReportAccessor, ReportETLConfigure.Interfaces.IReportRepository
    {
        #region 環境情報
        /// <summary>
        /// Keys of rows in dbo.t_environmental, stored in environment_item. IS_RUNNING holds the
        /// marker written by Open and cleared by Close, and every other key holds one serialized
        /// settings element preceded by the XML declaration.
        /// </summary>
        private const string ConfIS_RUNNING = "IS_RUNNING";
        /// <summary>
        /// BASEDATE holds the element produced by et.BD.Serialize in EnvironmentChange, and
        /// GetEnvironment adds it back as a child of the element passed to the Extraction
        /// constructor.
        /// </summary>
        private const string ConfBASEDATE = "BASEDATE";
        /// <summary>
        /// ARCHIVEDATA_FROM holds the serialized connection info of the Extraction and is read back
        /// into the Extraction; REPORTDATA_TO holds that of the Loading and is the only key used to
        /// rebuild the Loading.
        /// </summary>
        private const string ConfARCHIVEDATA_FROM = "ARCHIVEDATA_FROM";
        private const string ConfREPORTDATA_TO = "REPORTDATA_TO";
        /// <summary>
        /// Each COLLECT_ key stores one list element produced by the matching Extraction getter in
        /// EnvironmentChange; a key that was never written is simply left out when GetEnvironment
        /// rebuilds the Extraction.
        /// </summary>
        private const string ConfCOLLECT_PCs = "COLLECT_PCs";
        private const string ConfCOLLECT_Pings = "COLLECT_Pings";
        private const string ConfCOLLECT_ELs = "COLLECT_ELs";
        private const string ConfCOLLECT_Nics = "COLLECT_Nics";
        private const string ConfCOLLECT_AllProcs = "COLLECT_AllProcs";
        private const string ConfCOLLECT_Disks = "COLLECT_Disks";
        private const string ConfCOLLECT_LinDisks = "COLLECT_LinuxDisks";
        private const string ConfCOLLECT_LinNics = "COLLECT_LinuxNics";
        private const string ConfCOLLECT_LinTLs = "COLLECT_LinuxTextLogs";
        private const string ConfCOLLECT_LinDiskStress = "COLLECT_LinDiskStress";
        private const string ConfCOLLECT_VMEvtlog = "COLLECT_VMEvtlog";
        private const string ConfCOLLECT_VMPerf = "COLLECT_VMPerf";
        private const string ConfCOLLECT_VMStrg = "COLLECT_VMStrg";
        private const string ConfCOLLECT_VMTasklog = "COLLECT_VMTasklog";
        private const string ConfCOLLECT_Others = "COLLECT_Others";
        /// <summary>
        /// SAMPLING_INTERVAL holds the element from et.Interval.Serialize and, like the COLLECT_
        /// keys, becomes one child of the rebuilt Extraction element.
        /// </summary>
        private const string ConfSAMPLING = "SAMPLING_INTERVAL";

        /// <summary>
        /// Settings currently in use. IsEnvironmentChange, GetEnvironment and EnvironmentChange
        /// assign it, and CreateTermList reads Env.BD and Env.BaseDate, so one of those must have
        /// run first; a null Env there ends in an exception that CreateTermList turns into false.
        /// </summary>
        public ReportETLConfigure.ETL.Extraction Env { get; private set; }
        #endregion

        #region コンストラクタ、デストラクタ
        /// <summary>
        /// Unpacks a ConnectionInfo into the full constructor below, passing the fields in that
        /// constructor's order, with TrustedCon in fourth place.
        /// </summary>
        public Bom6Report(DateTime exe_time, ReportETLConfigure.ETL.ConnectionInfo ci)
            : this(exe_time, ci.Server, ci.Name, ci.TrustedCon, ci.UserPlain, ci.PassPlain,
                   ci.DbConTimeOut, ci.DbConRetryCnt, ci.DbConRetryInt, ci.DbCmdTimeOut,
                   ci.Pooling, ci.MaxPoolSize, ci.MinPoolSize)
        {
        }

        /// <summary>
        /// Product codes that BuildWhereClause turns into product_code conditions: each of the
        /// three arrays selects the rows of one per-platform view, and VM_ProductCode is also
        /// excluded from the WMI branch of the system information base view.
        /// </summary>
        private readonly int[] Windows_ProductCode = { 20100, 20101, 25100, 25101, 11100, 11101 };
        private readonly int[] LINUX_ProductCode = { 21100, 21101, 26100, 26101, 13100, 13101 };
        private readonly int[] VM_ProductCode = { 22100, 22101, 27100, 27101, 16100, 16101 };

        /// <summary>
        /// Hands all connection settings to ReportAccessor; trustedCon moves from fourth place here
        /// to after dbCmdTimeOut in the base call, so a change to either signature has to keep that
        /// mapping.
        /// </summary>
        public Bom6Report(DateTime exe_time, string server, string name, bool trustedCon, string user, string pass,
            int dbTimeOut, int dbConRetryCnt, int dbConRetryInt, int dbCmdTimeOut, bool pooling, int maxPool, int minPool) :
            base(exe_time, server, name, user, pass, dbTimeOut, dbConRetryCnt, dbConRetryInt, dbCmdTimeOut, trustedCon, pooling, maxPool, minPool)
        {
            // Only logs the arguments. The password shows as eight asterisks, or as an empty
            // string when none was given, so its text is not written by these lines; dbConRetryInt
            // is not among the logged values.
            Log.Logger.Instance.Trace("");
            Log.Logger.Instance.Debug("exe_time      :" + exe_time.ToString());
            Log.Logger.Instance.Debug("server        :" + server);
            Log.Logger.Instance.Debug("name          :" + name);
            Log.Logger.Instance.Debug("user          :" + user);
            Log.Logger.Instance.Debug("pass          :" + (String.IsNullOrEmpty(pass) ? String.Empty : "********"));
            Log.Logger.Instance.Debug("dbTimeOut     :" + dbTimeOut.ToString());
            Log.Logger.Instance.Debug("dbConRetryCnt :" + dbConRetryCnt.ToString());
            Log.Logger.Instance.Debug("dbCmdTimeOut  :" + dbCmdTimeOut.ToString());
            Log.Logger.Instance.Debug("pooling       :" + pooling.ToString());
            Log.Logger.Instance.Debug("maxPool       :" + maxPool.ToString());
            Log.Logger.Instance.Debug("minPool       :" + minPool.ToString());
        }
        #endregion

        #region コネクション制御
        public override bool Open()
        {
            // Returns true only when the connection opened and the IS_RUNNING marker was written;
            // a stored marker from another Open, or a failed write, gives false.
            bool ret = false;
            if (base.Open())
            {
                Dictionary<string, string> env = new Dictionary<string, string>();
                // Loads every t_environmental row into env, keyed by environment_item, so the
                // marker can be checked before it is overwritten.
                getEnvironment(ref env);
                bool Chk = true;
                // A marker counts as taken only when its element holds non-empty text; the check
                // compares nothing else, so a marker left by this same machine blocks it too until
                // Close clears it.
                if (env.ContainsKey(ConfIS_RUNNING) && !String.IsNullOrEmpty(env[ConfIS_RUNNING]))
                {
                    // The stored value is the XML declaration followed by one element;
                    // running.Value is that element's text, which is empty after Close wrote an
                    // element with no content.
                    XElement running = XElement.Parse(env[ConfIS_RUNNING]);
                    if (!String.IsNullOrEmpty(running.Value))
                    {
                        Chk = false;
                        // The stored machine name goes into the error message, so the caller can
                        // report which machine holds the marker.
                        LastErrorMsg = string.Format(Resources.MsgErrAleadyConnected, running.Value);
                    }
                }
                if (Chk)
                {
                    // env is cleared so that setEnvironment writes only the IS_RUNNING row;
                    // without this every setting just read would be merged back into the table as
                    // well.
                    env.Clear();
                    // The marker is an element named by BomETLConfigure.PTarget holding
                    // Environment.MachineName, preceded by the XmlDEC declaration, the same shape
                    // Close writes with empty content.
                    XElement run = new XElement(BomETLConfigure.PTarget, Environment.MachineName);
                    string running = BomETLConfigure.XmlDEC.ToString();
                    running += run.ToString();
                    env.Add(ConfIS_RUNNING, running);
                    ret = setEnvironment(env);
                }
            }
            else
            {
                Log.Logger.Instance.Error(this.LastErrorMsg);
            }

            return ret;
        }

        /// <summary>
        /// isConnectEnsure true goes through the marker check and write of Open above; false
        /// connects with base.Open only and neither checks nor sets IS_RUNNING.
        /// </summary>
        public override bool Open(bool isConnectEnsure)
        {
            bool ret = false;
            if (isConnectEnsure)
            {
                ret = Open();
            }
            else
            {
                ret = base.Open();
            }
            return ret;
        }

        public override void Close(bool isConnectRelease = true)
        {
            // Does nothing when there is no connection or it is already closed; otherwise it
            // releases the marker when isConnectRelease is true, the default, and closes the
            // connection.
            if (this.Connect != null && !this.Connect.State.Equals(System.Data.ConnectionState.Closed))
            {
                if(isConnectRelease)
                {
                    // An element with no content makes running.Value empty, which is what lets the
                    // next Open pass its check.
                    XElement run = new XElement(BomETLConfigure.PTarget);
                    Dictionary<string, string> env = new Dictionary<string, string>();
                    string running = BomETLConfigure.XmlDEC.ToString();
                    running += run.ToString();
                    env.Add(ConfIS_RUNNING, running);
                    bool ret = setEnvironment(env);
                    // A failed marker write is only logged; the connection is still closed below
                    // and the stored marker keeps its previous value.
                    if (!ret)
                    {
                        Log.Logger.Instance.Error(this.LastErrorMsg);
                    }
                }
                // Runs whether or not isConnectRelease is set, so Close(false) closes the
                // connection but leaves IS_RUNNING untouched.
                base.Close(true);
            }
        }
        #endregion

        // 環境情報
        #region 環境情報
        public override bool IsEnvironmentChange(ReportETLConfigure.ETL.Extraction et, ReportETLConfigure.ETL.Loading ld)
        {
            // Returns true when nothing is stored yet or when the stored Extraction or Loading
            // differs from et or ld by their Equals; false when they match, when reading fails, or
            // when GetEnvironment throws. Env is set to et first, but GetEnvironment replaces it
            // with the rebuilt stored Extraction whenever settings exist.
            Log.Logger.Instance.Trace("");
            this.Env = et;
            XElement target = new XElement(BomETLConfigure.PExtraction);
            ReportETLConfigure.ETL.Extraction current;
            ReportETLConfigure.ETL.Loading currLoad;
            bool ret = false;
            int cnt = 0;
            try
            {
                // The count is -1 on a read failure, 0 when only IS_RUNNING or nothing is stored,
                // otherwise the number of stored setting rows; a parse or construction failure
                // inside it throws and lands in the catch below, which turns it into false.
                cnt = GetEnvironment(out current, out currLoad);
            }
            catch (Exception e)
            {
                this.LastErrorMsg = e.Message;
                Log.Logger.Instance.Exception(this.LastErrorMsg);
                return false;
            }
            try
            {
                // A count of -1 also takes this branch; GetEnvironment then leaves both outputs
                // null, which the check below turns into false.
                if (cnt != 0)
                {
                    // Stored settings could not be read, or not be rebuilt into Extraction and
                    // Loading objects, so the comparison is abandoned.
                    if (current == null || currLoad == null)
                    {
                        Log.Logger.Instance.Error(this.LastErrorMsg);
                        return false;
                    }
                    // Both comparisons run, so either one differing is enough for true; they
                    // depend on the Equals overrides of Extraction and Loading.
                    if (!current.Equals(et))
                    {
                        ret = true;
                    }
                    if (!currLoad.Equals(ld))
                    {
                        ret = true;
                    }
                }
                else
                {
                    // No stored settings counts as a change, so an empty settings table reports
                    // true.
                    ret = true;
                }
            }
            catch (Exception e)
            {
                this.LastErrorMsg = e.Message;
                Log.Logger.Instance.Exception(this.LastErrorMsg);
                // Rethrows after logging, so exceptions from the Equals calls reach the caller,
                // unlike those from GetEnvironment above, which become false.
                throw;
            }
            return ret;
        }

        private bool setEnvironment(Dictionary<string, string> envs)
        {
            // Upserts each key/value pair into t_environmental with one MERGE per pair: a row with
            // the same environment_item gets its value replaced, otherwise a new row is inserted.
            // A failing pair is logged and later pairs are still written; the result is false if
            // any pair failed.
            bool isSuccess = true;
            foreach (KeyValuePair<string, string> env in envs)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append("MERGE INTO ");
                builder.Append(" dbo.t_environmental as tbl ");
                builder.Append(" USING( SELECT ");
                builder.Append("         @key as environment_item, ");
                builder.Append("         @value as environment_value ");
                builder.Append(" ) as rec ");
                builder.Append(" ON ");
                builder.Append(" ( ");
                builder.Append("   tbl.environment_item = rec.environment_item ");
                builder.Append(" )  ");
                builder.Append(" WHEN MATCHED THEN ");
                builder.Append("   UPDATE SET ");
                builder.Append("     environment_value = rec.environment_value ");
                builder.Append(" WHEN NOT MATCHED THEN ");
                builder.Append("   INSERT ");
                builder.Append("   ( ");
                builder.Append("     environment_item, ");
                builder.Append("     environment_value ");
                builder.Append("   ) ");
                builder.Append("   VALUES ");
                builder.Append("   ( ");
                builder.Append("     rec.environment_item, ");
                builder.Append("     rec.environment_value ");
                builder.Append("   ) ");
                builder.Append("; ");
                // A new command per pair, disposed at the end of each iteration; the SQL text is
                // the same every time and only the two NVarChar parameters change.
                using (var command = CreateCommand())
                {
                    command.CommandText = builder.ToString();
                    command.Parameters.Clear();
                    command.Parameters.Add("@key", System.Data.SqlDbType.NVarChar);
                    command.Parameters["@key"].Value = env.Key;
                    command.Parameters.Add("@value", System.Data.SqlDbType.NVarChar);
                    command.Parameters["@value"].Value = env.Value;
                    try
                    {
                        Log.Logger.Instance.Debug(command.CommandText);
                        command.ExecuteNonQuery();
                    }
                    catch (System.Data.SqlClient.SqlException e)
                    {
                        // Both catch blocks do the same work, keeping the message in LastErrorMsg
                        // and marking failure; a SqlException only gets its own log label.
                        this.LastErrorMsg = e.Message;
                        Log.Logger.Instance.Exception("SqlException Occured...");
                        isSuccess = false;
                    }
                    catch (Exception e)
                    {
                        this.LastErrorMsg = e.Message;
                        Log.Logger.Instance.Exception("Exception Occured...");
                        isSuccess = false;
                    }
                    if (!isSuccess)
                    {
                        // Each parameter is logged as name:SqlDbType:value, with an empty value
                        // for null; a value here is the whole settings XML, so entire settings
                        // reach the error log.
                        foreach (var param in command.Parameters)
                        {
                            string disp = param.ToString() + ":" + command.Parameters[param.ToString()].SqlDbType.ToString() + ":" + (command.Parameters[param.ToString()].Value == null ? String.Empty : command.Parameters[param.ToString()].Value.ToString());
                            Log.Logger.Instance.Error(disp);
                        }
                    }
                }
            }
            Log.Logger.Instance.Trace("");
            return isSuccess;
        }

        private bool getEnvironment(ref Dictionary<string, string> current)
        {
            // Reads every row of t_environmental into current, skipping rows whose key is an empty
            // string. A NULL column makes the string cast throw InvalidCastException, and a key
            // already in current makes Add throw ArgumentException; both are caught, recorded in
            // LastErrorMsg and give false, with the rows read so far left in current.
            bool isSuccess = true;

            StringBuilder builder = new StringBuilder();
            builder.Append("SELECT");
            builder.Append(" environment_item");
            builder.Append(",environment_value");
            builder.Append(" FROM");
            builder.Append(" dbo.t_environmental");
            using (var command = CreateCommand())
            {
                command.CommandText = builder.ToString();
                command.Parameters.Clear();
                try
                {
                    Log.Logger.Instance.Debug(command.CommandText);
                    // The reader is disposed when the using block ends, before the catch blocks
                    // run, so no reader stays open on this connection after a failure.
                    using (System.Data.SqlClient.SqlDataReader dr = command.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            string key = (string)dr["environment_item"];
                            string value = (string)dr["environment_value"];
                            if (!String.IsNullOrEmpty(key))
                            {
                                current.Add(key, value);
                            }
                        }
                    }
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("SqlException Occured...");
                    isSuccess = false;
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("Exception Occured...");
                    isSuccess = false;
                }
            }
            Log.Logger.Instance.Trace("");
            return isSuccess;
        }

        /// <summary>
        /// Rebuilds the Extraction and Loading objects from the stored XML; returns the number of
        /// stored settings other than IS_RUNNING, 0 when there are none, -1 on read failure.
        /// </summary>
        public override int GetEnvironment(out ReportETLConfigure.ETL.Extraction et, out ReportETLConfigure.ETL.Loading ld)
        {
            Log.Logger.Instance.Trace("");
            Dictionary<string, string> envs;
            envs = new Dictionary<string, string>();
            if (!getEnvironment(ref envs))
            {
                Log.Logger.Instance.Error(this.LastErrorMsg);
                et = null;
                ld = null;
                return -1;
            }
            Log.Logger.Instance.Trace("Count:" + envs.Count.ToString());
            // IS_RUNNING is removed before counting, so a database holding only the marker reports
            // 0, the same as an empty one.
            envs.Remove(ConfIS_RUNNING);
            if (envs.Count == 0)
            {
                et = null;
                ld = null;
                return 0;
            }

            // target collects the stored elements as children of one element named by
            // BomETLConfigure.PExtraction, and the Extraction constructor receives that element;
            // keys that are absent add nothing.
            XElement target = new XElement(BomETLConfigure.PExtraction);
            XElement xml;

            if (envs.ContainsKey(ConfBASEDATE))
            {
                // XElement.Parse throws XmlException on a malformed stored value; none of these
                // parse calls sits inside a try here, so such a value ends the method with an
                // exception before any output is assigned.
                xml = XElement.Parse(envs[ConfBASEDATE]);
                target.Add(xml);
            }


            if (envs.ContainsKey(ConfARCHIVEDATA_FROM))
            {
                xml = XElement.Parse(envs[ConfARCHIVEDATA_FROM]);
                target.Add(xml);
            }
            // Every COLLECT_ key and SAMPLING_INTERVAL follows the same step: parse the stored
            // text and add the element as one more child of target.
            if (envs.ContainsKey(ConfCOLLECT_PCs))
            {
                xml = XElement.Parse(envs[ConfCOLLECT_PCs]);
                target.Add(xml);
            }
            if (envs.ContainsKey(ConfCOLLECT_ELs))
            {
                xml = XElement.Parse(envs[ConfCOLLECT_ELs]);
                target.Add(xml);
            }
            if (envs.ContainsKey(ConfCOLLECT_Nics))
            {
                xml = XElement.Parse(envs[ConfCOLLECT_Nics]);
                target.Add(xml);
            }
            if (envs.ContainsKey(ConfSAMPLING))
            {
                xml = XElement.Parse(envs[ConfSAMPLING]);
                target.Add(xml);
            }
            if (envs.ContainsKey(ConfCOLLECT_Pings))
            {
                xml = XElement.Parse(envs[ConfCOLLECT_Pings]);
                target.Add(xml);
            }

            if (envs.ContainsKey(ConfCOLLECT_AllProcs))
            {
                xml = XElement.Parse(envs[ConfCOLLECT_AllProcs]);
                target.Add(xml);
            }
            if (envs.ContainsKey(ConfCOLLECT_Disks))
            {
                xml = XElement.Parse(envs[ConfCOLLECT_Disks]);
                target.Add(xml);
            }
            if (envs.ContainsKey(ConfCOLLECT_LinDisks))
            {
                xml = XElement.Parse(envs[ConfCOLLECT_LinDisks]);
                target.Add(xml);
            }
            if (envs.ContainsKey(ConfCOLLECT_LinNics))
            {
                xml = XElement.Parse(envs[ConfCOLLECT_LinNics]);
                target.Add(xml);
            }
            if (envs.ContainsKey(ConfCOLLECT_LinTLs))
            {
                xml = XElement.Parse(envs[ConfCOLLECT_LinTLs]);
                target.Add(xml);
            }
            if (envs.ContainsKey(ConfCOLLECT_LinDiskStress))
            {
                xml = XElement.Parse(envs[ConfCOLLECT_LinDiskStress]);
                target.Add(xml);
            }
            if (envs.ContainsKey(ConfCOLLECT_VMEvtlog))
            {
                xml = XElement.Parse(envs[ConfCOLLECT_VMEvtlog]);
                target.Add(xml);
            }
            if (envs.ContainsKey(ConfCOLLECT_VMPerf))
            {
                xml = XElement.Parse(envs[ConfCOLLECT_VMPerf]);
                target.Add(xml);
            }
            if (envs.ContainsKey(ConfCOLLECT_VMStrg))
            {
                xml = XElement.Parse(envs[ConfCOLLECT_VMStrg]);
                target.Add(xml);
            }
            if (envs.ContainsKey(ConfCOLLECT_VMTasklog))
            {
                xml = XElement.Parse(envs[ConfCOLLECT_VMTasklog]);
                target.Add(xml);
            }
            if (envs.ContainsKey(ConfCOLLECT_Others))
            {
                xml = XElement.Parse(envs[ConfCOLLECT_Others]);
                target.Add(xml);
            }
            try
            {
                // A constructor failure clears both outputs, records the message and rethrows.
                et = new Extraction(target);
            }
            catch (Exception e)
            {
                et = null;
                ld = null;
                this.LastErrorMsg = e.Message;
                Log.Logger.Instance.Exception(this.LastErrorMsg);
                throw;
            }
            // Env takes the stored Extraction here, before the Loading is built, so if the Loading
            // constructor throws below, Env already holds the new value.
            this.Env = et;
            // The Loading is rebuilt from REPORTDATA_TO alone, inside an element named by
            // BomETLConfigure.PLoading; ARCHIVEDATA_FROM went into the Extraction instead.
            XElement load = new XElement(BomETLConfigure.PLoading);
            if (envs.ContainsKey(ConfREPORTDATA_TO))
            {
                xml = XElement.Parse(envs[ConfREPORTDATA_TO]);
                load.Add(xml);
            }
            try
            {
                ld = new Loading(load);
            }
            catch (Exception e)
            {
                et = null;
                ld = null;
                this.LastErrorMsg = e.Message;
                Log.Logger.Instance.Exception(this.LastErrorMsg);
                throw;
            }

            // envs no longer holds IS_RUNNING, so this counts the setting rows, including any key
            // this method does not know.
            return envs.Count;
        }

        /// <summary>
        /// Resets the whole database first, then stores the new settings; the reset failing aborts
        /// with an exception before any setting is written, and so does a failed write.
        /// </summary>
        public override void EnvironmentChange(ReportETLConfigure.ETL.Extraction et, ReportETLConfigure.ETL.Loading ld)
        {
            Log.Logger.Instance.Trace("");
            // InitializeDB drops the monthly tables and views and empties the instance, summary
            // and term tables before any setting is written, so a settings change discards all
            // collected report data.
            if (!InitializeDB())
            {
                Log.Logger.Instance.Error(this.LastErrorMsg);
                throw new Exception("EnvironmentChange Fatal Failed");
            }

            Dictionary<string, string> envs = new Dictionary<string, string>();

            // Every stored value is the XML declaration followed by one serialized element, the
            // same form that GetEnvironment parses back.
            String running = BomETLConfigure.XmlDEC.ToString();
            running = BomETLConfigure.XmlDEC.ToString();
            // The Extraction's connection info is serialized with ConnectionInfo.Serialize and
            // stored under ARCHIVEDATA_FROM; GetEnvironment later passes that element back to the
            // Extraction constructor.
            running += ConnectionInfo.Serialize(et.ConnectInfo()).ToString();
            envs.Add(ConfARCHIVEDATA_FROM, running);

            running = BomETLConfigure.XmlDEC.ToString();
            // The Loading's connection info goes under REPORTDATA_TO, the only key GetEnvironment
            // uses to rebuild the Loading.
            running += ConnectionInfo.Serialize(ld.ConnectInfo()).ToString();
            envs.Add(ConfREPORTDATA_TO, running);

            // Maps each setting key to the Extraction member that produces its element; the
            // getters themselves only run in the loop below, one call each.
            System.Collections.Generic.Dictionary<string, Func<XElement>> serializables = new Dictionary<string, Func<XElement>>() 
            {
                 {ConfBASEDATE, et.BD.Serialize}
                ,{ConfSAMPLING, et.Interval.Serialize}
                ,{ConfCOLLECT_PCs, et.GetPcList}
                ,{ConfCOLLECT_ELs, et.GetEventLogList}
                ,{ConfCOLLECT_Nics, et.GetNicList}
                ,{ConfCOLLECT_Pings, et.GetPingList}
                ,{ConfCOLLECT_AllProcs, et.GetAllProcList}
                ,{ConfCOLLECT_Disks, et.GetDiskList}
                ,{ConfCOLLECT_LinDisks, et.GetLinuxDiskList}
                ,{ConfCOLLECT_LinNics, et.GetLinuxNicList}
                ,{ConfCOLLECT_LinTLs, et.GetLinuxTLsList}
                ,{ConfCOLLECT_LinDiskStress, et.GetLinuxDiskStressList}
                ,{ConfCOLLECT_VMEvtlog, et.GetVMEvtlogsList}
                ,{ConfCOLLECT_VMPerf, et.GetVMPerfList}
                ,{ConfCOLLECT_VMStrg, et.GetVMStrgList}
                ,{ConfCOLLECT_VMTasklog, et.GetVMTasklogList}
                ,{ConfCOLLECT_Others, et.GetOtherItemList}
            };
            foreach (var serial in serializables)
            {
                string key = serial.Key;
                Func<XElement> value = serial.Value;
                running = BomETLConfigure.XmlDEC.ToString();
                String val = value.Invoke().ToString();
                // A value is stored only when the element's string form is non-empty; each stored
                // value is again the XML declaration followed by that element.
                if (!String.IsNullOrEmpty(val))
                {
                    running += val;
                    envs.Add(key, running);
                }
            }
            // All rows go through one setEnvironment call, which keeps writing after a failing
            // row; a false result throws here after InitializeDB has already committed its reset.
            if (!setEnvironment(envs))
            {
                Log.Logger.Instance.Error(this.LastErrorMsg);
                throw new Exception("EnvironmentChange Fatal Failed");
            }
            // Env changes only after every row was written, so a throw above leaves the previous
            // Env in place.
            this.Env = et;
        }
        #endregion

        // 集計情報管理
        #region 集計表作成状況管理
        private bool getTermList(ref List<TermDATA> tds)
        {
            // Appends one TermDATA per t_collect_terms row to tds, in the order the server returns
            // them. The direct casts need non-null columns, which the table built in initTermTbl
            // enforces with NOT NULL and the identity key. On failure, rows read before the error
            // stay in tds and the SQL text is logged.
            bool isSuccess = true;

            StringBuilder builder = new StringBuilder();
            builder.Append("SELECT");
            builder.Append(" history_id");
            builder.Append(",execute_time");
            builder.Append(",minimum_time");
            builder.Append(",maximum_time");
            builder.Append(" FROM");
            builder.Append(" dbo.t_collect_terms");
            using (var command = CreateCommand())
            {
                command.CommandText = builder.ToString();
                command.Parameters.Clear();
                try
                {
                    Log.Logger.Instance.Debug(command.CommandText);
                    using (System.Data.SqlClient.SqlDataReader dr = command.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            int id = (int)dr["history_id"];
                            DateTime execute_time = (DateTime)dr["execute_time"];
                            DateTime min = (DateTime)dr["minimum_time"];
                            DateTime max = (DateTime)dr["maximum_time"];
                            tds.Add(new TermDATA(id, execute_time, min, max));
                        }
                    }
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("SqlException Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("Exception Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
            }
            return isSuccess;
        }

        public override bool GetTermList(ref List<TermDATA> tds)
        {
            // Reads into a fresh list and copies only entries tds does not already contain,
            // compared with TermDATA's Equals, so calling it twice with the same list adds nothing
            // the second time. Rows read before a failure are still merged even though false is
            // returned.
            Log.Logger.Instance.Trace("");
            bool isSuccess = true;
            List<TermDATA> list = new List<TermDATA>();
            if (!getTermList(ref list))
            {
                Log.Logger.Instance.Error(this.LastErrorMsg);
                isSuccess = false;
            }
            foreach (TermDATA td in list)
            {
                if (!tds.Contains(td))
                {
                    tds.Add(td);
                }
            }
            return isSuccess;
        }

        public override bool CreateTermList(ref List<TermDATA> tds)
        {
            // Builds the terms to process: stored terms whose EndDate is later than their ExeDate,
            // restamped with ExeTime, plus newly generated terms. Nothing is added when the read
            // fails; exceptions, for example from a null Env, become false with LastErrorMsg set.
            Log.Logger.Instance.Trace("");
            List<TermDATA> list = new List<TermDATA>();
            bool isSuccess = true;

            try
            {
                isSuccess = GetTermList(ref list);
                if (isSuccess)
                {
                    DateTime maxTerm = DateTime.MinValue;
                    // target is the first day of ExeTime's month and limit is Env.BD.NextTarget
                    // applied to it; new terms are generated for every start date up to and
                    // including limit.
                    DateTime target = new DateTime(ExeTime.Year, ExeTime.Month, 1);
                    DateTime limit = Env.BD.NextTarget(target);
                    if (list.Count == 0)
                    {
                        // With no stored term, generation starts at the configured BaseDate
                        // itself.
                        maxTerm = this.Env.BaseDate;
                    }
                    else
                    {
                        // Otherwise generation starts at Env.BD.NextTarget of the latest stored
                        // StartDate, so the latest stored start date is not generated a second
                        // time.
                        maxTerm = list.Max(r => r.StartDate);
                        maxTerm = Env.BD.NextTarget(maxTerm);
                        // Keeps stored terms whose end lies after their last execution time; these
                        // are handed back with ExeDate moved to ExeTime so they get processed
                        // again.
                        list = list.Where(r => r.EndDate > r.ExeDate).ToList();
                        foreach (TermDATA val in list)
                        {
                            val.ExeDate = this.ExeTime;
                            tds.Add(val);
                        }
                    }
                    // Each pass adds one term starting at maxTerm, then sets maxTerm to
                    // Env.BD.NextTarget(maxTerm); a starting maxTerm already beyond limit adds
                    // nothing.
                    while (maxTerm <= limit)
                    {
                        Log.Logger.Instance.Debug(maxTerm.ToString());
                        // New terms get ExeTime as execution time, maxTerm as start,
                        // Env.BD.TermOfMonths and the day of BaseDate as their remaining inputs.
                        tds.Add(new TermDATA(dt: ExeTime, sd: maxTerm, tom: Env.BD.TermOfMonths, day: Env.BaseDate.Day));
                        maxTerm = Env.BD.NextTarget(maxTerm);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Logger.Instance.Exception(e.Message);
                this.LastErrorMsg = e.Message;
                isSuccess = false;
            }

            return isSuccess;
        }

        private int setTermData(DateTime exeTime, DateTime minTime, DateTime maxTime, string inventoryTblName)
        {
            // Upserts the term identified by its minimum and maximum time and returns its
            // history_id. A matching row only gets the new execute_time, so its
            // inventory_table_name stays as first stored; int.MinValue means failure or no row
            // returned.
            int ret = int.MinValue;

            StringBuilder builder = new StringBuilder();
            builder.Append("MERGE INTO");
            builder.Append("	dbo.t_collect_terms as tbl");
            builder.Append("	USING(select @exe_time as execute_time, @min_time as minimum_time, @max_time as maximum_time, @inventory_table_name as inventory_table_name) AS rec");
            builder.Append("	ON");
            builder.Append("	(");
            builder.Append("		tbl.minimum_time = rec.minimum_time ");
            builder.Append("		AND");
            builder.Append("		tbl.maximum_time = rec.maximum_time ");
            builder.Append("	)");
            builder.Append("	WHEN MATCHED THEN");
            builder.Append("		UPDATE SET");
            builder.Append("			execute_time = rec.execute_time");
            builder.Append("	WHEN NOT MATCHED THEN");
            builder.Append("		INSERT");
            builder.Append("		(");
            builder.Append("			execute_time");
            builder.Append("			,minimum_time");
            builder.Append("			,maximum_time");
            builder.Append("			,inventory_table_name");
            builder.Append("		)");
            builder.Append("		VALUES");
            builder.Append("		(");
            builder.Append("			rec.execute_time");
            builder.Append("			,rec.minimum_time");
            builder.Append("			,rec.maximum_time");
            builder.Append("			,rec.inventory_table_name");
            builder.Append("		)");
            builder.Append(";");
            // The SELECT after the MERGE runs in the same batch and reads back the identity value,
            // whether the row was just inserted or already existed, because it filters on the same
            // pair of times the MERGE matched on.
            builder.Append("SELECT");
            builder.Append("	  history_id");
            builder.Append(" FROM");
            builder.Append("	  dbo.t_collect_terms");
            builder.Append(" WHERE");
            builder.Append("	    minimum_time = @min_time ");
            builder.Append("	  AND");
            builder.Append("	    maximum_time = @max_time ");
            builder.Append("	;");
            using (var command = CreateCommand())
            {
                command.CommandText = builder.ToString();
                command.Parameters.Clear();
                command.Parameters.Add("@exe_time", System.Data.SqlDbType.DateTime);
                // DateTime.MinValue lies before the earliest value SQL Server's datetime type
                // accepts, so it is sent as SqlDateTime.MinValue instead.
                if (exeTime.Equals(DateTime.MinValue))
                {
                    command.Parameters["@exe_time"].Value = SqlDateTime.MinValue;
                }
                else
                {
                    command.Parameters["@exe_time"].Value = exeTime;
                }
                command.Parameters.Add("@min_time", System.Data.SqlDbType.DateTime);
                command.Parameters["@min_time"].Value = minTime;
                command.Parameters.Add("@max_time", System.Data.SqlDbType.DateTime);
                command.Parameters["@max_time"].Value = maxTime;
                command.Parameters.Add("@inventory_table_name", System.Data.SqlDbType.NVarChar);
                command.Parameters["@inventory_table_name"].Value = inventoryTblName;
                try
                {
                    Log.Logger.Instance.Debug(command.CommandText);
                    using (System.Data.SqlClient.SqlDataReader dr = command.ExecuteReader())
                    {
                        // If the SELECT returned several rows the last one read wins; with none,
                        // ret stays int.MinValue and the parameter dump below is logged just as
                        // after an exception.
                        while (dr.Read())
                        {
                            ret = (int)dr["history_id"];
                        }
                    }
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("SqlException Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    ret = int.MinValue;
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("Exception Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    ret = int.MinValue;
                }
                if (ret.Equals(int.MinValue))
                {
                    foreach (var param in command.Parameters)
                    {
                        string disp = param.ToString() + ":" + command.Parameters[param.ToString()].SqlDbType.ToString() + ":" + (command.Parameters[param.ToString()].Value == null ? String.Empty : command.Parameters[param.ToString()].Value.ToString());
                        Log.Logger.Instance.Error(disp);
                    }
                }
            }
            Log.Logger.Instance.Trace("");
            return ret;
        }

        public override int SetTermData(TermDATA td)
        {
            // Uses the term's own ExeDate as execution time.
            return SetTermData(td, td.ExeDate);
        }

        public override int SetTermData(TermDATA td, DateTime dt)
        {
            // The sentinel for failure is int.MinValue rather than any negative number, so a check
            // for failure has to compare with that value.
            int id = setTermData(dt, td.StartDate, td.EndDate, td.InventoryTableName);
            if (int.MinValue == id)
            {
                Log.Logger.Instance.Error(this.LastErrorMsg);
            }
            Log.Logger.Instance.Trace("history_id:" + id.ToString());
            return id;
        }
        #endregion

        // 集計
        #region 集計
        private bool getInstances(long termId, ref List<BomInstanceDATA> bids)
        {
            // Adds every t_instance row whose history range covers termId, inclusive at both ends.
            // Example: an instance stored with history_id_begin 3 and history_id_end 5 is returned
            // for terms 3, 4 and 5 only. Entries equal to one already in bids by BomInstanceDATA's
            // Equals are skipped, so the list can be filled from several terms.
            bool isSuccess = true;

            StringBuilder builder = new StringBuilder();
            builder.Append("SELECT ");
            builder.Append("  instance_setup_id ");
            builder.Append("  ,product_code ");
            builder.Append("  ,instance_type ");
            builder.Append("  ,instance_name ");
            builder.Append("  ,machine_name ");
            builder.Append("  ,history_id_begin ");
            builder.Append("  ,history_id_end ");
            builder.Append("  ,machine_unique_name ");
            builder.Append("  ,machine_alias ");
            builder.Append("  FROM ");
            builder.Append("    dbo.t_instance ");
            builder.Append("    WHERE ");
            builder.Append("      @term_id >= history_id_begin ");
            builder.Append("    AND ");
            builder.Append("      @term_id <= history_id_end ");
            builder.Append("	;");
            using (var command = CreateCommand())
            {
                command.CommandText = builder.ToString();
                command.Parameters.Clear();
                command.Parameters.Add("@term_id", System.Data.SqlDbType.Int);
                // termId is narrowed to int for the Int parameter.
                command.Parameters["@term_id"].Value = (int)termId;
                try
                {
                    Log.Logger.Instance.Debug(command.CommandText);
                    using (System.Data.SqlClient.SqlDataReader dr = command.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            int instanceId = (int)dr["instance_setup_id"];
                            string prodCode = (string)dr["product_code"];
                            int prodCdVal = int.MinValue;
                            // product_code is read as text and converted with ToInt; the
                            // int.MinValue start value is only the variable ToInt receives as its
                            // out argument.
                            ReportETLConfigure.LIB.Extensions.ToInt(prodCode, out prodCdVal);
                            string type = (string)dr["instance_type"];
                            // TrimEnd strips trailing blanks from every text column, so the values
                            // handed to BomInstanceDATA carry no padding.
                            type = type.TrimEnd();
                            string name = (string)dr["instance_name"];
                            name = name.TrimEnd();
                            string hostName = (string)dr["machine_name"];
                            hostName = hostName.TrimEnd();
                            string hostUniqueName = (string)dr["machine_unique_name"];
                            hostUniqueName = hostUniqueName.TrimEnd();
                            string hostAlias = (string)dr["machine_alias"];
                            hostAlias = hostAlias.TrimEnd();
                            int idbegin = (int)dr["history_id_begin"];
                            int idend = (int)dr["history_id_end"];
                            BomInstanceDATA bid = new BomInstanceDATA(instanceId, prodCdVal, type, name, hostName, hostUniqueName, hostAlias, idbegin, idend);
                            if (!bids.Contains(bid))
                            {
                                bids.Add(bid);
                            }
                        }
                    }
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("SqlException Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("Exception Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
            }
            return isSuccess;
        }

        public override bool GetInstances(int termId, ref List<BomInstanceDATA> bids)
        {
            // Thin wrapper that only adds a trace line.
            Log.Logger.Instance.Trace("");
            return getInstances(termId, ref bids);
        }

        private bool getSummary(int termId, DateTime startDate, ref Dictionary<int, List<SummaryDATA>> sds)
        {
            // Loads every t_summary_report_data row of one term, groups them by instance_setup_id
            // in sds, and attaches to each SummaryDATA the monitored item parsed from its
            // data_type and additional_information. Nullable numeric and date columns come back as
            // double.MinValue or DateTime.MinValue, the same sentinels setSummary turns back into
            // NULL.
            bool isSuccess = true;

            StringBuilder builder = new StringBuilder();
            builder.Append("SELECT");
            builder.Append("    instance_setup_id");
            builder.Append("   ,watch_setup_id");
            builder.Append("   ,table_name");
            builder.Append("   ,maximum_value");
            builder.Append("   ,maximum_date");
            builder.Append("   ,minimum_value");
            builder.Append("   ,minimum_date");
            builder.Append("   ,average_value");
            builder.Append("   ,incremental_base");
            builder.Append("   ,incremental_max");
            builder.Append("   ,incremental_total");
            builder.Append("   ,count_value");
            builder.Append("   ,sum_value");
            builder.Append("   ,compensation_time");
            builder.Append("   ,additional_information");
            builder.Append("   ,data_type");
            builder.Append(" FROM");
            builder.Append("   dbo.t_summary_report_data");
            builder.Append(" WHERE");
            builder.Append("   history_id = @hisId");
            builder.Append("	;");

            using (var command = CreateCommand())
            {
                command.CommandText = builder.ToString();
                command.Parameters.Clear();
                try
                {
                    // The parameter is added inside the try, so its dump in the failure log below
                    // appears only if adding it succeeded.
                    command.Parameters.Add("@hisId", System.Data.SqlDbType.Int);
                    command.Parameters["@hisId"].Value = termId;

                    Log.Logger.Instance.Debug(command.CommandText);

                    using (System.Data.SqlClient.SqlDataReader dr = command.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            int instanceId = (int)dr["instance_setup_id"];
                            int monitorId = (int)dr["watch_setup_id"];
                            string tableName = (string)dr["table_name"];

                            string value = String.Empty;
                            double max = double.MinValue;
                            // A NULL column gives DBNull, whose ToString is empty, so the sentinel
                            // stays; otherwise the text is parsed with double.Parse under the
                            // current culture.
                            value = dr["maximum_value"].ToString();
                            if (!String.IsNullOrEmpty(value))
                            {
                                max = double.Parse(value);
                            }

                            DateTime maxDt = DateTime.MinValue;
                            // Dates follow the same rule: NULL keeps DateTime.MinValue, any other
                            // value goes through DateTime.Parse of its string form.
                            value = dr["maximum_date"].ToString();
                            if (!String.IsNullOrEmpty(value))
                            {
                                maxDt = DateTime.Parse(value);
                            }

                            double min = double.MinValue;
                            value = dr["minimum_value"].ToString();
                            if (!String.IsNullOrEmpty(value))
                            {
                                min = double.Parse(value);
                            }

                            DateTime minDt = DateTime.MinValue;
                            value = dr["minimum_date"].ToString();
                            if (!String.IsNullOrEmpty(value))
                            {
                                minDt = DateTime.Parse(value);
                            }

                            double avg = double.MinValue;
                            value = dr["average_value"].ToString();
                            if (!String.IsNullOrEmpty(value))
                            {
                                avg = double.Parse(value);
                            }

                            double count = double.MinValue;
                            // count_value is parsed as a double and cast to long when SummaryDATA
                            // is built, dropping any fraction.
                            value = dr["count_value"].ToString();
                            if (!String.IsNullOrEmpty(value))
                            {
                                count = double.Parse(value);
                            }

                            double sum = double.MinValue;
                            value = dr["sum_value"].ToString();
                            if (!String.IsNullOrEmpty(value))
                            {
                                sum = double.Parse(value);
                            }

                            double incBase = double.MinValue;
                            value = dr["incremental_base"].ToString();
                            if (!String.IsNullOrEmpty(value))
                            {
                                incBase = double.Parse(value);
                            }
                            double incMax = double.MinValue;
                            value = dr["incremental_max"].ToString();
                            if (!String.IsNullOrEmpty(value))
                            {
                                incMax = double.Parse(value);
                            }
                            double incTotal = double.MinValue;
                            value = dr["incremental_total"].ToString();
                            if (!String.IsNullOrEmpty(value))
                            {
                                incTotal = double.Parse(value);
                            }

                            // compensation_time, additional_information and data_type are cast
                            // directly, so a NULL in one of them ends the read with an exception
                            // caught below.
                            DateTime newestDate = (DateTime)dr["compensation_time"];
                            string addInfo = (string)dr["additional_information"];

                            string dataType = (string)dr["data_type"];
                            // data_type is trimmed before the comparisons below, so padded values
                            // still match the ItemType strings.
                            dataType = dataType.TrimEnd();

                            SummaryDATA sd = new SummaryDATA(termId, instanceId, monitorId, tableName,
                                    (long)count, sum, max, maxDt, min, minDt, avg, newestDate, addInfo, incBase, incMax, incTotal);
                            sd.DataType = dataType;
                            ETLItem item;
                            // data_type selects the parser, and each Parse gets the monitor id and
                            // the additional information text; a data type not listed here falls
                            // through to OtherItem.
                            if (dataType.Equals(PerfCounter.ItemType))
                            {
                                item = PerfCounter.Parse(monitorId, addInfo);
                            }
                            else if (dataType.Equals(Ping.ItemType))
                            {
                                item = Ping.Parse(monitorId, addInfo);
                            }
                            else if (dataType.Equals(EventLog.ItemType))
                            {
                                // For EventLog, AllProc and LinuxTextLog a monitor id of 0 gives a
                                // default instance instead of parsing additional_information.
                                if (monitorId.Equals(0))
                                {
                                    item = new EventLog();
                                }
                                else
                                {
                                    item = EventLog.Parse(monitorId, addInfo);
                                }
                            }
                            else if (dataType.Equals(NetworkInterface.ItemType))
                            {
                                item = NetworkInterface.Parse(monitorId, addInfo);
                            }
                            else if (dataType.Equals(ReportETLConfigure.ETL.Item.NetworkAdapter.ItemType))
                            {
                                item = ReportETLConfigure.ETL.Item.NetworkAdapter.Parse(monitorId, addInfo);
                            }
                            else if (dataType.Equals(AllProc.ItemType))
                            {
                                if (monitorId.Equals(0))
                                {
                                    item = new AllProc();
                                }
                                else
                                {
                                    item = AllProc.Parse(monitorId, addInfo);
                                }
                            }
                            else if (dataType.Equals(Disk.ItemType))
                            {
                                item = Disk.Parse(monitorId, addInfo);
                            }
                            else if (dataType.Equals(LinuxDisk.ItemType))
                            {
                                item = LinuxDisk.Parse(monitorId, addInfo);
                            }
                            else if (dataType.Equals(LinuxNetworkInterface.ItemType))
                            {
                                item = LinuxNetworkInterface.Parse(monitorId, addInfo);
                            }
                            else if (dataType.Equals(LinuxTextLog.ItemType))
                            {
                                if (monitorId.Equals(0))
                                {
                                    item = new LinuxTextLog();
                                }
                                else
                                {
                                    item = LinuxTextLog.Parse(monitorId, addInfo);
                                }
                            }
                            else if (dataType.Equals(LinuxDiskStress.ItemType))
                            {
                                item = LinuxDiskStress.Parse(monitorId, addInfo);
                            }
                            else if (dataType.Equals(VMEvtlog.ItemType))
                            {
                                item = VMEvtlog.Parse(monitorId, addInfo);
                            }
                            else if (dataType.Equals(VMPerf.ItemType))
                            {
                                item = VMPerf.Parse(monitorId, addInfo);
                            }
                            else if (dataType.Equals(VMStorage.ItemType))
                            {
                                item = VMStorage.Parse(monitorId, addInfo);
                            }
                            else if (dataType.Equals(VMTasklog.ItemType))
                            {
                                item = VMTasklog.Parse(monitorId, addInfo);
                            }
                            else
                            {
                                item = OtherItem.Parse(monitorId, addInfo);
                            }

                            // Only items for which TransformationItem reports NicInfoBytesPerSec
                            // get a transformation object, built with the instance, monitor and
                            // the term's start date; all others leave TrsItem unset.
                            Type trsItemType = null;
                            if (TransformationItem.IsApplicable(item, out trsItemType) && trsItemType.Equals(typeof(NicInfoBytesPerSec)))
                            {
                                NicInfoBytesPerSec st = new NicInfoBytesPerSec(item, instanceId, monitorId, startDate);
                                sd.TrsItem = st;
                            }

                            // The parsed item travels with the summary in Tag.
                            sd.Tag = item;

                            // Rows are bucketed by instance id; a list is created on the first row
                            // of an id, and rows keep their read order within it.
                            if (!sds.ContainsKey(instanceId))
                            {
                                sds.Add(instanceId, new List<SummaryDATA>());
                            }
                            sds[instanceId].Add(sd);
                        }
                    }
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("SqlException Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("Exception Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                if (!isSuccess)
                {
                    foreach (var param in command.Parameters)
                    {
                        string disp = param.ToString() + ":" + command.Parameters[param.ToString()].SqlDbType.ToString() + ":" + (command.Parameters[param.ToString()].Value == null ? String.Empty : command.Parameters[param.ToString()].Value.ToString());
                        Log.Logger.Instance.Error(disp);
                    }
                }
            }
            return isSuccess;
        }



        public override bool GetSummary(TermDATA term, ref Dictionary<int, List<SummaryDATA>> sds)
        {
            // Passes the term's id and start date; the start date is only used for the
            // NicInfoBytesPerSec objects.
            Log.Logger.Instance.Trace("");
            bool ret = getSummary(term.TermId, term.StartDate, ref sds);
            // LastErrorMsg is logged only when it holds text.
            if (!ret && !String.IsNullOrEmpty(LastErrorMsg))
            {
                Log.Logger.Instance.Error(LastErrorMsg);
            }
            return ret;
        }
        #endregion

        // 集計表マスタ
        #region 集計表マスタ
        private bool setBomInstance(long termId, BomInstanceDATA bid)
        {
            // Records that an instance was seen in termId. The MERGE matches on instance_setup_id,
            // product_code, machine_unique_name and instance_name; a match only moves
            // history_id_end to termId, and a new row starts with begin and end both at termId.
            // Example: first seen in term 3 gives (3,3), seen again in term 5 gives (3,5), which
            // getInstances then also returns for term 4.
            bool isSuccess = true;

            StringBuilder builder = new StringBuilder();
            builder.Append("  MERGE INTO ");
            builder.Append("   dbo.t_instance as tbl ");
            builder.Append("   USING( SELECT ");
            builder.Append("      @instance_setup_id as instance_setup_id  ");
            builder.Append("      ,@product_code as product_code  ");
            builder.Append("      ,@instance_type as instance_type ");
            builder.Append("      ,@machine_unique_name as machine_unique_name  ");
            builder.Append("      ,@instance_name as instance_name ");
            builder.Append("      ,@term_id as history_id_begin ");
            builder.Append("      ,@term_id as history_id_end ");
            builder.Append("      ,@machine_name as machine_name ");
            builder.Append("      ,@machine_alias as machine_alias ");
            builder.Append("   ) as rec ");
            builder.Append("   ON ");
            builder.Append("   ( ");
            builder.Append("     tbl.instance_setup_id = rec.instance_setup_id ");
            builder.Append("	 and ");
            builder.Append("     tbl.product_code = rec.product_code ");
            builder.Append("	 and ");
            builder.Append("     tbl.machine_unique_name = rec.machine_unique_name ");
            builder.Append("	 and ");
            builder.Append("     tbl.instance_name = rec.instance_name ");
            builder.Append("   ) ");
            builder.Append("   WHEN MATCHED THEN ");
            builder.Append("     UPDATE SET ");
            // Only the end of the range moves on a match, so instance_type, machine_name and
            // machine_alias keep the values of the first insert.
            builder.Append("       history_id_end = rec.history_id_end ");
            builder.Append("   WHEN NOT MATCHED THEN ");
            builder.Append("     INSERT ");
            builder.Append("     ( ");
            builder.Append("      instance_setup_id ");
            builder.Append("      ,product_code ");
            builder.Append("      ,instance_type ");
            builder.Append("      ,machine_unique_name ");
            builder.Append("      ,instance_name ");
            builder.Append("      ,history_id_begin ");
            builder.Append("      ,history_id_end ");
            builder.Append("      ,machine_name ");
            builder.Append("      ,machine_alias ");
            builder.Append("     ) ");
            builder.Append("     VALUES ");
            builder.Append("     ( ");
            builder.Append("       rec.instance_setup_id, ");
            builder.Append("       rec.product_code, ");
            builder.Append("       rec.instance_type, ");
            builder.Append("       rec.machine_unique_name, ");
            builder.Append("       rec.instance_name, ");
            builder.Append("       rec.history_id_begin, ");
            builder.Append("       rec.history_id_end, ");
            builder.Append("       rec.machine_name, ");
            builder.Append("       rec.machine_alias ");
            builder.Append("     ) ");
            builder.Append("	;");
            using (var command = CreateCommand())
            {
                command.CommandText = builder.ToString();
                command.Parameters.Clear();
                command.Parameters.Add("@instance_setup_id", System.Data.SqlDbType.Int);
                command.Parameters["@instance_setup_id"].Value = bid.InstanceId;
                command.Parameters.Add("@product_code", System.Data.SqlDbType.Int);
                command.Parameters["@product_code"].Value = bid.ProduceCode;
                command.Parameters.Add("@instance_type", System.Data.SqlDbType.NVarChar);
                command.Parameters["@instance_type"].Value = bid.InstanceType;
                command.Parameters.Add("@machine_unique_name", System.Data.SqlDbType.NVarChar);
                command.Parameters["@machine_unique_name"].Value = bid.HostUniqueName;
                command.Parameters.Add("@instance_name", System.Data.SqlDbType.NVarChar);
                command.Parameters["@instance_name"].Value = bid.InstanceName;
                command.Parameters.Add("@term_id", System.Data.SqlDbType.Int);
                command.Parameters["@term_id"].Value = (int)termId;
                command.Parameters.Add("@machine_name", System.Data.SqlDbType.NVarChar);
                command.Parameters["@machine_name"].Value = bid.HostName;
                command.Parameters.Add("@machine_alias", System.Data.SqlDbType.NVarChar);
                command.Parameters["@machine_alias"].Value = bid.AliasHostName;
                try
                {
                    Log.Logger.Instance.Debug(command.CommandText);
                    command.ExecuteNonQuery();
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("SqlException Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("Exception Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
            }
            return isSuccess;
        }

        public override bool SetBomInstances(int termId, List<BomInstanceDATA> bids)
        {
            // Writes all instances in one transaction named SetBomInstances and stops at the first
            // failure, rolling back every row of this call; ShrinkLog runs in both cases. An empty
            // list opens and commits an empty transaction and returns true.
            Log.Logger.Instance.Trace("");
            bool isSuccess = true;
            string name = "SetBomInstances";
            Begin(name);
            foreach (BomInstanceDATA bid in bids)
            {
                isSuccess = setBomInstance(termId, bid);
                if (!isSuccess)
                {
                    Log.Logger.Instance.Error(this.LastErrorMsg);
                    break;
                }
            }
            if(isSuccess)
            {
                Commit();
            }
            else
            {
                RollBack(name);
            }
            ShrinkLog();
            return isSuccess;
        }
        #endregion

        // DBスキーマ
        #region DBスキーマ
        private bool createTable(string name, string structure)
        {
            // Runs CREATE TABLE dbo.<name> followed by structure; name is concatenated into the
            // SQL text, not passed as a parameter, so it has to be a valid identifier. An empty
            // structure returns false without touching the database.
            bool isSuccess = true;

            if (String.IsNullOrEmpty(structure))
            {
                return false;
            }
            StringBuilder builder = new StringBuilder();
            builder.Append("CREATE TABLE dbo." + name);
            builder.Append(structure);
            builder.Append(";");

            using (var command = CreateCommand())
            {
                command.CommandText = builder.ToString();
                command.Parameters.Clear();
                try
                {
                    Log.Logger.Instance.Debug(command.CommandText);
                    command.ExecuteNonQuery();
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("SqlException Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("Exception Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
            }
            return isSuccess;
        }

        private bool createDataTable(string name)
        {
            // Layout of a monthly data table: one row per measured value, with monitor_value and
            // additional_information as unlimited NVarChar text; setData inserts into exactly
            // these five columns.
            StringBuilder sBuilder = new StringBuilder();
            sBuilder.Append("(");
            sBuilder.Append("    [instance_setup_id]                 [int]               NOT NULL,");
            sBuilder.Append("    [watch_setup_id]                    [int]               NOT NULL,");
            sBuilder.Append("    [monitor_time]                      [datetime]          NOT NULL,");
            sBuilder.Append("    [monitor_value]                     [nvarchar] (max)    NOT NULL,");
            sBuilder.Append("    [additional_information]            [nvarchar] (max)    NOT NULL");
            sBuilder.Append(")");
            sBuilder.Append("	;");
            return createTable(name, sBuilder.ToString());
        }

        private bool createInventoryDataTable(string name)
        {
            // Layout of a monthly inventory table: each row is one property value of one class
            // object, set_num tells apart several objects of the same class, and archive_time
            // marks the snapshot. The views created by CreateInventoryTable pivot these rows into
            // columns.
            StringBuilder sBuilder = new StringBuilder();
            sBuilder.Append("(");
            sBuilder.Append("    [instance_setup_id]                 [int]               NOT NULL,");
            sBuilder.Append("    [archive_time]                      [datetime]          NOT NULL,");
            sBuilder.Append("    [sysinfo_id]                        [int]               NOT NULL,");
            sBuilder.Append("    [set_num]                           [int]               NOT NULL,");
            sBuilder.Append("    [name_space]                        [nvarchar] (64)         NULL,");
            sBuilder.Append("    [class_name]                        [nvarchar] (64)         NULL,");
            sBuilder.Append("    [property_name]                     [nvarchar] (64)         NULL,");
            sBuilder.Append("    [info_value]                        [nvarchar] (max)        NULL");
            sBuilder.Append(")");
            sBuilder.Append("	;");
            return createTable(name, sBuilder.ToString());
        }

        private bool dropTable(string name)
        {
            // Runs DROP TABLE dbo.<name>; errors are logged and their message is kept in
            // LastErrorMsg.
            Log.Logger.Instance.Trace("dropTable:" + name);
            bool isSuccess = true;

            StringBuilder builder = new StringBuilder();
            builder.Append("DROP TABLE dbo." + name);
            using (var command = CreateCommand())
            {
                command.CommandText = builder.ToString();
                command.Parameters.Clear();
                try
                {
                    Log.Logger.Instance.Debug(command.CommandText);
                    command.ExecuteNonQuery();
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("SqlException Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("Exception Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                }
            }
            return isSuccess;
        }

        private bool initDataTbl()
        {
            // Drops each table GetDataTableList(ref names) reports, that is every user table named
            // t_, any text, an underscore and six digits.
            bool isSuccess = true;

            List<string> names = new List<string>();
            if (GetDataTableList(ref names))
            {
                foreach (string name in names)
                {
                    if (!dropTable(name))
                    {
                        isSuccess = false;
                    }
                }
            }

            return isSuccess;
        }

        private bool deleteRecords(string table, string whereString = "")
        {
            // Deletes rows of dbo.<table>, all of them when whereString is empty; whereString is
            // appended verbatim after a space and so has to start with WHERE.
            bool isSuccess = true;
            StringBuilder builder = new StringBuilder();

            builder.Append("DELETE FROM dbo." + table);
            if (!String.IsNullOrEmpty(whereString))
            {
                builder.Append(" " + whereString);
            }
            builder.Append(" ;");

            using (var command = CreateCommand())
            {
                command.CommandText = builder.ToString();
                command.Parameters.Clear();
                try
                {
                    Log.Logger.Instance.Debug(command.CommandText);
                    command.ExecuteNonQuery();
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("SqlException Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("Exception Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
            }
            return isSuccess;
        }

        private bool initSummaryTbl()
        {
            // Empties the summary table while keeping its definition.
            return deleteRecords("t_summary_report_data", "");
        }

        private bool initInstanceTbl()
        {
            // Empties the instance table while keeping its definition.
            return deleteRecords("t_instance", "");
        }

        private bool initTermTbl()
        {
            // Drops and recreates t_collect_terms rather than deleting its rows, so the
            // IDENTITY(1,1) history_id starts again at 1 for the next term; a failed CREATE throws
            // instead of returning false.
            bool ret = true;

            if (dropTable("t_collect_terms"))
            {
                StringBuilder tbl = new StringBuilder();
                tbl.Append("( ");
                tbl.Append("    [history_id]                        [int]               IDENTITY(1,1), ");
                tbl.Append("    [execute_time]                      [datetime]          NOT NULL, ");
                tbl.Append("    [minimum_time]                      [datetime]          NOT NULL, ");
                tbl.Append("    [maximum_time]                      [datetime]          NOT NULL, ");
                tbl.Append("    [inventory_table_name]              [nvarchar] (max)    NOT NULL ");
                tbl.Append("    PRIMARY KEY(history_id) ");
                tbl.Append(") ");
                if (!createTable("t_collect_terms", tbl.ToString()))
                {
                    throw new Exception("Fatal Exception t_collect_terms");
                }
            }
            else
            {
                ret = false;
            }

            return ret;
        }

        public override bool InitializeDB()
        {
            // Resets all report data inside one transaction: views named v_, any text, underscore
            // and six digits go first, then the monthly tables, the summary rows, the instance
            // rows, and finally t_collect_terms is recreated. A step returning false skips the
            // later steps and rolls back; Commit runs only when every step succeeded, and the
            // result of dropViews does not affect ret.
            Log.Logger.Instance.Trace("");
            bool ret = false;
            string name = "InitializeDB";
            Begin(name);
            dropViews();
            ret = initDataTbl();
            if (ret)
            {
                ret = initSummaryTbl();
                if (ret)
                {
                    Log.Logger.Instance.Trace("");
                    ret = initInstanceTbl();
                    if (ret)
                    {
                        Log.Logger.Instance.Trace("");
                        ret = initTermTbl();
                        if (ret)
                        {
                            Log.Logger.Instance.Trace("");
                            Commit();
                        }
                    }
                }
            }
            if (!ret)
            {
                Log.Logger.Instance.Trace("");
                Log.Logger.Instance.Error(this.LastErrorMsg);
                RollBack(name);
            }
            ShrinkLog();
            return ret;
        }
        
        // テーブル
        private bool getDataTableList(string tblLike, ref List<string> names)
        {
            // Lists user tables (xtype U in sysobjects) whose names match tblLike, or all user
            // tables when it is empty, adding each name once. tblLike is placed into the SQL
            // unchanged, so it must already be a quoted literal.
            bool isSuccess = true;

            StringBuilder builder = new StringBuilder();
            builder.Append("SELECT ");
            builder.Append("  name ");
            builder.Append(" FROM ");
            builder.Append("  sysobjects ");    // sys.tablesでも可
            builder.Append(" WHERE ");
            builder.Append("    xtype = 'U' ");       // U:テーブル／V:ビュー
            if (!String.IsNullOrEmpty(tblLike))
            {
                builder.Append("  AND ");
                builder.Append("    name like " + tblLike + " ");
                // ESCAPE makes a backslash before _ match a literal underscore instead of any
                // single character.
                builder.Append(" ESCAPE '\\' ");
            }
            builder.Append(";");

            using (var command = CreateCommand())
            {
                command.CommandText = builder.ToString();
                command.Parameters.Clear();
                try
                {
                    Log.Logger.Instance.Debug(command.CommandText);
                    using (System.Data.SqlClient.SqlDataReader dr = command.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            string name = (string)dr["name"];
                            if (!names.Contains(name))
                            {
                                names.Add(name);
                            }
                        }
                    }
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("SqlException Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("Exception Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
            }
            return isSuccess;
        }

        public bool GetDataTableList(string tableNameLike, ref List<string> names)
        {
            Log.Logger.Instance.Trace("");
            return getDataTableList(tableNameLike, ref names);
        }

        public bool GetDataTableList(ref List<string> names)
        {
            // Pattern for monthly data tables: a name starting with t_, then any text, then an
            // underscore and six digits, such as t_abc_123456. The doubled % means the same as one
            // %.
            Log.Logger.Instance.Trace("");
            string like = "'t\\_%%\\_[0-9][0-9][0-9][0-9][0-9][0-9]'";
            return getDataTableList(like, ref names);
        }

        // ビュー
        protected bool getViewList(string viewLike, ref List<string> names)
        {
            // Same query as getDataTableList, but for views (xtype V).
            bool isSuccess = true;

            StringBuilder builder = new StringBuilder();
            builder.Append("SELECT ");
            builder.Append("  name ");
            builder.Append(" FROM ");
            builder.Append("  sysobjects ");    // sys.tablesでも可
            builder.Append(" WHERE ");
            builder.Append("    xtype = 'V' ");       // U:テーブル／V:ビュー
            if (!String.IsNullOrEmpty(viewLike))
            {
                builder.Append("  AND ");
                builder.Append("    name like " + viewLike + " ");
                builder.Append(" ESCAPE '\\' ");
            }
            builder.Append(";");

            using (var command = CreateCommand())
            {
                command.CommandText = builder.ToString();
                command.Parameters.Clear();
                try
                {
                    Log.Logger.Instance.Debug(command.CommandText);
                    using (System.Data.SqlClient.SqlDataReader dr = command.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            string name = (string)dr["name"];
                            if (!names.Contains(name))
                            {
                                names.Add(name);
                            }
                        }
                    }
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("SqlException Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("Exception Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
            }
            return isSuccess;
        }

        protected bool dropViews()
        {
            // Drops every view named v_, any text, an underscore and six digits; individual drop
            // results are not checked, and the result only tells whether listing succeeded.
            Log.Logger.Instance.Trace("");
            string like = "'v\\_%%\\_[0-9][0-9][0-9][0-9][0-9][0-9]'";
            List<string> list = new List<string>();
            bool ret = getViewList(like, ref list);
            foreach(string name in list)
            { 
                dropView(name);
            }
            return ret;
        }

        public override bool GetDataTableList(DateTime dt, ref List<string> names)
        {
            // Narrows the pattern to one month: dt formatted as yyyyMM supplies the six digits, so
            // only tables whose names end in an underscore plus that stamp match.
            Log.Logger.Instance.Trace("");
            string like = "'t\\_%%\\_" + dt.ToString("yyyyMM") + "'";
            return GetDataTableList(like, ref names);
        }

        public override bool CreateTable(string name)
        {
            // Creates one monthly data table with the layout from createDataTable, outside any
            // transaction of its own.
            Log.Logger.Instance.Trace(name);
            return createDataTable(name);
        }

        public override bool CreateTables(List<string> names)
        {
            // Creates every table in one transaction named CreateTable; an empty list returns true
            // without opening a transaction. The first failure stops the loop and rolls back all
            // tables created by this call. An exception from Commit or RollBack is logged but does
            // not change the returned value, and ShrinkLog runs in every case.
            Log.Logger.Instance.Trace(names.Count.ToString());
            if (names.Count.Equals(0))
            {
                return true;
            }
            string msg = "CreateTable";
            bool isSuccess = true;
            Begin(msg);
            foreach (string name in names)
            {
                if (!CreateTable(name))
                {
                    isSuccess = false;
                    Log.Logger.Instance.Error(this.LastErrorMsg);
                    break;
                }
            }
            try
            {
                if (isSuccess)
                {
                    Commit();
                }
                else
                {
                    Log.Logger.Instance.Error(this.LastErrorMsg);
                    RollBack(msg);
                }
            }
            catch (Exception e)
            {
                this.LastErrorMsg = e.Message;
                Log.Logger.Instance.Exception("Exception Occured...");
                Log.Logger.Instance.Error(this.LastErrorMsg);
            }
            finally
            {
                ShrinkLog();
            }

            return isSuccess;
        }

        public override bool CreateInventoryTable(DateTime sd, string name)
        {
            // Creates the inventory table, then the system, network, software, hardware, disk and
            // disk quota views for the month of sd. Every view group is attempted even after one
            // fails, and the result is false if the table or any group failed. No transaction is
            // opened here, so objects created before a failure stay.
            bool isSuccess = true;

            if (createInventoryDataTable(name))
            {
                if (!createSystemBasicInfoView(sd, name))
                {
                    isSuccess = false;
                }
                if (!createNetworkInterfaceView(sd, name))
                {
                    isSuccess = false;
                }
                if (!createSoftwareInfoView(sd, name))
                {
                    isSuccess = false;
                }
                if (!createHardwareInfoView(sd, name))
                {
                    isSuccess = false;
                }
                if (!createDiskInfoView(sd, name))
                {
                    isSuccess = false;
                }
                if (!createDiskQuotaView(sd, name))
                {
                    isSuccess = false;
                }
            }
            else
            {
                isSuccess = false;
            }
            return isSuccess;
        }
        #endregion
        
        // サマリー
        #region サマリー
        private bool setSummary(SummaryDATA summary)
        {
            // Upserts one summary row keyed by history_id, instance_setup_id, watch_setup_id and
            // table_name; a match overwrites every other column. Statistics are sent as Money and
            // the sum as Decimal.
            bool isSuccess = true;

            StringBuilder builder = new StringBuilder();
            builder.Append("MERGE INTO ");
            builder.Append("  dbo.t_summary_report_data as tbl ");
            builder.Append("  USING( ");
            builder.Append("    select ");
            builder.Append("      @history_id as history_id,  ");
            builder.Append("      @instance_setup_id as instance_setup_id, ");
            builder.Append("      @watch_setup_id as watch_setup_id, ");
            builder.Append("      @table_name as table_name, ");
            builder.Append("      @maximum_value as maximum_value, ");
            builder.Append("      @maximum_date as maximum_date, ");
            builder.Append("      @minimum_value as minimum_value, ");
            builder.Append("      @minimum_date as minimum_date, ");
            builder.Append("      @average_value as average_value, ");
            builder.Append("      @count_value as count_value, ");
            builder.Append("      @sum_value as sum_value, ");
            builder.Append("      @incremental_base as incremental_base, ");
            builder.Append("      @incremental_max as incremental_max, ");
            builder.Append("      @incremental_total as incremental_total, ");
            builder.Append("      @compensation_time as compensation_time, ");
            builder.Append("      @additional_information as additional_information, ");
            builder.Append("      @data_type as data_type ");
            builder.Append("  ) AS rec ");
            builder.Append("  ON ");
            builder.Append("  ( ");
            builder.Append("     tbl.history_id = rec.history_id ");
            builder.Append("    AND ");
            builder.Append("     tbl.instance_setup_id = rec.instance_setup_id ");
            builder.Append("    AND ");
            builder.Append("     tbl.watch_setup_id = rec.watch_setup_id ");
            builder.Append("    AND ");
            builder.Append("     tbl.table_name = rec.table_name ");
            builder.Append("  ) ");
            builder.Append("  WHEN MATCHED THEN ");
            builder.Append("    UPDATE SET ");
            builder.Append("      maximum_value = rec.maximum_value ");
            builder.Append("      ,maximum_date = rec.maximum_date ");
            builder.Append("      ,minimum_value = rec.minimum_value ");
            builder.Append("      ,minimum_date = rec.minimum_date ");
            builder.Append("      ,average_value = rec.average_value ");
            builder.Append("      ,count_value = rec.count_value ");
            builder.Append("      ,sum_value = rec.sum_value ");
            builder.Append("      ,incremental_base = rec.incremental_base ");
            builder.Append("      ,incremental_max = rec.incremental_max ");
            builder.Append("      ,incremental_total = rec.incremental_total ");
            builder.Append("      ,compensation_time = rec.compensation_time ");
            builder.Append("      ,additional_information = rec.additional_information ");
            builder.Append("      ,data_type = rec.data_type ");
            builder.Append("  WHEN NOT MATCHED THEN ");
            builder.Append("    INSERT ");
            builder.Append("    ( ");
            builder.Append("      history_id, ");
            builder.Append("      instance_setup_id, ");
            builder.Append("      watch_setup_id, ");
            builder.Append("      table_name, ");
            builder.Append("      maximum_value, ");
            builder.Append("      maximum_date, ");
            builder.Append("      minimum_value, ");
            builder.Append("      minimum_date, ");
            builder.Append("      average_value, ");
            builder.Append("      count_value, ");
            builder.Append("      sum_value, ");
            builder.Append("      incremental_base, ");
            builder.Append("      incremental_max, ");
            builder.Append("      incremental_total, ");
            builder.Append("      compensation_time, ");
            builder.Append("      additional_information, ");
            builder.Append("      data_type ");
            builder.Append("    ) ");
            builder.Append("    VALUES ");
            builder.Append("    ( ");
            builder.Append("      rec.history_id, ");
            builder.Append("      rec.instance_setup_id, ");
            builder.Append("      rec.watch_setup_id, ");
            builder.Append("      rec.table_name, ");
            builder.Append("      rec.maximum_value, ");
            builder.Append("      rec.maximum_date, ");
            builder.Append("      rec.minimum_value, ");
            builder.Append("      rec.minimum_date, ");
            builder.Append("      rec.average_value, ");
            builder.Append("      rec.count_value, ");
            builder.Append("      rec.sum_value, ");
            builder.Append("      rec.incremental_base, ");
            builder.Append("      rec.incremental_max, ");
            builder.Append("      rec.incremental_total, ");
            builder.Append("      rec.compensation_time, ");
            builder.Append("      rec.additional_information, ");
            builder.Append("      rec.data_type ");
            builder.Append("    ) ");
            builder.Append("; ");
            using (var command = CreateCommand())
            {
                command.CommandText = builder.ToString();
                command.Parameters.Clear();
                command.Parameters.Add("@history_id", System.Data.SqlDbType.Int);
                command.Parameters["@history_id"].Value = summary.TermId;
                command.Parameters.Add("@instance_setup_id", System.Data.SqlDbType.Int);
                command.Parameters["@instance_setup_id"].Value = summary.InstanceId;
                command.Parameters.Add("@watch_setup_id", System.Data.SqlDbType.Int);
                command.Parameters["@watch_setup_id"].Value = summary.MonitorId;
                command.Parameters.Add("@table_name", System.Data.SqlDbType.NVarChar);
                command.Parameters["@table_name"].Value = summary.TableName;
                // count_value is also sent as Money, from the long Count.
                command.Parameters.Add("@count_value", System.Data.SqlDbType.Money);
                command.Parameters["@count_value"].Value = summary.Count;
                command.Parameters.Add("@compensation_time", System.Data.SqlDbType.DateTime);
                command.Parameters["@compensation_time"].Value = summary.NewestDate;
                command.Parameters.Add("@additional_information", System.Data.SqlDbType.NVarChar);
                command.Parameters["@additional_information"].Value = summary.AddInfo;
                command.Parameters.Add("@data_type", System.Data.SqlDbType.NVarChar);
                command.Parameters["@data_type"].Value = summary.DataType;
                command.Parameters.Add("@maximum_value", System.Data.SqlDbType.Money);
                // Every statistic below follows the same pattern: the sentinel becomes a typed SQL
                // NULL and anything else is sent as is. Example: Max equal to double.MinValue
                // writes NULL, and getSummary reads that NULL back as double.MinValue.
                if(!summary.Max.Equals(double.MinValue))
                {
                    command.Parameters["@maximum_value"].Value = summary.Max;
                }
                else
                {
                    command.Parameters["@maximum_value"].Value = SqlMoney.Null;
                }
                command.Parameters.Add("@maximum_date", System.Data.SqlDbType.DateTime);
                if (!summary.MaxDt.Equals(DateTime.MinValue))
                {
                    command.Parameters["@maximum_date"].Value = summary.MaxDt;
                }
                else
                {
                    command.Parameters["@maximum_date"].Value = SqlDateTime.Null;
                }
                command.Parameters.Add("@minimum_value", System.Data.SqlDbType.Money);
                if (!summary.Min.Equals(double.MinValue))
                {
                    command.Parameters["@minimum_value"].Value = summary.Min;
                }
                else
                {
                    command.Parameters["@minimum_value"].Value = SqlMoney.Null;
                }
                command.Parameters.Add("@minimum_date", System.Data.SqlDbType.DateTime);
                if (!summary.MinDt.Equals(DateTime.MinValue))
                {
                    command.Parameters["@minimum_date"].Value = summary.MinDt;
                }
                else
                {
                    command.Parameters["@minimum_date"].Value = SqlDateTime.Null;
                }
                command.Parameters.Add("@average_value", System.Data.SqlDbType.Money);
                if (!summary.Avg.Equals(double.MinValue))
                {
                    command.Parameters["@average_value"].Value = summary.Avg;
                }
                else
                {
                    command.Parameters["@average_value"].Value = SqlMoney.Null;
                }
                // The sum alone uses Decimal, so its NULL is SqlDecimal.Null rather than
                // SqlMoney.Null.
                command.Parameters.Add("@sum_value", System.Data.SqlDbType.Decimal);
                if (!summary.Sum.Equals(double.MinValue))
                {
                    command.Parameters["@sum_value"].Value = summary.Sum;
                }
                else
                {
                    command.Parameters["@sum_value"].Value = SqlDecimal.Null;
                }
                command.Parameters.Add("@incremental_base", System.Data.SqlDbType.Money);
                if (!summary.IncBase.Equals(double.MinValue))
                {
                    command.Parameters["@incremental_base"].Value = summary.IncBase;
                }
                else
                {
                    command.Parameters["@incremental_base"].Value = SqlMoney.Null;
                }
                command.Parameters.Add("@incremental_max", System.Data.SqlDbType.Money);
                if (!summary.IncMax.Equals(double.MinValue))
                {
                    command.Parameters["@incremental_max"].Value = summary.IncMax;
                }
                else
                {
                    command.Parameters["@incremental_max"].Value = SqlMoney.Null;
                }
                command.Parameters.Add("@incremental_total", System.Data.SqlDbType.Money);
                if (!summary.IncTotal.Equals(double.MinValue))
                {
                    command.Parameters["@incremental_total"].Value = summary.IncTotal;
                }
                else
                {
                    command.Parameters["@incremental_total"].Value = SqlMoney.Null;
                }
                try
                {
                    Log.Logger.Instance.Debug(command.CommandText);
                    command.ExecuteNonQuery();
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("SqlException Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("Exception Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                if (!isSuccess)
                {
                    foreach (var param in command.Parameters)
                    {
                        string disp = param.ToString() + ":" + command.Parameters[param.ToString()].SqlDbType.ToString() + ":" + (command.Parameters[param.ToString()].Value == null ? String.Empty : command.Parameters[param.ToString()].Value.ToString());
                        Log.Logger.Instance.Error(disp);
                    }
                }

            }
            return isSuccess;
        }

        public override bool SetSummary(SummaryDATA summary)
        {
            // Single-row form without a transaction; SetSummaries wraps repeated calls of it in
            // one.
            Log.Logger.Instance.Trace("");
            return setSummary(summary);
        }

        public override bool SetSummaries(List<SummaryDATA> summaries)
        {
            // Writes all summaries in one transaction named SetSummaries; an empty list returns
            // true without opening one. The first failure stops the loop and rolls back the rows
            // of this call, an exception from Commit or RollBack is only logged, and ShrinkLog
            // runs at the end.
            Log.Logger.Instance.Trace(summaries.Count.ToString());
            if (summaries.Count.Equals(0))
            {
                return true;
            }
            string msg = "SetSummaries";
            bool isSuccess = true;
            Begin(msg);
            foreach (SummaryDATA summary in summaries)
            {
                if (!SetSummary(summary))
                {
                    isSuccess = false;
                    Log.Logger.Instance.Error(this.LastErrorMsg);
                    break;
                }
            }
            try
            {
                if (isSuccess)
                {
                    Commit();
                }
                else
                {
                    Log.Logger.Instance.Error(this.LastErrorMsg);
                    RollBack(msg);
                }
            }
            catch (Exception e)
            {
                this.LastErrorMsg = e.Message;
                Log.Logger.Instance.Exception("Exception Occured...");
                Log.Logger.Instance.Error(this.LastErrorMsg);
            }
            finally
            {
                ShrinkLog();
            }

            return isSuccess;
        }

        private bool setData(string tbl, ReportDATA rd)
        {
            // Inserts the values of one ReportDATA into data table tbl in batches of 500 rows,
            // each batch one INSERT … SELECT … UNION ALL SELECT statement. Instance id, monitor id
            // and time are written into the SQL as quoted literals, value and additional
            // information as numbered parameters. Example: 1,200 values make three batches of 500,
            // 500 and 200 rows.
            bool isSuccess = true;

            int gpCnt = 500;
            // Index divided by 500 gives the batch number, so indexes 0 to 499 form batch 0 and
            // 500 to 999 batch 1. Two parameters per row keep a full batch at 1,000 parameters,
            // below SQL Server's limit of 2,100 per command.
            var groups = rd.Select((data, index) => new { Data = data, Index = index })
                            .GroupBy(entry => entry.Index / gpCnt, entry => entry.Data);

            foreach (var group in groups)
            {

                if (0 == group.Count())
                {
                    continue;
                }
                // Initial capacity of 4,096 characters per row, so a batch of 500 starts at about
                // two million characters.
                StringBuilder builder = new StringBuilder((1024 * 4) * group.Count());
                builder.Append("INSERT INTO ");
                builder.Append(" dbo." + tbl);
                builder.Append(" ( ");
                builder.Append("   instance_setup_id, ");
                builder.Append("   watch_setup_id, ");
                builder.Append("   monitor_time, ");
                builder.Append("   monitor_value, ");
                builder.Append("   additional_information ");
                builder.Append(" ) ");
                List<System.Data.SqlClient.SqlParameter> sqlParams = new List<System.Data.SqlClient.SqlParameter>();
                int row = 0;
                foreach (var data in group)
                {
                    // Parameter names restart at 0 in each batch, which works because every batch
                    // gets its own command.
                    string valueName = "@monitor_value" + row.ToString();
                    string addInfoName = "@additional_information" + row.ToString();
                    // MonitorId comes from rd itself, so every row of the call shares one monitor
                    // id; RecTime is written with DateTime.ToString in the current culture, which
                    // SQL Server has to convert to datetime.
                    builder.Append(" SELECT" +
                                "    '" + data.InstanceId.ToString() + "' " +
                                ",    '" + rd.MonitorId.ToString() + "' " +
                                ",    '" + data.RecTime.ToString() + "' " +
                                ",    " + valueName + " " +
                                ",    " + addInfoName + " ");
                    sqlParams.Add(new System.Data.SqlClient.SqlParameter(valueName, System.Data.SqlDbType.NVarChar) { Value = data.Value });
                    sqlParams.Add(new System.Data.SqlClient.SqlParameter(addInfoName, System.Data.SqlDbType.NVarChar) { Value = data.AddInfo });
                    row++;
                    // UNION ALL joins the rows and is left out after the row that equals the
                    // group's last element.
                    if (!group.Last().Equals(data))
                    {
                        builder.Append(" UNION ALL ");
                    }
                }
                builder.Append(" ;  ");
                using (var command = CreateCommand())
                {
                    command.CommandText = builder.ToString();
                    command.Parameters.Clear();
                    command.Parameters.AddRange(sqlParams.ToArray());
                    try
                    {
                        Log.Logger.Instance.Debug(command.CommandText);
                        command.ExecuteNonQuery();
                        // isSuccess is set per batch, and the first failing batch stops the loop;
                        // batches already executed are not undone here.
                        isSuccess = true;
                    }
                    catch (System.Data.SqlClient.SqlException e)
                    {
                        this.LastErrorMsg = e.Message;
                        Log.Logger.Instance.Exception("SqlException Occured...");
                        isSuccess = false;
                    }
                    catch (Exception e)
                    {
                        this.LastErrorMsg = e.Message;
                        Log.Logger.Instance.Exception("Exception Occured...");
                        isSuccess = false;
                    }
                    if (!isSuccess)
                    {
                        Log.Logger.Instance.Error(command.CommandText);
                        Log.Logger.Instance.Error(this.LastErrorMsg);
                        break;
                    }
                }
            }
            return isSuccess;
        }

        public override bool SetData(string tbl, ReportDATA rd)
        {
            Log.Logger.Instance.Trace("");
            return setData(tbl, rd);
        }
        #endregion

        // インベントリー
        #region インベントリー
        private bool setInventory(string name, InventoryDATA inventory)
        {
            // Inserts one inventory row with all eight columns as parameters; on failure it logs
            // the SQL, the message and every parameter.
            bool isSuccess = false;

            StringBuilder builder = new StringBuilder();
            builder.Append(" INSERT INTO ");
            builder.Append("   dbo." + name + " ");
            builder.Append("   (  ");
            builder.Append("      instance_setup_id ");
            builder.Append("      ,archive_time ");
            builder.Append("      ,sysinfo_id ");
            builder.Append("      ,set_num ");
            builder.Append("      ,name_space ");
            builder.Append("      ,class_name ");
            builder.Append("      ,property_name ");
            builder.Append("      ,info_value ");
            builder.Append("   )  ");
            builder.Append("   VALUES  ");
            builder.Append("   (  ");
            builder.Append("      @instance_setup_id,  ");
            builder.Append("      @archive_time , ");
            builder.Append("      @sysinfo_id , ");
            builder.Append("      @set_num , ");
            builder.Append("      @name_space , ");
            builder.Append("      @class_name , ");
            builder.Append("      @property_name , ");
            builder.Append("      @info_value ");
            builder.Append("   )  ");
            builder.Append(" ;  ");
            using (var command = CreateCommand())
            {
                command.CommandText = builder.ToString();
                command.Parameters.Clear();
                command.Parameters.Add("@instance_setup_id", System.Data.SqlDbType.Int);
                command.Parameters.Add("@archive_time", System.Data.SqlDbType.DateTime);
                command.Parameters.Add("@sysinfo_id", System.Data.SqlDbType.Int);
                command.Parameters.Add("@set_num", System.Data.SqlDbType.Int);
                command.Parameters.Add("@name_space", System.Data.SqlDbType.NVarChar);
                command.Parameters.Add("@class_name", System.Data.SqlDbType.NVarChar);
                command.Parameters.Add("@property_name", System.Data.SqlDbType.NVarChar);
                command.Parameters.Add("@info_value", System.Data.SqlDbType.NVarChar);

                command.Parameters["@instance_setup_id"].Value = inventory.InstanceId;
                command.Parameters["@archive_time"].Value = inventory.ArchiveTime;
                command.Parameters["@sysinfo_id"].Value = inventory.SysinfoId;
                command.Parameters["@set_num"].Value = inventory.SetNum;
                command.Parameters["@name_space"].Value = inventory.NameSpace;
                command.Parameters["@class_name"].Value = inventory.ClassName;
                command.Parameters["@property_name"].Value = inventory.PropertyName;
                command.Parameters["@info_value"].Value = inventory.Value;

                try
                {
                    Log.Logger.Instance.Debug(command.CommandText);
                    command.ExecuteNonQuery();
                    isSuccess = true;
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("SqlException Occured...");
                    isSuccess = false;
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("Exception Occured...");
                    isSuccess = false;
                }
                if (!isSuccess)
                {
                    Log.Logger.Instance.Error(command.CommandText);
                    Log.Logger.Instance.Error(this.LastErrorMsg);
                    foreach (var param in command.Parameters)
                    {
                        string disp = param.ToString() + ":" + command.Parameters[param.ToString()].SqlDbType.ToString() + ":" + (command.Parameters[param.ToString()].Value == null ? String.Empty : command.Parameters[param.ToString()].Value.ToString());
                        Log.Logger.Instance.Error(disp);
                    }
                }
            }
            return isSuccess;
        }

        private bool setInventories(string name, List<InventoryDATA> inventories)
        {
            // Batched form of setInventory: rows are grouped by 500 as in setData, and four
            // parameters per row give at most 2,000 per command, just under SQL Server's limit of
            // 2,100. Instance id, archive time, sysinfo id and set number are written as quoted
            // literals, the archive time in the current culture's DateTime format.
            bool isSuccess = true;

            int gpCnt = 500;
            var groups = inventories.Select((inventory, index) => new { Inventory = inventory, Index = index })
                             .GroupBy(entry => entry.Index / gpCnt, entry => entry.Inventory);

            foreach (var group in groups)
            {

                if (0 == group.Count())
                {
                    continue;
                }
                StringBuilder builder = new StringBuilder((1024 * 4) * group.Count());

                builder.Append(" INSERT INTO ");
                builder.Append("   dbo." + name + " ");
                builder.Append("   (  ");
                builder.Append("      instance_setup_id ");
                builder.Append("      ,archive_time ");
                builder.Append("      ,sysinfo_id ");
                builder.Append("      ,set_num ");
                builder.Append("      ,name_space ");
                builder.Append("      ,class_name ");
                builder.Append("      ,property_name ");
                builder.Append("      ,info_value ");
                builder.Append("   )  ");

                List<System.Data.SqlClient.SqlParameter> sqlParams = new List<System.Data.SqlClient.SqlParameter>();
                int row = 0;
                foreach (var inventory in group)
                {
                    // The four text columns get numbered parameters per row, for example
                    // @name_space0 to @info_value0 for the first row of a batch.
                    string nsName = "@name_space" + row.ToString();
                    string clsName = "@class_name" + row.ToString();
                    string propName = "@property_name" + row.ToString();
                    string valName = "@info_value" + row.ToString();
                    builder.Append(" SELECT" +
                                "   '" + inventory.InstanceId.ToString() + "' " +
                                ",    '" + inventory.ArchiveTime.ToString() + "' " +
                                ",   '" + inventory.SysinfoId.ToString() + "' " +
                                ",   '" + inventory.SetNum.ToString() + "' " +
                                ",   " + nsName + " " +
                                ",   " + clsName + " " +
                                ",   " + propName + " " +
                                ",   " + valName + " ");
                    sqlParams.Add(new System.Data.SqlClient.SqlParameter(nsName, System.Data.SqlDbType.NVarChar) { Value = inventory.NameSpace });
                    sqlParams.Add(new System.Data.SqlClient.SqlParameter(clsName, System.Data.SqlDbType.NVarChar) { Value = inventory.ClassName });
                    sqlParams.Add(new System.Data.SqlClient.SqlParameter(propName, System.Data.SqlDbType.NVarChar) { Value = inventory.PropertyName });
                    sqlParams.Add(new System.Data.SqlClient.SqlParameter(valName, System.Data.SqlDbType.NVarChar) { Value = inventory.Value });
                    row++;
                    if (!group.Last().Equals(inventory))
                    {
                        builder.Append(" UNION ALL ");
                    }
                }
                builder.Append(" ;  ");
                using (var command = CreateCommand())
                {
                    command.CommandText = builder.ToString();
                    command.Parameters.Clear();
                    command.Parameters.AddRange(sqlParams.ToArray());
                    try
                    {
                        Log.Logger.Instance.Debug(command.CommandText);
                        command.ExecuteNonQuery();
                        isSuccess = true;
                    }
                    catch (System.Data.SqlClient.SqlException e)
                    {
                        this.LastErrorMsg = e.Message;
                        Log.Logger.Instance.Exception("SqlException Occured...");
                        isSuccess = false;
                    }
                    catch (Exception e)
                    {
                        this.LastErrorMsg = e.Message;
                        Log.Logger.Instance.Exception("Exception Occured...");
                        isSuccess = false;
                    }
                    // The first failing batch stops the loop; earlier batches are not undone here,
                    // which is why SetInventory runs this inside its own transaction.
                    if (!isSuccess)
                    {
                        Log.Logger.Instance.Error(command.CommandText);
                        Log.Logger.Instance.Error(this.LastErrorMsg);
                        break;
                    }
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// Returns true when the query ran; updtTarget gets the newest archive time whenever one
        /// exists.
        /// </summary>
        private bool isInventoryUpdate(string name, int insId, ref DateTime updtTarget)
        {
            Log.Logger.Instance.Debug("");
            bool isSuccess = false;

            StringBuilder builder = new StringBuilder();
            // The outer aggregate always returns exactly one row, the number of distinct archive
            // times for the instance and the newest one; with no rows max_time is NULL, which is
            // why archive_times is checked before the DateTime cast.
            builder.Append(" SELECT ");
            builder.Append("   count([archive_time]) archive_times ");
            builder.Append("   ,max([archive_time]) max_time ");
            builder.Append("   FROM ");
            builder.Append("   ( ");
            builder.Append("     select distinct ");
            builder.Append("       [archive_time] ");
            builder.Append("     from [dbo]." + name + " ");
            builder.Append("     where instance_setup_id = @instance_setup_id ");
            builder.Append("   ) [archive_time] ;");
            using (var command = CreateCommand())
            {
                command.CommandText = builder.ToString();
                command.Parameters.Clear();
                command.Parameters.Add("@instance_setup_id", System.Data.SqlDbType.Int);
                command.Parameters["@instance_setup_id"].Value = insId;
                try
                {
                    Log.Logger.Instance.Debug(command.CommandText);
                    using (System.Data.SqlClient.SqlDataReader dr = command.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // The newest stored snapshot is marked for replacement whenever the
                            // table holds an archive_time for this instance; with none, updtTarget
                            // stays unchanged.
                            if (((int)dr["archive_times"]) > 0)
                            {
                                updtTarget = (DateTime)dr["max_time"];
                            }
                        }
                    }
                    isSuccess = true;
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("SqlException Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("Exception Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                if (!isSuccess)
                {
                    foreach (var param in command.Parameters)
                    {
                        string disp = param.ToString() + ":" + command.Parameters[param.ToString()].SqlDbType.ToString() + ":" + (command.Parameters[param.ToString()].Value == null ? String.Empty : command.Parameters[param.ToString()].Value.ToString());
                        Log.Logger.Instance.Error(disp);
                    }
                }
            }
            return isSuccess;
        }

        private bool deleteInventory(string name, int insId, DateTime delDt)
        {
            // Deletes one snapshot: every row of the instance whose archive_time equals delDt
            // exactly.
            Log.Logger.Instance.Debug("");
            bool isSuccess = false;

            StringBuilder builder = new StringBuilder();
            builder.Append(" delete  ");
            builder.Append("     from [dbo]." + name + " ");
            builder.Append("  where instance_setup_id = @instance_setup_id and archive_time = @archive_time ;");
            using (var command = CreateCommand())
            {
                command.CommandText = builder.ToString();
                command.Parameters.Clear();
                command.Parameters.Add("@instance_setup_id", System.Data.SqlDbType.Int);
                command.Parameters["@instance_setup_id"].Value = insId;
                command.Parameters.Add("@archive_time", System.Data.SqlDbType.DateTime);
                command.Parameters["@archive_time"].Value = delDt;
                try
                {
                    Log.Logger.Instance.Debug(command.CommandText);
                    command.ExecuteNonQuery();
                    isSuccess = true;
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("SqlException Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("Exception Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                if (!isSuccess)
                {
                    foreach (var param in command.Parameters)
                    {
                        string disp = param.ToString() + ":" + command.Parameters[param.ToString()].SqlDbType.ToString() + ":" + (command.Parameters[param.ToString()].Value == null ? String.Empty : command.Parameters[param.ToString()].Value.ToString());
                        Log.Logger.Instance.Error(disp);
                    }
                }
            }
            return isSuccess;
        }

        public override bool SetInventory(DateTime sd, string name, ref Dictionary<int, List<InventoryDATA>> inventories)
        {
            // Replaces the newest inventory snapshot of each instance. Each non-empty instance
            // gets its own transaction named SetInventory plus its id, committed or rolled back in
            // finally, so a failure keeps the instances committed before it.
            Log.Logger.Instance.Trace("");
            List<int> instances = inventories.Where(r => r.Value.Count.Equals(0)).Select(r => r.Key).ToList();
            // Returns true at once when every list is empty, which includes an empty dictionary,
            // since both counts are then 0.
            if (inventories.Keys.Count.Equals(instances.Count))
            {
                Log.Logger.Instance.Trace(sd.ToString());
                return true;
            }
            bool isSuccess = false;
            string msg = "SetInventory";
            foreach (KeyValuePair<int, List<InventoryDATA>> inv in inventories)
            {
                int insId = inv.Key;
                List<InventoryDATA> invs = inv.Value;
                if (invs.Count.Equals(0))
                {
                    continue;
                }
                Begin(msg + insId.ToString());
                try
                {
                    DateTime time = DateTime.MinValue;
                    // When the table already holds snapshots for the instance, the newest one is
                    // deleted and only the new rows with the newest archive time are inserted.
                    // Example: stored snapshots T1 and T2, new rows at T2 and T3: T2 is deleted
                    // and only the T3 rows are written, leaving T1 and T3. Without stored
                    // snapshots every new row is inserted.
                    if (isInventoryUpdate(name, insId, ref time))
                    {
                        if (!time.Equals(DateTime.MinValue))
                        {
                            deleteInventory(name, insId, time);
                        }
                    }
                    DateTime maxt = inv.Value.Max(r => r.ArchiveTime);
                    if (!time.Equals(DateTime.MinValue))
                    {
                        invs = invs.Where(r => r.ArchiveTime == maxt).ToList<InventoryDATA>();
                    }
                    isSuccess = setInventories(name, invs);
                    if (!isSuccess)
                    {
                        Log.Logger.Instance.Error(this.LastErrorMsg);
                        // break leaves the loop, but the finally block still runs first and rolls
                        // this instance back.
                        break;
                    }
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    isSuccess = false;
                }
                finally
                {
                    if (isSuccess)
                    {
                        Commit();
                    }
                    else
                    {
                        RollBack(msg + insId.ToString());
                    }
                    ShrinkLog();
                }
            }
            Log.Logger.Instance.Trace("");
            // The result reflects the last instance processed; earlier successes are not combined
            // with it.
            return isSuccess;
        }
        #endregion

        // 集計表リセット
        #region 集計表リセット
        private bool deleteSummaryByTermId(TermDATA td)
        {
            // Removes all summary rows of one term.
            bool isSuccess = false;
            Log.Logger.Instance.Trace("");
            StringBuilder builder = new StringBuilder();
            builder.Append(" DELETE FROM ");
            builder.Append("  dbo.t_summary_report_data ");
            builder.Append("  WHERE history_id = @historyId ");
            builder.Append(" ;  ");
            using (var command = CreateCommand())
            {
                command.CommandText = builder.ToString();
                command.Parameters.Clear();
                command.Parameters.Add("@historyId", System.Data.SqlDbType.Int);
                command.Parameters["@historyId"].Value = td.TermId;
                try
                {
                    Log.Logger.Instance.Debug(command.CommandText);
                    command.ExecuteNonQuery();
                    isSuccess = true;
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("SqlException Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("Exception Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                if (!isSuccess)
                {
                    foreach (var param in command.Parameters)
                    {
                        string disp = param.ToString() + ":" + command.Parameters[param.ToString()].SqlDbType.ToString() + ":" + (command.Parameters[param.ToString()].Value == null ? String.Empty : command.Parameters[param.ToString()].Value.ToString());
                        Log.Logger.Instance.Error(disp);
                    }
                }
            }
            return isSuccess;
        }

        private bool deleteTermRecord(TermDATA td)
        {
            // Removes the term row itself; SQL Server's identity keeps counting, so the deleted
            // history_id is not handed out again by the same table.
            bool isSuccess = false;
            Log.Logger.Instance.Trace("");
            StringBuilder builder = new StringBuilder();
            builder.Append(" DELETE FROM ");
            builder.Append("  dbo.t_collect_terms ");
            builder.Append("  WHERE history_id = @historyId ");
            builder.Append(" ;  ");
            using (var command = CreateCommand())
            {
                command.CommandText = builder.ToString();
                command.Parameters.Clear();
                command.Parameters.Add("@historyId", System.Data.SqlDbType.Int);
                command.Parameters["@historyId"].Value = td.TermId;
                try
                {
                    Log.Logger.Instance.Debug(command.CommandText);
                    command.ExecuteNonQuery();
                    isSuccess = true;
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("SqlException Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("Exception Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                if (!isSuccess)
                {
                    foreach (var param in command.Parameters)
                    {
                        string disp = param.ToString() + ":" + command.Parameters[param.ToString()].SqlDbType.ToString() + ":" + (command.Parameters[param.ToString()].Value == null ? String.Empty : command.Parameters[param.ToString()].Value.ToString());
                        Log.Logger.Instance.Error(disp);
                    }
                }
            }
            return isSuccess;
        }

        protected bool dropView(string viewName)
        {
            // Drops a view only when OBJECT_ID finds it, so a view that does not exist counts as
            // success. viewName goes into the SQL twice, once quoted inside OBJECT_ID and once as
            // an identifier.
            bool isSuccess = false;

            StringBuilder builder = new StringBuilder();
            builder.Append(" IF EXISTS (SELECT 1 FROM sysobjects WHERE id = OBJECT_ID('" + viewName + "')) ");
            builder.Append("   DROP VIEW " + viewName + " ;");

            using (var command = CreateCommand())
            {
                command.CommandText = builder.ToString();
                command.Parameters.Clear();
                try
                {
                    Log.Logger.Instance.Debug(command.CommandText);
                    command.ExecuteNonQuery();
                    isSuccess = true;
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("SqlException Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("Exception Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                if (!isSuccess)
                {
                    foreach (var param in command.Parameters)
                    {
                        string disp = param.ToString() + ":" + command.Parameters[param.ToString()].SqlDbType.ToString() + ":" + (command.Parameters[param.ToString()].Value == null ? String.Empty : command.Parameters[param.ToString()].Value.ToString());
                        Log.Logger.Instance.Error(disp);
                    }
                }
            }
            return isSuccess;
        }

        private bool dropSystemBasicInfoView(DateTime dt)
        {
            // Drops the base view and the three per-platform views of the month given by dt, in
            // that order; the first failure stops and returns false.
            bool ret = false;

            List<string> names = new List<string>();
            names.Add("dbo.v_SystemBasicInfoBase_{0}");
            names.Add("v_SystemBasicInfoWin_{0}");
            names.Add("v_SystemBasicInfoLin_{0}");
            names.Add("v_SystemBasicInfoVM_{0}");
            foreach (string name in names)
            {
                // Each name is formatted with dt as yyyyMM; only the first one carries the dbo.
                // schema prefix.
                string view_name = string.Format(name, dt.ToString("yyyyMM"));
                ret = dropView(view_name);
                if (!ret)
                {
                    break;
                }
            }

            return ret;
        }

        private bool dropNetworkInterfaceView(DateTime dt)
        {
            // Same sequence for the network interface views of the month.
            bool ret = false;

            List<string> names = new List<string>();
            names.Add("dbo.v_NetworkInterfaceBase_{0}");
            names.Add("v_NetworkInterfaceWin_{0}");
            names.Add("v_NetworkInterfaceLin_{0}");
            names.Add("v_NetworkInterfaceVM_{0}");
            foreach (string name in names)
            {
                string view_name = string.Format(name, dt.ToString("yyyyMM"));
                ret = dropView(view_name);
                if (!ret)
                {
                    break;
                }
            }

            return ret;
        }

        private bool dropNetworkAdapterView(DateTime dt)
        {
            // Same sequence for views named v_NetworkAdapter; dropView checks existence, so months
            // without such views are passed over without error.
            bool ret = false;

            List<string> names = new List<string>();
            names.Add("dbo.v_NetworkAdapterBase_{0}");
            names.Add("v_NetworkAdapterWin_{0}");
            names.Add("v_NetworkAdapterLin_{0}");
            names.Add("v_NetworkAdapterVM_{0}");
            foreach (string name in names)
            {
                string view_name = string.Format(name, dt.ToString("yyyyMM"));
                ret = dropView(view_name);
                if (!ret)
                {
                    break;
                }
            }

            return ret;
        }

        private bool createSystemBasicInfoViewBase(string viewName, string inventoryTbl)
        {
            // Creates the view that merges two sources of system information into one row per
            // instance and snapshot, with 19 columns named by the first SELECT. The first branch
            // pivots WMI properties of Win32_OperatingSystem, Win32_ComputerSystem,
            // Win32_ComputerSystemProduct and Win32_Processor in root\cimv2; the second, after
            // UNION, pivots rows with an empty class name and properties under config. and
            // hardware.
            bool isSuccess = false;

            StringBuilder builder = new StringBuilder();
            builder.Append(" create view " + viewName);
            builder.Append(" as");
            builder.Append(" (");
            builder.Append(" SELECT ");
            builder.Append("  instance.instance_setup_id");
            builder.Append("  ,archive_time");
            builder.Append("  ,instance.instance_name");
            builder.Append("  ,instance.product_code");
            builder.Append("  ,instance.instance_type");
            builder.Append("  ,sysinfo.CSName AS machine_name");
            builder.Append("  ,sysinfo.Caption AS os_name");
            builder.Append("  ,sysinfo.CSDVersion AS sp_name");
            builder.Append("  ,sysinfo.InstallDate AS InstallDate");
            builder.Append("  ,sysinfo.SerialNumber AS SerialNumber");
            builder.Append("  ,sysinfo.Manufacturer AS Manufacturer");
            builder.Append("  ,sysinfo.Model AS Model");
            builder.Append("  ,sysinfo.SystemType AS SystemType");
            builder.Append("  ,sysinfo.IdentifyingNumber AS IdentifyingNumber");
            builder.Append("  ,sysinfo.CpuName AS CpuName ");
            builder.Append("  ,sysinfo.Organization AS Organization");
            builder.Append("  ,sysinfo.RegisteredUser AS RegisteredUser");
            builder.Append("  ,sysinfo.TotalVisibleMemorySize AS VisibleMemorySize");
            builder.Append("  ,sysinfo.TotalVirtualMemorySize AS VirtualMemorySize");
            builder.Append(" FROM");
            builder.Append("  ( select ");
            builder.Append("     t_instance.instance_setup_id");
            builder.Append("     ,t_instance.instance_name");
            builder.Append("     ,t_instance.product_code");
            builder.Append("     ,t_instance.instance_type");
            builder.Append("    from");
            // Instances come from the distinct ids present in the inventory table, joined to
            // t_instance for name, code and type.
            builder.Append("     ( select distinct ");
            builder.Append("        instance_setup_id");
            builder.Append("       from " + inventoryTbl + ") instances");
            builder.Append("     inner join");
            builder.Append("     t_instance");
            builder.Append("     on(instances.instance_setup_id = t_instance.instance_setup_id)");
            // Instances whose product code is any of VM_ProductCode are left out of this branch;
            // BuildWhereClause yields product_code <> c1 and product_code <> c2 and so on for each
            // code.
            builder.Append("     where "); //vm以外
            builder.Append(BuildWhereClause(this.VM_ProductCode, "t_instance.product_code", "<>", "and"));
            builder.Append("   ) instance");
            // LEFT OUTER JOIN keeps an instance even without WMI rows; its archive_time and
            // property columns are then NULL.
            builder.Append("   LEFT OUTER JOIN");
            builder.Append("   (");
            builder.Append("   SELECT");
            builder.Append("     instance_setup_id");
            builder.Append("     ,archive_time");
            builder.Append("     ,MAX(CSName) AS CSName");
            builder.Append("     ,MAX(Caption) AS Caption");
            builder.Append("     ,MAX(CSDVersion) AS CSDVersion");
            builder.Append("     ,MAX(InstallDate) AS InstallDate");
            builder.Append("     ,MAX(SerialNumber) AS SerialNumber");
            builder.Append("     ,MAX(Manufacturer) AS Manufacturer");
            builder.Append("     ,MAX(Model) AS Model");
            builder.Append("     ,MAX(SystemType) AS SystemType");
            builder.Append("     ,MAX(IdentifyingNumber) AS IdentifyingNumber");
            builder.Append("     ,MAX(CpuName) AS CpuName");
            builder.Append("     ,MAX(Organization) AS Organization");
            builder.Append("     ,MAX(RegisteredUser) AS RegisteredUser");
            builder.Append("     ,MAX(TotalVisibleMemorySize) AS TotalVisibleMemorySize");
            builder.Append("     ,MAX(TotalVirtualMemorySize) AS TotalVirtualMemorySize");
            builder.Append("   FROM");
            builder.Append("   (");
            builder.Append("     SELECT");
            builder.Append("     instance_setup_id");
            builder.Append("     ,archive_time");
            // Pivot idiom: each (SELECT value WHERE …) yields the value on the matching row and
            // NULL on all others, and MAX per instance and snapshot then collapses those rows into
            // one, because MAX ignores NULL.
            builder.Append("     ,(SELECT value where class_name = 'Win32_OperatingSystem' AND property_name = 'CSName') AS CSName");
            builder.Append("     ,(SELECT value where class_name = 'Win32_OperatingSystem' AND property_name = 'Caption') AS Caption");
            builder.Append("     ,(SELECT value where class_name = 'Win32_OperatingSystem' AND property_name = 'CSDVersion') AS CSDVersion");
            builder.Append("     ,(SELECT value where class_name = 'Win32_OperatingSystem' AND property_name = 'InstallDate') AS InstallDate");
            builder.Append("     ,(SELECT value where class_name = 'Win32_OperatingSystem' AND property_name = 'SerialNumber') AS SerialNumber");
            builder.Append("     ,(SELECT value where class_name = 'Win32_ComputerSystem' AND property_name = 'Manufacturer') AS Manufacturer");
            builder.Append("     ,(SELECT value where class_name = 'Win32_ComputerSystem' AND property_name = 'Model') AS Model");
            builder.Append("     ,(SELECT value where class_name = 'Win32_ComputerSystem' AND property_name = 'SystemType') AS SystemType");
            builder.Append("     ,(SELECT value where class_name = 'Win32_ComputerSystemProduct' AND property_name = 'IdentifyingNumber') AS IdentifyingNumber");
            builder.Append("     ,(SELECT value where class_name = 'Win32_Processor' AND property_name = 'Name') AS CpuName");
            builder.Append("     ,(SELECT value where class_name = 'Win32_OperatingSystem' AND property_name = 'Organization') AS Organization");
            builder.Append("     ,(SELECT value where class_name = 'Win32_OperatingSystem' AND property_name = 'RegisteredUser') AS RegisteredUser");
            builder.Append("     ,(SELECT value where class_name = 'Win32_OperatingSystem' AND property_name = 'TotalVisibleMemorySize') AS TotalVisibleMemorySize");
            builder.Append("     ,(SELECT value where class_name = 'Win32_OperatingSystem' AND property_name = 'TotalVirtualMemorySize') AS TotalVirtualMemorySize");
            builder.Append("     FROM");
            builder.Append("     (");
            builder.Append("       SELECT");
            builder.Append("         instance_setup_id");
            builder.Append("         ,archive_time");
            builder.Append("         ,class_name");
            builder.Append("         ,property_name");
            builder.Append("         ,info_value value");
            builder.Append("       FROM");
            builder.Append("       dbo." + inventoryTbl + " archive_sysinfo");
            builder.Append("       WHERE");
            builder.Append("           archive_sysinfo.name_space = 'root\\cimv2'");
            // Only the lowest set_num of each class for the instance, taken over the whole table,
            // is used, so a class stored several times contributes its first object only. Example:
            // with Win32_Processor rows at set_num 0 and 1, CpuName comes from set 0.
            builder.Append("       AND archive_sysinfo.set_num = (SELECT MIN(set_num) FROM " + inventoryTbl + " WHERE archive_sysinfo.instance_setup_id = instance_setup_id AND archive_sysinfo.name_space = name_space AND archive_sysinfo.class_name = class_name)");
            builder.Append("     ) AS sysinfo_table");
            builder.Append("   ) AS sysinfo_sum");
            builder.Append("   GROUP BY");
            builder.Append("     instance_setup_id,archive_time");
            builder.Append("   ) AS sysinfo");
            builder.Append(" ON(instance.instance_setup_id = sysinfo.instance_setup_id)");
            // UNION, not UNION ALL, so identical rows from both branches appear once. The second
            // branch fills columns by position: OS_Build lands in sp_name, VendorName in
            // Manufacturer, ModelName in Model, CpuModel in CpuName and MemorySize in
            // VisibleMemorySize, and the rest are NULL.
            builder.Append(" UNION ");
            builder.Append(" ( ");
            builder.Append(" SELECT ");
            builder.Append("    OS.[instance_setup_id] ");
            builder.Append("   ,OS.[archive_time] ");
            builder.Append("   ,INS.[instance_name] ");
            builder.Append("   ,INS.[product_code] ");
            builder.Append("   ,INS.instance_type ");
            builder.Append("   ,OS.[HostName][MachineName] ");
            // The OS column is product name and version joined by a space; with SQL Server's
            // default null handling either part being NULL makes the whole value NULL.
            builder.Append("   ,(OS.[OSName] + ' '+ OS.[OS_Version])OS ");
            builder.Append("   ,OS.[OS_Build] ");
            builder.Append("   ,null ");
            builder.Append("   ,null ");
            builder.Append("   ,HW.[VendorName] ");
            builder.Append("   ,HW.[ModelName] ");
            builder.Append("   ,null ");
            builder.Append("   ,null ");
            builder.Append("   ,HW.[CpuModel] ");
            builder.Append("   ,null ");
            builder.Append("   ,null ");
            builder.Append("   ,HW.[MemorySize] ");
            builder.Append("   ,null ");
            builder.Append(" FROM ");
            builder.Append(" ( ");
            builder.Append("   select ");
            builder.Append("     [instance_setup_id] ");
            builder.Append("     ,[archive_time] ");
            builder.Append("     ,MAX([name])[HostName] ");
            builder.Append("     ,MAX(os_name)[OSName] ");
            builder.Append("     ,MAX(os_version)[OS_Version] ");
            builder.Append("     ,MAX(os_build)[OS_Build] ");
            builder.Append("   from ");
            builder.Append("   ( ");
            builder.Append("     select  ");
            builder.Append("         [instance_setup_id] ");
            builder.Append("         ,[archive_time] ");
            builder.Append("         ,(select info_value where([property_name]='config.name'))[name] ");
            builder.Append("         ,(select info_value where([property_name]='config.product.name'))os_name ");
            builder.Append("         ,(select info_value where([property_name]='config.product.version'))os_version ");
            builder.Append("         ,(select info_value where([property_name]='config.product.build'))os_build ");
            // Only rows with an empty class_name and a property name under config. feed the OS
            // part of this branch.
            builder.Append("     from " + inventoryTbl + " where class_name = '' and [property_name] like 'config.%%' ");
            builder.Append("   ) os_info ");
            builder.Append("   group by [instance_setup_id],[archive_time] ");
            builder.Append(" ) OS ");
            builder.Append(" LEFT OUTER JOIN ");
            builder.Append(" ( ");
            builder.Append("   select ");
            builder.Append("     [instance_setup_id] ");
            builder.Append("     ,[archive_time] ");
            builder.Append("     ,MAX(vendorName)[VendorName] ");
            builder.Append("     ,MAX(modelName)[ModelName] ");
            builder.Append("     ,MAX(memorySize)[MemorySize] ");
            builder.Append("     ,MAX(CpuModel)[CpuModel] ");
            builder.Append("   from ");
            builder.Append("   ( ");
            builder.Append("     select  ");
            builder.Append("         [instance_setup_id] ");
            builder.Append("         ,[archive_time] ");
            builder.Append("         ,(select info_value where([property_name]='hardware.vendor'))vendorName ");
            builder.Append("         ,(select info_value where([property_name]='hardware.model'))modelName ");
            builder.Append("         ,(select info_value where([property_name]='hardware.memorySize'))memorySize ");
            builder.Append("         ,(select info_value where([property_name]='hardware.cpuModel'))cpuModel ");
            builder.Append("     FROM " + inventoryTbl + " where class_name = '' and  [property_name] like 'hardware.%%' ");
            builder.Append("   ) hw_info ");
            builder.Append("   group by [instance_setup_id],[archive_time] ");
            builder.Append(" )HW ");
            // Hardware values join on both instance and archive time, so they always come from the
            // same snapshot as the OS values; INS then adds instance name, code and type.
            builder.Append(" ON(OS.instance_setup_id=HW.instance_setup_id AND OS.archive_time=HW.archive_time) ");
            builder.Append(" LEFT OUTER JOIN ");
            builder.Append(" ( ");
            builder.Append("   SELECT ");
            builder.Append("       [instance_setup_id] ");
            builder.Append("       ,[product_code] ");
            builder.Append("       ,[instance_name] ");
            builder.Append("       ,[instance_type] ");
            builder.Append("       ,[machine_name] ");
            builder.Append("   FROM [dbo].[t_instance]  ");
            builder.Append(" ) INS ");
            builder.Append(" ON(OS.instance_setup_id=INS.instance_setup_id)  ");
            builder.Append(" ) ");
            builder.Append(");");
            using (var command = CreateCommand())
            {
                command.CommandText = builder.ToString();
                command.Parameters.Clear();
                try
                {
                    Log.Logger.Instance.Debug(command.CommandText);
                    command.ExecuteNonQuery();
                    isSuccess = true;
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("SqlException Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("Exception Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                if (!isSuccess)
                {
                    foreach (var param in command.Parameters)
                    {
                        string disp = param.ToString() + ":" + command.Parameters[param.ToString()].SqlDbType.ToString() + ":" + (command.Parameters[param.ToString()].Value == null ? String.Empty : command.Parameters[param.ToString()].Value.ToString());
                        Log.Logger.Instance.Error(disp);
                    }
                }
            }
            return isSuccess;
        }

        private string BuildWhereClause(int[] values, string columnName, string ope = "=", string conjunction = "or")
        {
            // Joins one comparison per value with conjunction. Example: values 22100 and 22101,
            // column product_code, operator <> and conjunction and give " product_code <> 22100
            // and  product_code <> 22101 ". An empty array gives an empty string, so callers need
            // at least one value after their where.
            string whereClause = "";
            foreach (int val in values)
            {
                if (0 < whereClause.Length)
                {
                    whereClause += string.Format(" " + conjunction + " ", "");
                }
                whereClause += string.Format(string.Format(" {0} {1} {2} ", columnName, ope, val), "");
            }
            return whereClause;
        }

        private bool createSystemBasicInfoViewWin(string viewName, string baseVName, string inventoryTbl)
        {
            // Windows view: every base-view column, limited to rows whose product_code equals one
            // of Windows_ProductCode, the comparisons joined with or.
            bool isSuccess = false;

            StringBuilder builder = new StringBuilder();
            builder.Append(" create view " + viewName);
            builder.Append(" as");
            builder.Append(" (");
            builder.Append(" SELECT ");
            builder.Append("  instance_setup_id");
            builder.Append("  ,archive_time");
            builder.Append("  ,instance_name");
            builder.Append("  ,product_code");
            builder.Append("  ,instance_type");
            builder.Append("  ,machine_name");
            builder.Append("  ,os_name");
            builder.Append("  ,sp_name");
            builder.Append("  ,InstallDate");
            builder.Append("  ,SerialNumber");
            builder.Append("  ,Manufacturer");
            builder.Append("  ,Model");
            builder.Append("  ,SystemType");
            builder.Append("  ,IdentifyingNumber");
            builder.Append("  ,CpuName ");
            builder.Append("  ,Organization");
            builder.Append("  ,RegisteredUser");
            builder.Append("  ,VisibleMemorySize");
            builder.Append("  ,VirtualMemorySize");
            builder.Append(" FROM");
            builder.Append("  " + baseVName + " ");
            builder.Append("    where");
            builder.Append(BuildWhereClause(this.Windows_ProductCode, "product_code", "=", "or"));
            builder.Append(" );");
            using (var command = CreateCommand())
            {
                command.CommandText = builder.ToString();
                command.Parameters.Clear();
                try
                {
                    Log.Logger.Instance.Debug(command.CommandText);
                    command.ExecuteNonQuery();
                    isSuccess = true;
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("SqlException Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("Exception Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                if (!isSuccess)
                {
                    foreach (var param in command.Parameters)
                    {
                        string disp = param.ToString() + ":" + command.Parameters[param.ToString()].SqlDbType.ToString() + ":" + (command.Parameters[param.ToString()].Value == null ? String.Empty : command.Parameters[param.ToString()].Value.ToString());
                        Log.Logger.Instance.Error(disp);
                    }
                }
            }
            return isSuccess;
        }

        private bool createSystemBasicInfoViewLin(string viewName, string baseVName, string inventoryTbl)
        {
            // Linux view: the base columns without InstallDate, SerialNumber, IdentifyingNumber,
            // Organization and RegisteredUser, limited to LINUX_ProductCode.
            bool isSuccess = true;

            StringBuilder builder = new StringBuilder();
            builder.Append(" create view " + viewName);
            builder.Append(" as");
            builder.Append(" (");
            builder.Append(" SELECT ");
            builder.Append("  instance_setup_id");
            builder.Append("  ,archive_time");
            builder.Append("  ,instance_name");
            builder.Append("  ,product_code");
            builder.Append("  ,instance_type");
            builder.Append("  ,machine_name");
            builder.Append("  ,os_name");
            builder.Append("  ,sp_name");
            builder.Append("  ,Manufacturer");
            builder.Append("  ,Model");
            builder.Append("  ,SystemType");
            builder.Append("  ,CpuName ");
            builder.Append("  ,VisibleMemorySize");
            builder.Append("  ,VirtualMemorySize");
            builder.Append(" FROM");
            builder.Append("  " + baseVName + " ");
            builder.Append("    where");
            builder.Append(BuildWhereClause(this.LINUX_ProductCode, "product_code", "=", "or"));
            builder.Append(" );");
            using (var command = CreateCommand())
            {
                command.CommandText = builder.ToString();
                command.Parameters.Clear();
                try
                {
                    Log.Logger.Instance.Debug(command.CommandText);
                    command.ExecuteNonQuery();
                    isSuccess = true;
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("SqlException Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("Exception Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                if (!isSuccess)
                {
                    foreach (var param in command.Parameters)
                    {
                        string disp = param.ToString() + ":" + command.Parameters[param.ToString()].SqlDbType.ToString() + ":" + (command.Parameters[param.ToString()].Value == null ? String.Empty : command.Parameters[param.ToString()].Value.ToString());
                        Log.Logger.Instance.Error(disp);
                    }
                }
            }
            return isSuccess;
        }

        private bool createSystemBasicInfoViewVm(string viewName, string baseVName, string inventoryTbl)
        {
            // VM view: besides the identifying columns only machine_name, os_name, sp_name,
            // Manufacturer, Model, CpuName and VisibleMemorySize; its rows can only come from the
            // base view's second branch, since the first branch excludes VM codes.
            bool isSuccess = true;

            StringBuilder builder = new StringBuilder();
            builder.Append(" create view " + viewName);
            builder.Append(" as");
            builder.Append(" (");
            builder.Append(" SELECT ");
            builder.Append("  instance_setup_id");
            builder.Append("  ,archive_time");
            builder.Append("  ,instance_name");
            builder.Append("  ,product_code");
            builder.Append("  ,instance_type");
            builder.Append("  ,machine_name");
            builder.Append("  ,os_name");
            builder.Append("  ,sp_name");
            builder.Append("  ,Manufacturer");
            builder.Append("  ,Model");
            builder.Append("  ,CpuName ");
            builder.Append("  ,VisibleMemorySize");
            builder.Append(" FROM");
            builder.Append("  " + baseVName + " ");
            builder.Append("    where");
            builder.Append(BuildWhereClause(this.VM_ProductCode, "product_code", "=", "or"));
            builder.Append(" );");
            using (var command = CreateCommand())
            {
                command.CommandText = builder.ToString();
                command.Parameters.Clear();
                try
                {
                    Log.Logger.Instance.Debug(command.CommandText);
                    command.ExecuteNonQuery();
                    isSuccess = true;
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("SqlException Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("Exception Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                if (!isSuccess)
                {
                    foreach (var param in command.Parameters)
                    {
                        string disp = param.ToString() + ":" + command.Parameters[param.ToString()].SqlDbType.ToString() + ":" + (command.Parameters[param.ToString()].Value == null ? String.Empty : command.Parameters[param.ToString()].Value.ToString());
                        Log.Logger.Instance.Error(disp);
                    }
                }
            }
            return isSuccess;
        }

        private bool createSystemBasicInfoView(DateTime dt, string inventoryTbl)
        {
            // Creates the base view first, because the three platform views select from it, then
            // the Win, Lin and VM views named dbo.v_SystemBasicInfo plus the platform, an
            // underscore and dt as yyyyMM; the first platform view that fails stops the loop.
            bool isSuccess = false;

            string viewNameRule = "dbo.v_SystemBasicInfo{0}_{1}";
            string param = dt.ToString("yyyyMM");
            string baseName = String.Format(viewNameRule, "Base", param);
            createSystemBasicInfoViewBase(baseName, inventoryTbl);

            Dictionary<Func<string, string, string, bool>, string> list = new Dictionary<Func<string, string, string, bool>, string>()
            {
                 { new Func<string, string, string, bool>(createSystemBasicInfoViewWin), String.Format(viewNameRule, "Win", param)}
                ,{ new Func<string, string, string, bool>(createSystemBasicInfoViewLin), String.Format(viewNameRule, "Lin", param)}
                ,{ new Func<string, string, string, bool>(createSystemBasicInfoViewVm), String.Format(viewNameRule, "VM", param)}
            };

            foreach (KeyValuePair<Func<string, string, string, bool>, string> data in list)
            {
                Func<string, string, string, bool> method = data.Key;
                string view_name = data.Value;
                isSuccess = method.Invoke(view_name, baseName, inventoryTbl);
                if (!isSuccess)
                {
                    break;
                }
            }

            return isSuccess;
        }

        private bool createNetworkInterfaceViewWin(string viewName, string baseVName, string inventoryTbl)
        {
            // Windows network view: all base-view columns for the Windows product codes.
            bool isSuccess = false;

            StringBuilder builder = new StringBuilder();
            builder.Append(" create view " + viewName);
            builder.Append(" as");
            builder.Append(" (");
            builder.Append(" SELECT ");
            builder.Append("  instance_setup_id");
            builder.Append("  ,archive_time");
            builder.Append("  ,instance_name");
            builder.Append("  ,product_code");
            builder.Append("  ,instance_type");
            builder.Append("  ,Description");
            builder.Append("  ,IPAddress");
            builder.Append("  ,IPSubnet");
            builder.Append("  ,SpeedNetworkAdapter");
            builder.Append("  ,SpeedLinkSpeed");
            builder.Append("  ,ConfigManagerErrorCode");
            builder.Append(" FROM");
            builder.Append("  " + baseVName + " ");
            builder.Append("    where");
            builder.Append(BuildWhereClause(this.Windows_ProductCode, "product_code", "=", "or"));
            builder.Append(" );");
            using (var command = CreateCommand())
            {
                command.CommandText = builder.ToString();
                command.Parameters.Clear();
                try
                {
                    Log.Logger.Instance.Debug(command.CommandText);
                    command.ExecuteNonQuery();
                    isSuccess = true;
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("SqlException Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("Exception Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                if (!isSuccess)
                {
                    foreach (var param in command.Parameters)
                    {
                        string disp = param.ToString() + ":" + command.Parameters[param.ToString()].SqlDbType.ToString() + ":" + (command.Parameters[param.ToString()].Value == null ? String.Empty : command.Parameters[param.ToString()].Value.ToString());
                        Log.Logger.Instance.Error(disp);
                    }
                }
            }
            return isSuccess;
        }

        private bool createNetworkInterfaceViewLin(string viewName, string baseVName, string inventoryTbl)
        {
            // Linux network view: the same columns as the Windows view, for the Linux product
            // codes.
            bool isSuccess = false;

            StringBuilder builder = new StringBuilder();
            builder.Append(" create view " + viewName);
            builder.Append(" as");
            builder.Append(" (");
            builder.Append(" SELECT ");
            builder.Append("  instance_setup_id");
            builder.Append("  ,archive_time");
            builder.Append("  ,instance_name");
            builder.Append("  ,product_code");
            builder.Append("  ,instance_type");
            builder.Append("  ,Description");
            builder.Append("  ,IPAddress");
            builder.Append("  ,IPSubnet");
            builder.Append("  ,SpeedNetworkAdapter");
            builder.Append("  ,SpeedLinkSpeed");
            builder.Append("  ,ConfigManagerErrorCode");
            builder.Append(" FROM");
            builder.Append("  " + baseVName + " ");
            builder.Append("    where");
            builder.Append(BuildWhereClause(this.LINUX_ProductCode, "product_code", "=", "or"));
            builder.Append(" );");
            using (var command = CreateCommand())
            {
                command.CommandText = builder.ToString();
                command.Parameters.Clear();
                try
                {
                    Log.Logger.Instance.Debug(command.CommandText);
                    command.ExecuteNonQuery();
                    isSuccess = true;
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("SqlException Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("Exception Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                if (!isSuccess)
                {
                    foreach (var param in command.Parameters)
                    {
                        string disp = param.ToString() + ":" + command.Parameters[param.ToString()].SqlDbType.ToString() + ":" + (command.Parameters[param.ToString()].Value == null ? String.Empty : command.Parameters[param.ToString()].Value.ToString());
                        Log.Logger.Instance.Error(disp);
                    }
                }
            }
            return isSuccess;
        }

        private bool createNetworkInterfaceViewVm(string viewName, string baseVName, string inventoryTbl)
        {
            // VM network view: leaves out SpeedNetworkAdapter and ConfigManagerErrorCode, which
            // the network.vnic. and network.pnic. branches of the base view fill with NULL.
            bool isSuccess = false;

            StringBuilder builder = new StringBuilder();
            builder.Append(" create view " + viewName);
            builder.Append(" as");
            builder.Append(" (");
            builder.Append(" SELECT ");
            builder.Append("  instance_setup_id");
            builder.Append("  ,archive_time");
            builder.Append("  ,instance_name");
            builder.Append("  ,product_code");
            builder.Append("  ,instance_type");
            builder.Append("  ,Description");
            builder.Append("  ,IPAddress");
            builder.Append("  ,IPSubnet");
            builder.Append("  ,SpeedLinkSpeed");
            builder.Append(" FROM");
            builder.Append("  " + baseVName + " ");
            builder.Append("    where");
            builder.Append(BuildWhereClause(this.VM_ProductCode, "product_code", "=", "or"));
            builder.Append(" );");
            using (var command = CreateCommand())
            {
                command.CommandText = builder.ToString();
                command.Parameters.Clear();
                try
                {
                    Log.Logger.Instance.Debug(command.CommandText);
                    command.ExecuteNonQuery();
                    isSuccess = true;
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("SqlException Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("Exception Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                if (!isSuccess)
                {
                    foreach (var param in command.Parameters)
                    {
                        string disp = param.ToString() + ":" + command.Parameters[param.ToString()].SqlDbType.ToString() + ":" + (command.Parameters[param.ToString()].Value == null ? String.Empty : command.Parameters[param.ToString()].Value.ToString());
                        Log.Logger.Instance.Error(disp);
                    }
                }
            }
            return isSuccess;
        }

        private bool createNetworkInterfaceViewBase(string viewName, string inventoryTbl)
        {
            // Creates the view with one row per network interface and snapshot, 11 columns named
            // by the first SELECT. The first branch covers WMI data, adapter configurations joined
            // to adapters and link speeds; the two branches after UNION cover network.vnic. and
            // network.pnic. properties from VMInventory rows.
            bool isSuccess = false;

            StringBuilder builder = new StringBuilder();
            builder.Append(" create view " + viewName + " ");
            builder.Append(" as ");
            builder.Append(" ( ");
            builder.Append(" SELECT ");
            builder.Append("   NetworkAdapterConfiguration.instance_setup_id ");
            builder.Append("   ,NetworkAdapterConfiguration.archive_time ");
            builder.Append("   ,instance.instance_name ");
            builder.Append("   ,instance.product_code ");
            builder.Append("   ,instance.instance_type ");
            builder.Append("   ,NetworkAdapterConfiguration.Description ");
            builder.Append("   ,NetworkAdapterConfiguration.IPAddress ");
            builder.Append("   ,NetworkAdapterConfiguration.IPSubnet ");
            builder.Append("   ,NetworkAdapter.Speed AS SpeedNetworkAdapter ");
            builder.Append("   ,LinkSpeed.Speed AS SpeedLinkSpeed ");
            builder.Append("   ,NetworkAdapter.ConfigManagerErrorCode AS ConfigManagerErrorCode ");
            builder.Append("  FROM ");
            builder.Append("  ( ");
            builder.Append("   SELECT ");
            builder.Append("     instance_setup_id ");
            builder.Append("     ,archive_time ");
            builder.Append("     ,MAX(DeviceID) AS DeviceID ");
            builder.Append("     ,MAX(Description) AS Description ");
            builder.Append("     ,MAX(IPAddress) AS IPAddress ");
            builder.Append("     ,MAX(IPSubnet) AS IPSubnet ");
            builder.Append("   FROM ");
            builder.Append("   ( ");
            builder.Append("     SELECT ");
            builder.Append("       instance_setup_id ");
            builder.Append("       ,archive_time ");
            builder.Append("       ,set_num ");
            // Grouping by set_num keeps one row per configuration object; its Index property
            // becomes DeviceID so it can be matched with the DeviceID of Win32_NetworkAdapter.
            builder.Append("       ,(SELECT value where property_name = 'Index') AS DeviceID ");
            builder.Append("       ,(SELECT value where property_name = 'Description') AS Description ");
            builder.Append("       ,(SELECT value where property_name = 'IPAddress') AS IPAddress ");
            builder.Append("       ,(SELECT value where property_name = 'IPSubnet') AS IPSubnet ");
            builder.Append("     FROM ");
            builder.Append("     ( ");
            builder.Append("       SELECT ");
            builder.Append("         instance_setup_id ");
            builder.Append("         ,archive_time ");
            builder.Append("         ,set_num ");
            builder.Append("         ,property_name ");
            builder.Append("         ,info_value value ");
            builder.Append("       FROM ");
            builder.Append("         dbo." + inventoryTbl + " t ");
            builder.Append("       WHERE ");
            builder.Append("             name_space = 'root\\cimv2' ");
            builder.Append("         AND class_name = 'Win32_NetworkAdapterConfiguration' ");
            builder.Append("     ) AS sysinfo_table ");
            builder.Append("   ) AS sysinfo_sum ");
            builder.Append("   GROUP BY ");
            builder.Append("    instance_setup_id, archive_time, set_num ");
            builder.Append("  ) AS NetworkAdapterConfiguration ");
            builder.Append("  LEFT OUTER JOIN ");
            builder.Append("  ( ");
            builder.Append("    SELECT ");
            builder.Append("      instance_setup_id ");
            builder.Append("      ,archive_time ");
            builder.Append("      ,MAX(DeviceID) AS DeviceID ");
            builder.Append("      ,MAX(Speed) AS Speed ");
            builder.Append("      ,MAX(ConfigManagerErrorCode) AS ConfigManagerErrorCode ");
            builder.Append("    FROM ");
            builder.Append("    ( ");
            builder.Append("      SELECT ");
            builder.Append("        instance_setup_id ");
            builder.Append("        ,archive_time ");
            builder.Append("        ,set_num ");
            builder.Append("        ,(SELECT value where property_name = 'DeviceID') AS DeviceID ");
            builder.Append("        ,(SELECT value where property_name = 'Speed') AS Speed ");
            builder.Append("        ,(SELECT value where property_name = 'ConfigManagerErrorCode') AS ConfigManagerErrorCode ");
            builder.Append("      FROM ");
            builder.Append("      ( ");
            builder.Append("        SELECT ");
            builder.Append("          instance_setup_id ");
            builder.Append("          ,archive_time ");
            builder.Append("          ,set_num ");
            builder.Append("          ,property_name ");
            builder.Append("          ,info_value value ");
            builder.Append("        FROM ");
            builder.Append("         dbo." + @inventoryTbl + " t ");
            builder.Append("        WHERE ");
            builder.Append("          name_space = 'root\\cimv2' ");
            builder.Append("        AND class_name = 'Win32_NetworkAdapter' ");
            builder.Append("      ) AS sysinfo_table ");
            builder.Append("    ) AS sysinfo_sum ");
            builder.Append("    GROUP BY ");
            builder.Append("     instance_setup_id, archive_time, set_num ");
            builder.Append("  ) AS NetworkAdapter ");
            // Adapters join on instance, snapshot and DeviceID equal to the configuration's Index;
            // unmatched configurations keep NULL speed and error code.
            builder.Append("  ON ( ");
            builder.Append("       NetworkAdapter.instance_setup_id = NetworkAdapterConfiguration.instance_setup_id ");
            builder.Append("       AND NetworkAdapter.archive_time = NetworkAdapterConfiguration.archive_time ");
            builder.Append("       AND NetworkAdapter.DeviceID = NetworkAdapterConfiguration.DeviceID ");
            builder.Append("  ) ");
            builder.Append("  LEFT OUTER JOIN ");
            builder.Append("  ( ");
            builder.Append("    SELECT ");
            builder.Append("      instance_setup_id ");
            builder.Append("      ,archive_time ");
            builder.Append("      ,MAX(Description) AS Description ");
            // Speed is text here, so + '00' appends two zeros to the string: a stored 10000
            // becomes 1000000.
            builder.Append("      ,MAX(Speed) + '00' AS Speed ");
            builder.Append("    FROM ");
            builder.Append("    ( ");
            builder.Append("      SELECT ");
            builder.Append("        instance_setup_id ");
            builder.Append("        ,archive_time ");
            builder.Append("        ,set_num ");
            builder.Append("        ,(SELECT value where property_name = 'InstanceName') AS Description ");
            builder.Append("        ,(SELECT value where property_name = 'NdisLinkSpeed') AS Speed ");
            builder.Append("      FROM ");
            builder.Append("      ( ");
            builder.Append("        SELECT ");
            builder.Append("          instance_setup_id ");
            builder.Append("          ,archive_time ");
            builder.Append("          ,set_num ");
            builder.Append("          ,property_name ");
            builder.Append("          ,info_value value ");
            builder.Append("        FROM ");
            builder.Append("         dbo." + @inventoryTbl + " t ");
            builder.Append("        WHERE ");
            // Link speeds come from the MSNdis_LinkSpeed class in root\WMI, with InstanceName read
            // as Description.
            builder.Append("          name_space = 'root\\WMI' AND class_name = 'MSNdis_LinkSpeed' ");
            builder.Append("      ) AS sysinfo_table ");
            builder.Append("    ) AS sysinfo_sum ");
            builder.Append("    GROUP BY ");
            builder.Append("     instance_setup_id, archive_time, set_num ");
            builder.Append("   ) AS LinkSpeed ");
            // Link speeds are matched by InstanceName equal to the configuration's Description
            // within the same instance.
            builder.Append("   ON ( ");
            builder.Append("      LinkSpeed.instance_setup_id = NetworkAdapterConfiguration.instance_setup_id ");
            builder.Append("      AND NetworkAdapter.archive_time = LinkSpeed.archive_time ");
            builder.Append("      AND LinkSpeed.Description = NetworkAdapterConfiguration.Description) ");
            builder.Append("   LEFT OUTER JOIN ");
            builder.Append("   ( ");
            builder.Append("     SELECT ");
            builder.Append("       t_instance.instance_setup_id ");
            builder.Append("      ,t_instance.instance_name ");
            builder.Append("      ,t_instance.product_code ");
            builder.Append("      ,t_instance.instance_type ");
            builder.Append("     FROM ");
            builder.Append("     ( ");
            builder.Append("       SELECT distinct ");
            builder.Append("         instance_setup_id ");
            builder.Append("       FROM ");
            builder.Append(" 	    dbo." + @inventoryTbl + " t ");
            builder.Append("     ) instances ");
            builder.Append("     INNER JOIN ");
            builder.Append("       dbo.t_instance ");
            builder.Append("     ON(instances.instance_setup_id = t_instance.instance_setup_id) ");
            builder.Append("   ) instance ");
            builder.Append("   ON(instance.instance_setup_id=NetworkAdapterConfiguration.instance_setup_id) ");

            // Query text reused three times below; it lists one row per NIC address: rows under
            // spec.ip but not spec.ip.ipV6Config, with AddrIndex 0, united with the
            // spec.ip.ipV6Config.ipV6Address entries grouped by their index, where ipAddress gives
            // IpAddr and prefixLength gives SubnetMask.
            string IPV4 = @"
 select 
    [instance_setup_id] 
   ,[archive_time] 
   ,[NicType] 
   ,[NicIndex] 
   ,[AddrIndex] 
   ,[IpAddr] 
   ,[SubnetMask] 
 from 
 ( 
   select 
      [instance_setup_id] 
     ,[archive_time] 
     ,[NicType] 
     ,[NicIndex] 
     ,0[AddrIndex] 
     ,max([IpAddr])[IpAddr] 
     ,max([SubnetMask])[SubnetMask] 
   from 
   ( 
     select 
        [instance_setup_id] 
       ,[archive_time] 
       ,[NicType] 
       ,[NicIndex] 
       ,(select info_value where PropType = 'spec.ip.ipAddress') [IpAddr] 
       ,(select info_value where PropType = 'spec.ip.subnetMask') [SubnetMask] 
     from 
     ( 
       select  
         instance_setup_id 
         ,archive_time 
         ,(select infoIndex from dbo.fnParseVMProperty(property_name,'.','network',0)) [NicType] 
         ,(select infoIndex from dbo.fnParseVMProperty(property_name,'.','network.vnic',0)) [NicIndex] 
         ,(select infoType from dbo.fnParseVMProperty(property_name,'.','network.vnic',0)) [PropType] 
         ,info_value 
       from 
            dbo." + inventoryTbl + @" 
       where
         name_space = 'VMInventory' and class_name = '' and(property_name like 'network.vnic.%%')
     )NicConfig
     where[PropType] like 'spec.ip%%' and[PropType] not like 'spec.ip.ipV6Config%%'
   )NicV4Group
   group by[instance_setup_id],[archive_time],[NicType],[NicIndex] 
 )V4Info
 union
 (
   select
      [instance_setup_id]
     , [archive_time]
     , [NicType]
     , [NicIndex]
     , [AddrIndex]
     , [IpAddr]
     , [SubnetMask]
   from
   ( 
     select
        [instance_setup_id]
       , [archive_time]
       , [NicType]
       , [NicIndex]
       , [V6Index][AddrIndex]
       , max([V6Addr]) [IpAddr] 
       ,max( [V6Prefix]) [SubnetMask]

      from
      (
        select
          [instance_setup_id]
          , [archive_time]
          , [NicType]
          , [NicIndex]
          , [V6Index]
          ,(select[info_value] where [V6Key] = 'ipAddress' )[V6Addr] 
         ,(select[info_value] where[V6Key] = 'prefixLength')[V6Prefix]

     from
     (
       select
          [instance_setup_id]
         , [archive_time]
         , [NicType]
         , [NicIndex]
         ,(select infoIndex from dbo.fnParseVMProperty([PropType],'.','spec.ip.ipV6Config.ipV6Address',0)) [V6Index] 
           ,(select infoType from dbo.fnParseVMProperty( [PropType],'.','spec.ip.ipV6Config.ipV6Address',0)) [V6Key] 
           ,[info_value]
         from
         (
           select
             instance_setup_id
             , archive_time
             ,(select infoIndex from dbo.fnParseVMProperty(property_name,'.','network',0)) [NicType] 
             ,(select infoIndex from dbo.fnParseVMProperty( property_name,'.','network.vnic',0)) [NicIndex] 
             ,(select infoType from dbo.fnParseVMProperty( property_name,'.','network.vnic',0)) [PropType] 
             ,info_value
           from
              dbo." + inventoryTbl + @" 
           where
             name_space = 'VMInventory' and class_name = '' and( property_name like 'network.vnic.%%')
         )NicConfig
         where[PropType] like 'spec.ip.ipV6Config%%' 
       )NicV6Conf 
     )NicV6Group
     group by[instance_setup_id],[archive_time],[NicType],[NicIndex],[V6Index] 
   )V6Info 
 ) ";
            // Second branch: network.vnic. rows not under spec.ip give device and
            // linkSpeed.speedMb per NicType and NicIndex; Description is NicType.NicIndex.Device,
            // and SpeedMb fills the SpeedLinkSpeed position.
            builder.Append(" union ");
            builder.Append(" ( ");
            builder.Append("   select ");
            builder.Append("      NicInfo.[instance_setup_id] ");
            builder.Append("     ,NicInfo.[archive_time] ");
            builder.Append("     ,NicInfo.[instance_name] ");
            builder.Append("     ,NicInfo.[product_code] ");
            builder.Append("     ,NicInfo.[instance_type] ");
            builder.Append("     ,NicInfo.[NicType]+'.'+NicInfo.[NicIndex]+'.'+NicInfo.[Device] [Description] ");
            builder.Append("     ,IPInfos.[IpAddr] ");
            builder.Append("     ,IPInfos.[SubnetMask] ");
            builder.Append("     ,null [SpeedNetworkAdapter] ");
            builder.Append("     ,NicInfo.[SpeedMb] ");
            builder.Append("     ,null [ConfigManagerErrorCode] ");
            builder.Append("   from ");
            builder.Append("   ( ");
            builder.Append("     select ");
            builder.Append("        nic.[instance_setup_id] ");
            builder.Append("       ,nic.[archive_time] ");
            builder.Append("       ,ins.instance_name ");
            builder.Append("       ,ins.product_code ");
            builder.Append("       ,ins.instance_type ");
            builder.Append("       ,nic.[NicType] ");
            builder.Append("       ,nic.[NicIndex] ");
            builder.Append("       ,nic.[Device] ");
            builder.Append("       ,nic.[SpeedMb] ");
            builder.Append("     from ");
            builder.Append("     ( ");
            builder.Append("       select ");
            builder.Append("         [instance_setup_id] ");
            builder.Append("         ,[archive_time] ");
            builder.Append("         ,[NicType] ");
            builder.Append("         ,[NicIndex] ");
            builder.Append("         ,max([Device])[Device] ");
            builder.Append("         ,max([SpeedMb])[SpeedMb] ");
            builder.Append("       from ");
            builder.Append("       ( ");
            builder.Append("         select ");
            builder.Append("            [instance_setup_id] ");
            builder.Append("           ,[archive_time] ");
            builder.Append("           ,[NicType] ");
            builder.Append("           ,[NicIndex] ");
            builder.Append("           ,(select info_value where PropType = 'device') Device ");
            builder.Append("           ,(select info_value where PropType = 'linkSpeed.speedMb') SpeedMb ");
            builder.Append("         from ");
            builder.Append("         ( ");
            builder.Append("           select  ");
            builder.Append("             instance_setup_id ");
            builder.Append("             ,archive_time ");
            builder.Append("             ,(select infoIndex from dbo.fnParseVMProperty(property_name,'.','network',0)) [NicType] ");
            builder.Append("             ,(select infoIndex from dbo.fnParseVMProperty(property_name,'.','network.vnic',0)) [NicIndex] ");
            builder.Append("             ,(select infoType from dbo.fnParseVMProperty(property_name,'.','network.vnic',0)) [PropType] ");
            builder.Append("             ,info_value ");
            builder.Append("           from ");
            builder.Append(" 	        dbo." + inventoryTbl + " ");
            builder.Append("           where ");
            builder.Append("             name_space = 'VMInventory' and class_name = '' and (property_name like 'network.vnic.%%') ");
            builder.Append("         )NicConfig ");
            builder.Append("         where [PropType] not like 'spec.ip%%' ");
            builder.Append("       )NicHWInfo ");
            builder.Append("       group by [instance_setup_id],[archive_time],[NicType],[NicIndex] ");
            builder.Append("     )nic ");
            builder.Append("     inner join ");
            builder.Append("       bom_report.dbo.t_instance ins ");
            builder.Append("     on(nic.instance_setup_id=ins.instance_setup_id) ");
            builder.Append("   )NicInfo ");
            builder.Append("   left outer join ");
            builder.Append("   ( ");
            builder.Append("     select ");
            builder.Append("        [instance_setup_id] ");
            builder.Append("       ,[archive_time] ");
            builder.Append("       ,[NicType] ");
            builder.Append("       ,[NicIndex] ");
            // FOR XML PATH('') with [data()] concatenates the matching IpAddr values separated by
            // spaces, and REPLACE turns the spaces into commas. Example: addresses a and b give "a
            // b" and then "a,b".
            builder.Append("       ,REPLACE( ");
            builder.Append("         ( SELECT [IpAddr] AS [data()]  ");
            builder.Append("           FROM  ");
            builder.Append("           ( ");
            builder.Append(IPV4);
            builder.Append("           )t ");
            builder.Append("           WHERE IPAddrs.instance_setup_id = t.instance_setup_id and IPAddrs.archive_time = t.archive_time and IPAddrs.NicType = t.NicType and IPAddrs.NicIndex = t.NicIndex  ");
            builder.Append("           FOR XML PATH ('') ");
            builder.Append("         ) ");
            builder.Append("         , ' ' ");
            builder.Append("         , ',' ");
            builder.Append("       ) AS [IpAddr] ");
            // Subnet masks are collected the same way and in the same row order as the addresses.
            builder.Append("       ,REPLACE( ");
            builder.Append("         ( SELECT [SubnetMask] AS [data()]  ");
            builder.Append("           FROM  ");
            builder.Append("           ( ");
            builder.Append(IPV4);
            builder.Append("           )t ");
            builder.Append("           WHERE IPAddrs.instance_setup_id = t.instance_setup_id and IPAddrs.archive_time = t.archive_time and IPAddrs.NicType = t.NicType and IPAddrs.NicIndex = t.NicIndex  ");
            builder.Append("           FOR XML PATH ('') ");
            builder.Append("         ) ");
            builder.Append("         , ' ' ");
            builder.Append("         , ',' ");
            builder.Append("       ) AS [SubnetMask] ");
            builder.Append("     from ");
            builder.Append("     ( ");
            builder.Append(IPV4);
            builder.Append("     )IPAddrs ");
            builder.Append("     group by [instance_setup_id],[archive_time],[NicType],[NicIndex] ");
            builder.Append("   )IPInfos ");
            builder.Append("   ON(NicInfo.instance_setup_id=IPInfos.instance_setup_id and NicInfo.archive_time=IPInfos.archive_time and NicInfo.NicType=IPInfos.NicType and NicInfo.NicIndex=IPInfos.NicIndex) ");
            builder.Append("   ) ");
            builder.Append(" ) ");

            // Third branch: network.pnic. rows grouped per key and index into device, address,
            // mask and speed, with Description built as key.index.device.
            builder.Append(" union ");
            builder.Append(" ( ");
            builder.Append("   select ");
            builder.Append("     p.instance_setup_id ");
            builder.Append("     ,archive_time ");
            builder.Append("     ,instance_name ");
            builder.Append("     ,product_code ");
            builder.Append("     ,instance_type ");
            builder.Append("     ,(PropKey +'.'+ PropIndex +'.'+ max(Device))[Description] ");
            builder.Append("     ,max(IpAddr) [IPAddress] ");
            builder.Append("     ,max(SubnetMask) [IPSubnet] ");
            builder.Append("     ,null [SpeedNetworkAdapter] ");
            builder.Append("     ,max(SpeedMb) SpeedMb ");
            builder.Append("     ,null [ConfigManagerErrorCode] ");
            builder.Append("   from ");
            builder.Append("   ( ");
            builder.Append("     select ");
            builder.Append("        instance_setup_id ");
            builder.Append("       ,archive_time ");
            builder.Append("       ,PropKey ");
            builder.Append("       ,PropIndex ");
            builder.Append("       ,(select info_value where PropType = 'device') Device ");
            builder.Append("       ,(select info_value where PropType = 'spec.ip.ipAddress') IpAddr ");
            builder.Append("       ,(select info_value where PropType = 'spec.ip.subnetMask') SubnetMask ");
            builder.Append("       ,null [SpeedNetworkAdapter] ");
            builder.Append("       ,(select info_value where PropType = 'linkSpeed.speedMb') SpeedMb ");
            builder.Append("       ,null [ConfigManagerErrorCode] ");
            builder.Append("     from ");
            builder.Append("     ( ");
            builder.Append("       select ");
            builder.Append("         instance_setup_id ");
            builder.Append("         ,archive_time ");
            builder.Append("         ,(select infoIndex from dbo.fnParseVMProperty(property_name,'.','network',0)) PropKey ");
            builder.Append("         ,(select infoIndex from dbo.fnParseVMProperty(property_name,'.','network.pnic',0)) PropIndex ");
            builder.Append("         ,(select infoType from dbo.fnParseVMProperty(property_name,'.','network.pnic',0)) PropType ");
            builder.Append("         ,info_value ");
            builder.Append("       from ");
            builder.Append("       ( ");
            builder.Append("         select  ");
            builder.Append("            instance_setup_id ");
            builder.Append("           ,archive_time ");
            builder.Append("           ,(select keyStr from dbo.fnParseVMProperty(property_name,'.','network',0)) PropKey ");
            builder.Append("           ,(select infoIndex from dbo.fnParseVMProperty(property_name,'.','network',0)) PropIndex ");
            builder.Append("           ,property_name ");
            builder.Append("           ,info_value ");
            builder.Append("         from ");
            builder.Append(" 	      dbo." + inventoryTbl + " t ");
            builder.Append("         where ");
            builder.Append("           name_space = 'VMInventory' ");
            builder.Append("           and class_name = '' ");
            builder.Append("           and (property_name like 'network.pnic.%%') ");
            builder.Append("       ) VMHostNicBase ");
            builder.Append("     )ps ");
            builder.Append("   )p ");
            builder.Append("   inner join ");
            builder.Append("     dbo.t_instance ins ");
            builder.Append("   on(p.instance_setup_id=ins.instance_setup_id) ");
            builder.Append("   group by p.instance_setup_id,archive_time,PropKey,PropIndex,instance_name,product_code,instance_type ");
            builder.Append(" ) ;");
            using (var command = CreateCommand())
            {
                command.CommandText = builder.ToString();
                command.Parameters.Clear();
                try
                {
                    Log.Logger.Instance.Debug(command.CommandText);
                    command.ExecuteNonQuery();
                    isSuccess = true;
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("SqlException Occured...");
                    isSuccess = false;
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("Exception Occured...");
                    isSuccess = false;
                }
                if (!isSuccess)
                {
                    Log.Logger.Instance.Error(command.CommandText);
                    Log.Logger.Instance.Error(this.LastErrorMsg);
                    foreach (var param in command.Parameters)
                    {
                        string disp = param.ToString() + ":" + command.Parameters[param.ToString()].SqlDbType.ToString() + ":" + (command.Parameters[param.ToString()].Value == null ? String.Empty : command.Parameters[param.ToString()].Value.ToString());
                        Log.Logger.Instance.Error(disp);
                    }
                }
            }
            return isSuccess;
        }

        private bool createNetworkInterfaceView(DateTime dt, string inventoryTbl)
        {
            // Creates the base view first, because the platform views select from it, then the
            // Win, Lin and VM views named dbo.v_NetworkInterface plus the platform, an underscore
            // and dt as yyyyMM; the first platform view that fails stops the loop.
            bool isSuccess = false;

            string viewNameRule = "dbo.v_NetworkInterface{0}_{1}";
            string param = dt.ToString("yyyyMM");
            string baseName = String.Format(viewNameRule, "Base", param);
            createNetworkInterfaceViewBase(baseName, inventoryTbl);

            Dictionary<Func<string, string, string, bool>, string> list = new Dictionary<Func<string, string, string, bool>, string>()
            {
                 { new Func<string, string, string, bool>(createNetworkInterfaceViewWin), String.Format(viewNameRule, "Win", param)}
                ,{ new Func<string, string, string, bool>(createNetworkInterfaceViewLin), String.Format(viewNameRule, "Lin", param)}
                ,{ new Func<string, string, string, bool>(createNetworkInterfaceViewVm), String.Format(viewNameRule, "VM", param)}
            };

            foreach (KeyValuePair<Func<string, string, string, bool>, string> data in list)
            {
                Func<string, string, string, bool> method = data.Key;
                string view_name = data.Value;
                isSuccess = method.Invoke(view_name, baseName, inventoryTbl);
                if (!isSuccess)
                {
                    break;
                }
            }

            return isSuccess;
        }

        private bool createDiskInfoView(DateTime dt, string inventoryTbl)
        {
            // Creates dbo.v_DiskInfo_ plus yyyyMM with one row per disk: Win32_LogicalDisk rows
            // pivoted per set_num, united with datastore. rows where the property index serves as
            // set_num and summary.name, summary.type and summary.capacity fill DeviceID, DriveType
            // and Size.
            bool isSuccess = false;

            string param = dt.ToString("yyyyMM");
            string viewName = "dbo.v_DiskInfo_" + param;

            StringBuilder builder = new StringBuilder();
            builder.Append(" create view " + viewName + " ");
            builder.Append(" as ");
            builder.Append(" ( ");
            builder.Append(" select ");
            builder.Append("  instance_setup_id ");
            builder.Append("  ,archive_time ");
            builder.Append("  ,set_num ");
            builder.Append("  ,max(DeviceID) DeviceID ");
            builder.Append("  ,max(DriveType) DriveType ");
            builder.Append("  ,max(Size) Size ");
            builder.Append("  from ");
            builder.Append("  (  SELECT ");
            builder.Append("    instance_setup_id ");
            builder.Append("    ,archive_time ");
            builder.Append("    ,set_num ");
            builder.Append("    ,(SELECT info_value where property_name = 'DeviceID') AS DeviceID ");
            builder.Append("    ,(SELECT info_value where property_name = 'DriveType') AS DriveType ");
            builder.Append("    ,(SELECT info_value where property_name = 'Size') AS Size ");
            builder.Append("   FROM ");
            builder.Append("    dbo." + inventoryTbl + " ");
            builder.Append("   WHERE name_space = 'root\\cimv2' and class_name = 'Win32_LogicalDisk' ");
            builder.Append("  )t ");
            builder.Append("  group by instance_setup_id,archive_time,set_num ");

            builder.Append(" union ");
            builder.Append(" ( ");
            builder.Append("   select ");
            builder.Append("     [instance_setup_id] ");
            builder.Append("     ,[archive_time] ");
            builder.Append("     ,PropIndex [set_num] ");
            builder.Append("     ,max(Name) [DeviceID] ");
            builder.Append("     ,max(Type) [DriveType] ");
            builder.Append("     ,max(Capacity) [Size] ");
            builder.Append("   from  ");
            builder.Append("   ( ");
            builder.Append("     select ");
            builder.Append("       [instance_setup_id] ");
            builder.Append("       ,[archive_time] ");
            builder.Append("       ,PropIndex ");
            builder.Append("       ,(select info_value where PropType='summary.name') Name ");
            builder.Append("       ,(select info_value where PropType='summary.type') Type ");
            builder.Append("       ,(select info_value where PropType='summary.capacity') Capacity ");
            builder.Append("     from ");
            builder.Append("     ( ");
            builder.Append("       select  ");
            builder.Append("         [instance_setup_id] ");
            builder.Append("         ,[archive_time] ");
            builder.Append("         ,(select keyStr from [dbo].[fnParseVMProperty]([property_name],'.','datastore',0)) PropKey ");
            builder.Append("         ,(select infoIndex from [dbo].[fnParseVMProperty]([property_name],'.','datastore',0)) PropIndex ");
            builder.Append("         ,(select infoType from [dbo].[fnParseVMProperty]([property_name],'.','datastore',0)) PropType ");
            builder.Append("         ,[info_value] ");
            builder.Append("       FROM ");
            builder.Append("         dbo." + inventoryTbl + " ");
            builder.Append("       WHERE ");
            builder.Append("         name_space = 'VMInventory' ");
            builder.Append("           and [class_name] = '' ");
            builder.Append("           and [property_name] like 'datastore.%%' ");
            builder.Append("     )VMHostDatastoreBase ");
            builder.Append("   )VMHostDatastores ");
            builder.Append("   group by [instance_setup_id],[archive_time],PropIndex ");
            builder.Append(" ) ");
            builder.Append(" ) ");
            using (var command = CreateCommand())
            {
                command.CommandText = builder.ToString();
                command.Parameters.Clear();
                try
                {
                    Log.Logger.Instance.Debug(command.CommandText);
                    command.ExecuteNonQuery();
                    isSuccess = true;
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("SqlException Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("Exception Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                if (!isSuccess)
                {
                    foreach (var sqlParam in command.Parameters)
                    {
                        string disp = sqlParam.ToString() + ":" + command.Parameters[sqlParam.ToString()].SqlDbType.ToString() + ":" + (command.Parameters[sqlParam.ToString()].Value == null ? String.Empty : command.Parameters[sqlParam.ToString()].Value.ToString());
                        Log.Logger.Instance.Error(disp);
                    }
                }
            }
            return isSuccess;
        }

        private bool dropDiskInfoView(DateTime dt)
        {
            // Drops the disk view of dt's month; a missing view is not an error because dropView
            // checks existence.
            string param = dt.ToString("yyyyMM");
            string viewName = "dbo.v_DiskInfo_" + param;

            return dropView(viewName);
        }

        private bool createDiskQuotaView(DateTime dt, string inventoryTbl)
        {
            // Creates dbo.v_DiskQuota_ plus yyyyMM with one row per Win32_DiskQuota object; the
            // User and QuotaVolume text goes through dbo.fnParseWmiKeyValue, whose keyStr and
            // valueStr rows supply Domain and Name for the account and DeviceID for the volume.
            bool isSuccess = false;

            string param = dt.ToString("yyyyMM");
            string viewName = "dbo.v_DiskQuota_" + param;

            StringBuilder builder = new StringBuilder();
            builder.Append(" create view " + viewName + " ");
            builder.Append(" as ");
            builder.Append(" ( ");
            builder.Append("  select ");
            builder.Append("    instance_setup_id");
            builder.Append("    ,archive_time");
            builder.Append("    ,(select valueStr from dbo.fnParseWmiKeyValue(UserName,'Win32_Account') where keyStr='Domain')Domain");
            builder.Append("    ,(select valueStr from dbo.fnParseWmiKeyValue(UserName,'Win32_Account') where keyStr='Name')Name");
            builder.Append("    ,(select valueStr from dbo.fnParseWmiKeyValue(QuotaVolume,'Win32_LogicalDisk') where keyStr='DeviceID')DeviceID");
            builder.Append("    ,DiskSpaceUsed");
            builder.Append("    ,WarningLimit");
            builder.Append("    ,Limit");
            builder.Append("  from");
            builder.Append("  (");
            builder.Append("    select ");
            builder.Append("      instance_setup_id");
            builder.Append("      ,set_num");
            builder.Append("      ,archive_time");
            builder.Append("      ,Max(UserName) as UserName");
            builder.Append("      ,Max(QuotaVolume) as QuotaVolume");
            builder.Append("      ,Max(DiskSpaceUsed) as DiskSpaceUsed");
            builder.Append("      ,Max(WarningLimit) as WarningLimit");
            builder.Append("      ,Max(Limit)as Limit");
            builder.Append("    from");
            builder.Append("    (");
            builder.Append("      select ");
            builder.Append("        instance_setup_id");
            builder.Append("    	  ,archive_time");
            builder.Append("        ,set_num");
            builder.Append("        ,(select info_value where property_name='User') UserName");
            builder.Append("        ,(select info_value where property_name='QuotaVolume') QuotaVolume");
            builder.Append("        ,(select info_value where property_name='DiskSpaceUsed') DiskSpaceUsed");
            builder.Append("        ,(select info_value where property_name='WarningLimit') WarningLimit");
            builder.Append("        ,(select info_value where property_name='Limit') Limit");
            builder.Append("      from dbo." + inventoryTbl);
            builder.Append("      where name_space='root\\cimv2' and class_name='Win32_DiskQuota'");
            builder.Append("    )as diskQuota");
            builder.Append("    group by instance_setup_id, archive_time, set_num");
            builder.Append("  )t ");
            builder.Append(" ) ");

            using (var command = CreateCommand())
            {
                command.CommandText = builder.ToString();
                command.Parameters.Clear();
                try
                {
                    Log.Logger.Instance.Debug(command.CommandText);
                    command.ExecuteNonQuery();
                    isSuccess = true;
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("SqlException Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("Exception Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                if (!isSuccess)
                {
                    foreach (var sqlParam in command.Parameters)
                    {
                        string disp = sqlParam.ToString() + ":" + command.Parameters[sqlParam.ToString()].SqlDbType.ToString() + ":" + (command.Parameters[sqlParam.ToString()].Value == null ? String.Empty : command.Parameters[sqlParam.ToString()].Value.ToString());
                        Log.Logger.Instance.Error(disp);
                    }
                }
            }
            return isSuccess;
        }

        private bool dropDiskQuotaView(DateTime dt)
        {
            // Drops the disk quota view of dt's month.
            string param = dt.ToString("yyyyMM");
            string viewName = "dbo.v_DiskQuota_" + param;

            return dropView(viewName);
        }

        private bool createSoftwareInfoView(DateTime dt, string inventoryTbl)
        {
            // Creates dbo.v_SoftwareInfo_ plus yyyyMM with one row per Win32_Product object and
            // snapshot, grouped by set_num; sysinfo_id is selected in the inner query but not
            // carried into the view.
            bool isSuccess = false;

            string param = dt.ToString("yyyyMM");
            string viewName = "dbo.v_SoftwareInfo_" + param;

            StringBuilder builder = new StringBuilder();
            builder.Append(" create view " + viewName + " ");
            builder.Append(" as ");
            builder.Append(" ( ");
            builder.Append(" select ");
            builder.Append("   instance_setup_id ");
            builder.Append("   ,archive_time ");
            builder.Append("   ,set_num ");
            builder.Append("   ,max(Name) AS Name ");
            builder.Append("   ,max(Vendor) AS Vendor ");
            builder.Append("   ,MAX(Version) AS Version ");
            builder.Append("   ,MAX(InstallDate) AS InstallDate ");
            builder.Append(" from ");
            builder.Append(" ( ");
            builder.Append("   SELECT ");
            builder.Append("    instance_setup_id ");
            builder.Append("   ,archive_time ");
            builder.Append("   ,sysinfo_id ");
            builder.Append("   ,set_num ");
            builder.Append("   ,( SELECT info_value where  property_name = 'Name') AS Name ");
            builder.Append("   ,( SELECT info_value where  property_name = 'Vendor') AS Vendor ");
            builder.Append("   ,( SELECT info_value where  property_name = 'Version') AS Version ");
            builder.Append("   ,( SELECT info_value where  property_name = 'InstallDate') AS InstallDate ");
            builder.Append("   FROM dbo." + inventoryTbl + " ");
            builder.Append("   where ");
            builder.Append(" 	name_space = 'root\\cimv2' AND class_name = 'Win32_Product' ");
            builder.Append(" ) as sysinfo_sum ");
            builder.Append(" group by ");
            builder.Append("   instance_setup_id, archive_time  ,set_num ");
            builder.Append(" ) ");
            using (var command = CreateCommand())
            {
                command.CommandText = builder.ToString();
                command.Parameters.Clear();
                try
                {
                    Log.Logger.Instance.Debug(command.CommandText);
                    command.ExecuteNonQuery();
                    isSuccess = true;
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("SqlException Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("Exception Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                if (!isSuccess)
                {
                    foreach (var sqlParam in command.Parameters)
                    {
                        string disp = sqlParam.ToString() + ":" + command.Parameters[sqlParam.ToString()].SqlDbType.ToString() + ":" + (command.Parameters[sqlParam.ToString()].Value == null ? String.Empty : command.Parameters[sqlParam.ToString()].Value.ToString());
                        Log.Logger.Instance.Error(disp);
                    }
                }
            }
            return isSuccess;
        }

        private bool dropSoftwareInfoView(DateTime dt)
        {
            // Drops the software view of dt's month.
            string param = dt.ToString("yyyyMM");
            string viewName = "dbo.v_SoftwareInfo_" + param;

            return dropView(viewName);
        }

        private bool createHardwareInfoView(DateTime dt, string inventoryTbl)
        {
            // Creates dbo.v_HardwareInfo_ plus yyyyMM with one row per CIM_LogicalDevice object
            // and snapshot, pivoting class name, name, description and status.
            bool isSuccess = false;

            string param = dt.ToString("yyyyMM");
            string viewName = "dbo.v_HardwareInfo_" + param;

            StringBuilder builder = new StringBuilder();
            builder.Append(" create view " + viewName + " ");
            builder.Append(" as ");
            builder.Append(" ( ");
            builder.Append(" select ");
            builder.Append("   instance_setup_id   ");
            builder.Append("   ,archive_time ");
            builder.Append("   ,set_num ");
            builder.Append("   ,max(CreationClassname) as CreationClassname ");
            builder.Append("   ,max(Name) as Name, max(Description) as Description ");
            builder.Append("   ,max(Status) as Status  ");
            builder.Append("  from ");
            builder.Append("  (  ");
            builder.Append("    select ");
            builder.Append("    instance_setup_id   ");
            builder.Append("    ,archive_time ");
            builder.Append("    ,set_num  ");
            builder.Append("    ,(select info_value where property_name = 'CreationClassname') as CreationClassname  ");
            builder.Append("    ,(select info_value where property_name = 'Name') as Name  ");
            builder.Append("    ,(select info_value where property_name = 'Description') as Description  ");
            builder.Append("    ,(select info_value where property_name = 'Status') as Status  ");
            builder.Append("    from ");
            builder.Append("      dbo." + inventoryTbl + " ");
            builder.Append("    where name_space='root\\cimv2' and class_name = 'CIM_LogicalDevice' ");
            builder.Append("  ) as sysinfo_sum ");
            builder.Append(" group by instance_setup_id  ,archive_time, set_num ");
            builder.Append(" ) ");

            using (var command = CreateCommand())
            {
                command.CommandText = builder.ToString();
                command.Parameters.Clear();
                try
                {
                    Log.Logger.Instance.Debug(command.CommandText);
                    command.ExecuteNonQuery();
                    isSuccess = true;
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("SqlException Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("Exception Occured...");
                    Log.Logger.Instance.Error(command.CommandText);
                    isSuccess = false;
                }
                if (!isSuccess)
                {
                    foreach (var sqlParam in command.Parameters)
                    {
                        string disp = sqlParam.ToString() + ":" + command.Parameters[sqlParam.ToString()].SqlDbType.ToString() + ":" + (command.Parameters[sqlParam.ToString()].Value == null ? String.Empty : command.Parameters[sqlParam.ToString()].Value.ToString());
                        Log.Logger.Instance.Error(disp);
                    }
                }
            }
            return isSuccess;
        }

        private bool dropHardwareInfoView(DateTime dt)
        {
            // Drops the hardware view of dt's month.
            string param = dt.ToString("yyyyMM");
            string viewName = "dbo.v_HardwareInfo_" + param;

            return dropView(viewName);
        }

        private bool deleteTermData(TermDATA td)
        {
            // Removes everything one term owns: the month's views, its inventory table, the
            // monthly data tables whose names end with the term's month, its summary rows and
            // finally the term row. The result is false when the table list cannot be read, and
            // the summary and term rows are then kept; a failed data table drop, summary delete or
            // term delete returns false at once.
            bool isSuccess = false;

            dropSystemBasicInfoView(td.StartDate);
            dropNetworkInterfaceView(td.StartDate);
            dropNetworkAdapterView(td.StartDate);
            dropDiskInfoView(td.StartDate);
            dropDiskQuotaView(td.StartDate);
            dropSoftwareInfoView(td.StartDate);
            dropHardwareInfoView(td.StartDate);

            string tbl_name = td.InventoryTableName;
            dropTable(tbl_name);
            List<String> names = new List<string>();
            if (GetDataTableList(td.StartDate, ref names))
            {
                foreach (string name in names)
                {
                    isSuccess = dropTable(name);
                    if (!isSuccess)
                    {
                        return false;
                    }
                }
                isSuccess = deleteSummaryByTermId(td);
                if (!isSuccess)
                {
                    return false;
                }
                isSuccess = deleteTermRecord(td);
                if (!isSuccess)
                {
                    return false;
                }
            }
            return isSuccess;
        }

        public override bool DeleteTermData(TermDATA td)
        {
            // Runs deleteTermData in a transaction named DeleteTermData plus the term id; any
            // exception becomes false, and finally commits on success or rolls back, then shrinks
            // the log.
            Log.Logger.Instance.Trace(td.TermId.ToString());
            string name = "DeleteTermData" + td.TermId.ToString();
            Log.Logger.Instance.Trace(name);
            bool ret = false;
            Begin(name);
            try
            {
                ret = deleteTermData(td);
            }
            catch (Exception e)
            {
                Log.Logger.Instance.Exception(e.Message);
                ret = false;
            }
            finally
            {
                if (ret)
                {
                    Commit();
                }
                else
                {
                    RollBack(name);
                }
                ShrinkLog();
            }
            return ret;
        }

        public override bool DeleteTermLists(ref List<TermDATA> tds)
        {
            // Deletes terms one by one, each in its own transaction, and stops at the first
            // failure; terms deleted before it stay deleted.
            Log.Logger.Instance.Trace("");
            bool ret = true;
            foreach (TermDATA td in tds)
            {
                ret = DeleteTermData(td);
                if (!ret)
                {
                    ret = false;
                    break;
                }
            }
            return ret;
        }
        #endregion

        /// <summary>
        /// Deletes each instance's rows from t_instance, t_summary_report_data and every monthly
        /// table, in one transaction an instance; a failed instance is rolled back and recorded,
        /// and the next one goes on.
        /// </summary>
        public ReportETLConfigure.DTOs.CleanupResult DeleteInstancesCompletely(List<int> instanceIds)
        {
            var result = new ReportETLConfigure.DTOs.CleanupResult();
            var tables = new List<string>();
            // The table list is read once for all ids; if that fails, every id is recorded as a
            // failure with the same message and nothing is deleted.
            bool listed = GetDataTableList(ref tables);
            // t_instance and t_summary_report_data are put first, so they are deleted before the
            // monthly tables.
            tables.InsertRange(0, new[] { "t_instance", "t_summary_report_data" });
            foreach (int id in instanceIds)
            {
                string name = "DeleteInstance" + id.ToString();
                if (!listed)
                {
                    result.AddFailure(id, this.LastErrorMsg);
                    continue;
                }

                Begin(name);
                try
                {
                    foreach (string table in tables)
                    {
                        // The builder supplies both the SQL and its parameters, and each parameter
                        // is bound as Int.
                        var delete = Builders.SqlDeleteCommandBuilder.BuildDeleteFromTableCommand(table, id);
                        using (var command = CreateCommand())
                        {
                            command.CommandText = delete.Sql;
                            foreach (var param in delete.Parameters)
                            {
                                command.Parameters.Add(param.Key, System.Data.SqlDbType.Int).Value = param.Value;
                            }

                            // ExecuteNonQuery runs inside the log call, and its row count is what
                            // gets logged for the table.
                            Log.Logger.Instance.Info(string.Format("{0}: instance {1}: {2} rows deleted", table, id, command.ExecuteNonQuery()));
                        }
                    }

                    Commit();
                    result.AddSuccess(id);
                }
                catch (Exception e) when (e is System.Data.SqlClient.SqlException || e is ArgumentException || e is InvalidOperationException)
                {
                    // Only SQL, argument and invalid-operation exceptions are caught here; the
                    // message is kept in LastErrorMsg and in the result for this id.
                    this.LastErrorMsg = e.Message;
                    RollBack(name);
                    result.AddFailure(id, e.Message);
                }
            }

            Log.Logger.Instance.Info(result.GetSummary());
            return result;
        }

        #region 汎用的な実行
        public override bool ExecuteRead(string sql, Parser act, ref List<object> records)
        {
            // Runs arbitrary SQL and hands the open reader to act, which must read everything it
            // needs before returning, because the reader is disposed right after. Any exception,
            // including one thrown inside act, gives false with the SQL logged.
            Log.Logger.Instance.Trace("");
            bool ret = false;
            using (var command = CreateCommand())
            {
                command.CommandText = sql;
                command.Parameters.Clear();
                try
                {
                    Log.Logger.Instance.Trace(command.CommandText);
                    using (System.Data.SqlClient.SqlDataReader dr = command.ExecuteReader())
                    {
                        act.Invoke(dr, ref records);
                    }
                    ret = true;
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("SqlException Occured...");
                    ret = false;
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("Exception Occured...");
                    ret = false;
                }
                if (!ret)
                {
                    Log.Logger.Instance.Error(command.CommandText);
                    Log.Logger.Instance.Error(this.LastErrorMsg);
                    foreach (var param in command.Parameters)
                    {
                        string disp = param.ToString() + ":" + command.Parameters[param.ToString()].SqlDbType.ToString() + ":" + (command.Parameters[param.ToString()].Value == null ? String.Empty : command.Parameters[param.ToString()].Value.ToString());
                        Log.Logger.Instance.Error(disp);
                    }
                }
            }
            return ret;
        }

        public override bool ExecuteCommand(string sql, ref Dictionary<string, Dictionary<System.Data.SqlDbType, object>> parameters)
        {
            // Runs arbitrary SQL with parameters given as name mapped to a dictionary of SqlDbType
            // to value; each inner entry adds a parameter with that name and type. Any exception
            // gives false and logs the SQL and the parameters.
            Log.Logger.Instance.Trace("");
            bool ret = false;
            using (var command = CreateCommand())
            {
                command.CommandText = sql;
                command.Parameters.Clear();
                foreach (var param in parameters)
                {
                    string key = param.Key;
                    foreach (var info in param.Value)
                    {
                        System.Data.SqlDbType type = info.Key;
                        object value = info.Value;
                        command.Parameters.Add(key, type);
                        command.Parameters[key].Value = value;
                    }
                }
                try
                {
                    Log.Logger.Instance.Trace(command.CommandText);
                    command.ExecuteNonQuery();
                    ret = true;
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("SqlException Occured...");
                    ret = false;
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("Exception Occured...");
                    ret = false;
                }
                if (!ret)
                {
                    Log.Logger.Instance.Error(this.LastErrorMsg);
                    Log.Logger.Instance.Error(command.CommandText);
                    foreach (var param in command.Parameters)
                    {
                        string disp = param.ToString() + ":" + command.Parameters[param.ToString()].SqlDbType.ToString() + ":" + (command.Parameters[param.ToString()].Value == null ? String.Empty : command.Parameters[param.ToString()].Value.ToString());
                        Log.Logger.Instance.Error(disp);
                    }
                }
            }
            return ret;
        }

        public override bool ShrinkLog()
        {
            // Finds the transaction log file (type 1 in sys.database_files) whose logical name
            // starts with bom_report and shrinks it with DBCC SHRINKFILE to TransactionLogSizeMB
            // from the settings. With several matches the last row read wins; with none, fileId
            // stays int.MinValue, no shrink runs and the result is that of the lookup query.
            Log.Logger.Instance.Trace("");
            bool ret = false;
            string sql = "SELECT file_id,physical_name FROM sys.database_files where type = 1 and name like 'bom_report%%';";
            int fileId = int.MinValue;
            string fileName = string.Empty;
            using (var command = CreateCommand())
            {
                command.CommandText = sql;
                command.Parameters.Clear();
                try
                {
                    Log.Logger.Instance.Debug(command.CommandText);
                    using (System.Data.SqlClient.SqlDataReader dr = command.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // ToInt converts the file id from its string form into fileId.
                            LIB.Extensions.ToInt(dr["file_id"].ToString(), out fileId);
                            fileName = dr["physical_name"].ToString();
                        }
                        ret = true;
                    }
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("SqlException Occured...");
                    ret = false;
                }
                catch (Exception e)
                {
                    this.LastErrorMsg = e.Message;
                    Log.Logger.Instance.Exception("Exception Occured...");
                    ret = false;
                }
                if (!ret)
                {
                    Log.Logger.Instance.Error(this.LastErrorMsg);
                    Log.Logger.Instance.Error(command.CommandText);
                    foreach (var param in command.Parameters)
                    {
                        string disp = param.ToString() + ":" + command.Parameters[param.ToString()].SqlDbType.ToString() + ":" + (command.Parameters[param.ToString()].Value == null ? String.Empty : command.Parameters[param.ToString()].Value.ToString());
                        Log.Logger.Instance.Error(disp);
                    }
                }
            }
            Log.Logger.Instance.Trace("fileId:" + fileId.ToString());
            // The size is read through System.IO on the machine running this code, so it is logged
            // only when the server's physical path also exists there; it is logged once before and
            // once after the shrink.
            if (!String.IsNullOrEmpty(fileName) && System.IO.File.Exists(fileName))
            {
                long _fileSizeBefore = new System.IO.FileInfo(fileName).Length;
                Log.Logger.Instance.Trace(fileName + ":" + _fileSizeBefore.ToString());
            }
            if (!fileId.Equals(int.MinValue))
            {
                // The file id goes in as a parameter, while the target size in MB is written into
                // the SQL text from the settings.
                sql = @"DBCC SHRINKFILE( @file_id, " + Properties.Settings.Default.TransactionLogSizeMB.ToString() + @" )";
                Dictionary<string, Dictionary<System.Data.SqlDbType, object>> parameters = new Dictionary<string, Dictionary<System.Data.SqlDbType, object>>();
                parameters.Add("@file_id", new Dictionary<System.Data.SqlDbType, object>() { { System.Data.SqlDbType.Int, fileId } });
                // The shrink goes through ExecuteCommand, so its failure is logged there and
                // becomes the result of this method.
                ret = ExecuteCommand(sql, ref parameters);
            }
            Log.Logger.Instance.Trace(fileId.ToString());
            if (!String.IsNullOrEmpty(fileName) && System.IO.File.Exists(fileName))
            {
                long _fileSizeBefore = new System.IO.FileInfo(fileName).Length;
                Log.Logger.Instance.Trace(fileName + ":" + _fileSizeBefore.ToString());
            }
            return ret;
        }
        #endregion
    }
}
