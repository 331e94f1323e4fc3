using System;
using System.Collections.Generic;
using ReportETLConfigure.DB;
using ReportETLConfigure.ETL;

namespace ReportSetting.UI
{
    /// <summary>
    /// データベースへ接続する (ArchiveDBConnection.DbConnect, ReportDBConnection.DbTryConnect)
    /// </summary>
    public delegate bool Open(DbConnectInfo conInfo);

    /// <summary>
    /// データベースから切断する (ArchiveDBConnection.DbDisconnect)
    /// </summary>
    public delegate void Close();

    /// <summary>
    /// 監視項目を取得する (ArchiveDBConnection.DbGetMonitorItemList)
    /// </summary>
    public delegate bool GetMonitorItemList(DateTime dt, ref Dictionary<int, List<MonitorItem>> monitors);
}
