/*
 * Reads monitoring data from the archive SQL Server database through one helper that runs a
 * parameterised query and passes each row to a callback. The usual order is: GetInstances for the
 * instances active in a window, then CreateSummaries to match their monitors against one
 * configured ETL item, then GetData to add each matched monitor's values. GetInventory fills the
 * inventories for instance ids the caller has already keyed. GetInstances, GetMonitorItemList,
 * CreateSummaries and GetInventory add to the collections they are given and never clear them. A
 * failed query gives false, with its message in LastErrorMsg.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Linq;
using System.Reflection;
using ReportETLConfigure.ETL;
using ReportETLConfigure.Log;

namespace ReportETLConfigure.DB
{
    /// <summary>
    /// Reads the archive database (bom6_archive, Sql/ArchiveSchema.sql): instances, monitor items,
    /// collected values and inventories.
    /// </summary>
    public class Bom6Archive : ArchiveAccessor
    {
        /// <summary>
        /// Hands the connection settings, including the plain user name and password, to the base
        /// constructor.
        /// </summary>
        public Bom6Archive(ReportETLConfigure.ETL.ConnectionInfo ci)
            : base(ci.Server, ci.Name, ci.UserPlain, ci.PassPlain,
                   ci.DbConTimeOut, ci.DbConRetryCnt, ci.DbConRetryInt, ci.DbCmdTimeOut,
                   ci.TrustedCon, ci.Pooling, ci.MaxPoolSize, ci.MinPoolSize)
        {
        }

        /// <summary>The instances that collected values or inventory between sd and ed.</summary>
        public override bool GetInstances(DateTime sd, DateTime ed, ref List<BomInstanceDATA> bids)
        {
            Logger.Instance.Trace("");
            // A ref parameter cannot be used inside a lambda, so the list is captured through this
            // local; both refer to the same list.
            var found = bids;
            // BETWEEN includes both ends, so a value stamped exactly at ed counts here, while
            // GetData stops before ed.
            return Read(
                "SELECT instance_setup_id, product_code, instance_type, instance_name, machine_name, machine_unique_name, machine_alias"
                + " FROM dbo.t_instance_setup i"
                + " WHERE EXISTS (SELECT 1 FROM dbo.t_watch_data d WHERE d.instance_setup_id = i.instance_setup_id AND d.monitor_time BETWEEN @sd AND @ed)"
                + " OR EXISTS (SELECT 1 FROM dbo.t_sysinfo s WHERE s.instance_setup_id = i.instance_setup_id AND s.archive_time BETWEEN @sd AND @ed)"
                + " ORDER BY instance_setup_id",
                new[] { Date("@sd", sd), Date("@ed", ed) },
                dr => found.Add(new BomInstanceDATA((int)dr["instance_setup_id"], (int)dr["product_code"], (string)dr["instance_type"],
                    (string)dr["instance_name"], (string)dr["machine_name"], (string)dr["machine_unique_name"], (string)dr["machine_alias"])));
        }

        /// <summary>The monitor items of each instance that collected values since dateFrom.</summary>
        public override bool GetMonitorItemList(DateTime dateFrom, ref Dictionary<int, List<MonitorItem>> monItems)
        {
            Logger.Instance.Trace("");
            // This is the same capture of a ref parameter as in GetInstances.
            var found = monItems;
            // There is only a lower bound: a monitor counts if it has any value at or after
            // dateFrom.
            return Read(
                "SELECT w.watch_setup_id, w.instance_setup_id, i.instance_name, w.group_name, w.monitor_name, w.monitor_type,"
                + " w.object_name, w.watch_option, w.value_name, w.watch_scale, w.watch_symbol"
                + " FROM dbo.t_watch_setup w INNER JOIN dbo.t_instance_setup i ON i.instance_setup_id = w.instance_setup_id"
                + " WHERE EXISTS (SELECT 1 FROM dbo.t_watch_data d WHERE d.watch_setup_id = w.watch_setup_id AND d.monitor_time >= @from)"
                + " ORDER BY w.instance_setup_id, w.watch_setup_id",
                new[] { Date("@from", dateFrom) },
                dr =>
                {
                    int instanceId = (int)dr["instance_setup_id"];
                    // A list is created the first time an instance appears; rows arrive ordered by
                    // instance and monitor id, so each list is in watch_setup_id order.
                    if (!found.ContainsKey(instanceId))
                    {
                        found.Add(instanceId, new List<MonitorItem>());
                    }

                    // Every column is cast directly, so a NULL throws InvalidCastException, which
                    // Read catches; rows read before it stay in the dictionary.
                    found[instanceId].Add(new MonitorItem((int)dr["watch_setup_id"], (string)dr["instance_name"], (string)dr["group_name"],
                        (string)dr["monitor_name"], (string)dr["monitor_type"], (string)dr["object_name"], (string)dr["watch_option"],
                        (string)dr["value_name"], (string)dr["watch_scale"], (string)dr["watch_symbol"]));
                });
        }

        /// <summary>
        /// One summary for every monitor of the instances that is the configured item, as the item
        /// classes compare them; the monitor's own item, with its id, becomes the summary's tag.
        /// </summary>
        public override bool CreateSummaries(ref List<BomInstanceDATA> instances, int termId, DateTime sDate, ETLItem item, ref Dictionary<int, List<SummaryDATA>> sdts)
        {
            Logger.Instance.Trace("");
            // Monitors are read again on every call, from sDate onward.
            var monitors = new Dictionary<int, List<MonitorItem>>();
            if (!GetMonitorItemList(sDate, ref monitors))
            {
                return false;
            }

            // Instances with no monitor values since sDate are skipped.
            foreach (BomInstanceDATA instance in instances.Where(r => monitors.ContainsKey(r.InstanceId)))
            {
                foreach (MonitorItem monitor in monitors[instance.InstanceId])
                {
                    ETLItem found;
                    try
                    {
                        // A monitor that fails to map with either of these two exception types is
                        // logged at debug level and skipped; any other exception leaves the
                        // method.
                        ETLItem.GetETLItem(monitor, out found);
                    }
                    catch (Exception e) when (e is FormatException || e is InvalidOperationException)
                    {
                        Logger.Instance.Debug(e.Message);
                        continue;
                    }

                    // The classes must be exactly the same, so a subclass of the configured item's
                    // class never matches, whatever Equals would say.
                    if (found.GetType() != item.GetType() || !found.Equals(item))
                    {
                        continue;
                    }

                    // Event-log, all-process and Linux text-log values are message texts: their tag
                    // keeps MonId 0, so they are loaded as raw records, as Bom6Report resumes them.
                    if (!(found is EventLog || found is AllProc || found is LinuxTextLog))
                    {
                        found.MonId = monitor.WatchSetupId;
                    }

                    // AddInfo is set after InstanceId and MonitorId, so that it creates the record
                    // store even for a monitor with no values in the term. DataType is the item
                    // class's ItemType, which Bom6Report reads back to resume the item's kind.
                    var summary = new SummaryDATA(termId, sDate, item.Name)
                    {
                        InstanceId = instance.InstanceId,
                        MonitorId = monitor.WatchSetupId,
                        AddInfo = found.DataAddInfo,
                        Tag = found,
                        NewestDate = sDate,
                        DataType = (string)found.GetType().GetProperty("ItemType", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly).GetValue(null),
                    };
                    // Summaries are appended per instance, so a call for another item adds to the
                    // same lists.
                    if (!sdts.ContainsKey(instance.InstanceId))
                    {
                        sdts.Add(instance.InstanceId, new List<SummaryDATA>());
                    }

                    sdts[instance.InstanceId].Add(summary);
                }
            }

            // The result is true even when no monitor matched.
            return true;
        }

        /// <summary>Adds to each summary its monitor's values from its newest date up to ed.</summary>
        public override bool GetData(DateTime sd, DateTime ed, ref List<SummaryDATA> sds)
        {
            Logger.Instance.Trace("");
            foreach (SummaryDATA summary in sds)
            {
                // Reading resumes at the later of NewestDate and sd. For example, with sd 00:00,
                // NewestDate 06:00 and ed 12:00, the query takes values from 06:00 up to but not
                // including 12:00.
                DateTime from = summary.NewestDate > sd ? summary.NewestDate : sd;
                bool ok = Read(
                    "SELECT monitor_time, monitor_value FROM dbo.t_watch_data"
                    + " WHERE instance_setup_id = @instance AND watch_setup_id = @watch AND monitor_time >= @from AND monitor_time < @to"
                    + " ORDER BY monitor_time",
                    new[] { Int("@instance", summary.InstanceId), Int("@watch", summary.MonitorId), Date("@from", from), Date("@to", ed) },
                    dr => summary.Add(summary.InstanceId, (DateTime)dr["monitor_time"], (string)dr["monitor_value"]));
                // The first failed summary ends the loop; summaries handled before it keep the
                // values already added.
                if (!ok)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>Fills the inventory of each instance asked for, archived between the dates.</summary>
        public override bool GetInventory(DateTime dateFrom, DateTime dateTo, ref Dictionary<int, List<InventoryDATA>> inventories)
        {
            Logger.Instance.Trace("");
            // Only the instance ids already present as keys are queried; the dictionary's keys
            // stay the same and only their lists grow.
            foreach (KeyValuePair<int, List<InventoryDATA>> inventory in inventories)
            {
                List<InventoryDATA> list = inventory.Value;
                // Text columns are read with "as string", so a NULL becomes null, but the id, time
                // and number casts still fail on NULL.
                bool ok = Read(
                    "SELECT instance_setup_id, archive_time, sysinfo_id, set_num, name_space, class_name, property_name, info_value"
                    + " FROM dbo.t_sysinfo WHERE instance_setup_id = @instance AND archive_time >= @from AND archive_time < @to"
                    + " ORDER BY archive_time, sysinfo_id, set_num",
                    new[] { Int("@instance", inventory.Key), Date("@from", dateFrom), Date("@to", dateTo) },
                    dr => list.Add(new InventoryDATA((int)dr["instance_setup_id"], (DateTime)dr["archive_time"], (int)dr["sysinfo_id"], (int)dr["set_num"],
                        dr["name_space"] as string, dr["class_name"] as string, dr["property_name"] as string, dr["info_value"] as string)));
                if (!ok)
                {
                    return false;
                }
            }

            return true;
        }

        private static SqlParameter Int(string name, int value)
        {
            return new SqlParameter(name, SqlDbType.Int) { Value = value };
        }

        /// <summary>A datetime parameter; dates outside SQL Server's datetime range are clamped to it.</summary>
        private static SqlParameter Date(string name, DateTime value)
        {
            // For example, DateTime.MinValue, which SQL Server's datetime type cannot hold, is
            // sent as SqlDateTime.MinValue instead of making the command fail; values past
            // SqlDateTime.MaxValue are limited the same way.
            DateTime clamped = value < SqlDateTime.MinValue.Value ? SqlDateTime.MinValue.Value
                : value > SqlDateTime.MaxValue.Value ? SqlDateTime.MaxValue.Value : value;
            return new SqlParameter(name, SqlDbType.DateTime) { Value = clamped };
        }

        private bool Read(string sql, SqlParameter[] parameters, Action<SqlDataReader> row)
        {
            using (SqlCommand command = CreateCommand())
            {
                command.CommandText = sql;
                // Callers build new parameters on every call, which matters because a SqlParameter
                // can belong to only one command's collection.
                command.Parameters.AddRange(parameters);
                try
                {
                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // Exceptions thrown by the row callback, such as a cast on a NULL
                            // column, reach the same catch as errors from the query itself.
                            row(dr);
                        }
                    }

                    return true;
                }
                catch (Exception e) when (e is SqlException || e is InvalidOperationException || e is InvalidCastException)
                {
                    // Only these three exception types give a false result, with the message kept
                    // in LastErrorMsg and the SQL text logged; any other exception propagates.
                    LastErrorMsg = e.Message;
                    Logger.Instance.Exception(e.Message);
                    Logger.Instance.Error(sql);
                    return false;
                }
            }
        }
    }
}
