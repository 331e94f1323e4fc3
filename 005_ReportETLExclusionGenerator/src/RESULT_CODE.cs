namespace ReportETLExclusionGenerator
{
    /// <summary>
    /// The exit code of each step that can fail; 0, -1 (arguments) and -10 (mutex) are Main's own.
    /// </summary>
    internal enum RESULT_CODE
    {
        SUCCESS = 0,
        ERROR_LOAD_CONFIG = -2,
        ERROR_READ_CSV = -3,
        ERROR_ARCHIVE_DB_CONNECT_FAILED = -4,
        ERROR_ETL_IGNORE_WRITE_FAILED = -5,
        ERROR_REPORT_DB_CONNECT_FAILED = -6,
        ERROR_REPORT_DB_DELETE_FAILED = -7,
    }
}
