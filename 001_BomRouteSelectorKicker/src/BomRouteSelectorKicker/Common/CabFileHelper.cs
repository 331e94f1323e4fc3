/*
 * Packs files into an uncompressed CAB archive by writing a makecab directive file and running the
 * system makecab.exe. It can also first copy files named on the command line into a working
 * folder. CopyAttachmentFiles fills that folder, and MakeCabFromFolder archives the top-level
 * files of a folder. MakeCabViaTempFile builds the archive in the temp folder first and then
 * copies it to its destination.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using BomRouteSelectorKicker.Arguments;
using IOFile = System.IO.File;

namespace BomRouteSelectorKicker.Common
{
    public static class CabFileHelper
    {
        /// <summary>
        /// Reads the comma-separated paths given for the "a" and "i" parameters. Blank entries and
        /// paths to files that do not exist are skipped without error.
        /// </summary>
        public static void CopyAttachmentFiles(BomSelectorCmd selectorCmd, string workDir)
        {
            // ファイルを追加（指定があればコピー）
            foreach (var key in new[] { "a", "i" })
            {
                if (selectorCmd.HasParam(key))
                {
                    var filePaths = selectorCmd.GetValue(key, ",");
                    if (!string.IsNullOrEmpty(filePaths))
                    {
                        foreach (var stdFilePath in filePaths.Split(','))
                        {
                            // Whitespace is trimmed before the quotes, so an entry such as `
                            // "C:\x.txt" ` becomes C:\x.txt.
                            var filePath = stdFilePath.Trim().TrimStart('"').TrimEnd('"');
                            if (!string.IsNullOrEmpty(filePath) && IOFile.Exists(filePath))
                            {
                                // Only the file name is kept, so two sources with the same name
                                // land on one path and the later one overwrites the earlier.
                                var destPath = Path.Combine(workDir, Path.GetFileName(filePath));
                                IOFile.Copy(filePath, destPath, true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// /work パスを使わない方法でCABファイルを作成
        /// </summary>
        public static void MakeCabViaTempFile(string sourceFolder, string destCabFilePath)
        {
            var cabFileName = Path.GetFileName(destCabFilePath);
            var tempCabPath = Path.Combine(Path.GetTempPath(), cabFileName);
            Console.WriteLine($"一時CABファイルを作成しています。{tempCabPath}");
            MakeCabFromFolder(sourceFolder, tempCabPath);
            // Overwrites any file already at the destination, and the temp archive is deleted only
            // after this copy returns.
            IOFile.Copy(tempCabPath, destCabFilePath, true);
            Console.WriteLine($"リトライ用CABファイルを保存しました。{destCabFilePath}");
            Utils.FileDelete(tempCabPath);
        }

        public static void MakeCabFromFolder(string sourceFolder, string cabFilePath)
        {
            var destDir = Path.GetDirectoryName(cabFilePath);
            var cabName = Path.GetFileName(cabFilePath);
            // DDF(Disk定義ファイル)の生成
            string ddfContent = ".OPTION EXPLICIT\r\n" +
                ".Set CabinetFileCountThreshold=0\r\n" +
                ".Set FolderFileCountThreshold=0\r\n" +
                ".Set FolderSizeThreshold=0\r\n" +
                ".Set MaxCabinetSize=0\r\n" +
                ".Set MaxDiskFileCount=0\r\n" +
                ".Set MaxDiskSize=0\r\n" +
                ".Set MaxErrors=1\r\n" +
                ".Set Cabinet=ON\r\n" +
                ".Set Compress=OFF\r\n" +
                ".Set CompressionType=MSZIP\r\n" +
                ".Set UniqueFiles=OFF\r\n" +
                ".Set CabinetNameTemplate=\"" + cabName + "\"\r\n" +
                ".Set DiskDirectoryTemplate=\"" + destDir + "\"\r\n" +
                ".Set RptFileName=NUL\r\n" +
                ".Set InfFileName=NUL\r\n" +
                "\r\n";
            // Only files directly inside the folder are listed, so subfolders are not archived.
            var files = Directory.GetFiles(sourceFolder);
            foreach (var file in files)
            {
                ddfContent += $"\"{file}\"\r\n";
            }
            var ddfPath = Path.GetTempFileName();
            try
            {
                IOFile.WriteAllText(ddfPath, ddfContent, Encoding.GetEncoding("shift-jis"));
                // makecab.exe の呼び出し
                var psi = new ProcessStartInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "makecab.exe"));
                psi.Arguments = $"/F \"{ddfPath}\"";
                psi.CreateNoWindow = true;
                psi.UseShellExecute = false;
                psi.RedirectStandardOutput = true;
                psi.RedirectStandardError = true;
                using (var p = Process.Start(psi))
                {
                    // Standard error is drained asynchronously while standard output is read to
                    // the end, so neither redirected pipe can fill up and stall makecab before it
                    // exits.
                    var errorTask = p.StandardError.ReadToEndAsync();
                    p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                    // A non-zero exit code is turned into an exception that carries makecab's
                    // error output.
                    if (p.ExitCode != 0)
                    {
                        string error = errorTask.Result;
                        throw new InvalidOperationException($"makecab.exe がエラーコード {p.ExitCode} で終了しました: {error}");
                    }
                }
            }
            finally
            {
                // The directive file is removed whether makecab succeeded or threw.
                Utils.FileDelete(ddfPath);
            }
        }
    }
}
