/*
 * Deletes a file if it exists and silently ignores argument and I/O errors. Other exceptions, such
 * as access denied, still reach the caller.
 */
using System;

namespace BomRouteSelectorKicker.Common
{
	public static class Utils
	{
        public static void FileDelete(string path)
        {
            if (System.IO.File.Exists(path))
            {
                try
                {
                    System.IO.File.Delete(path);
                }
                catch (Exception e) when (e is ArgumentException ||
                           e is ArgumentNullException ||
                           e is System.IO.DirectoryNotFoundException ||
                           e is System.IO.IOException)
                {
                    // 例外処理しない
                }
            }
        }
    }
}
