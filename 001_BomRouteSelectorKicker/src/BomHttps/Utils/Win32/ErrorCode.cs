namespace BomHttps.Utils.Win32
{
    /// <summary>
    /// Compared against Marshal.GetLastWin32Error, which returns int.
    /// </summary>
    class ErrorCode
    {
        /// <summary>
        /// error code：NTE_BAD_KEYSET
        /// </summary>
        public const int NTE_BAD_KEYSET = unchecked((int)0x80090016);
    }
}
