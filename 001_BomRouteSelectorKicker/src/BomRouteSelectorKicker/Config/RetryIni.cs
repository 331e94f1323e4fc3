/*
 * Holds retry settings as sections of name/value string pairs. The map starts from built-in
 * GENERAL defaults, so the three settings have values even before any file is read. Create maps an
 * ".ini" path to LegacyRetryIni and rejects any other extension. Subclasses read the file through
 * ReadAllLines and overwrite entries through SetValue. Callers read the GENERAL settings through
 * the three properties.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Text;

namespace BomRouteSelectorKicker.Config
{
    /// <summary>
    ///
    /// 再送リトライ情報INIファイルをパースする
    /// INIファイルがない場合はデフォルト値でファイルを作る
    ///
    /// 再送リトライ情報INIファイルフォーマット
    /// <実行ファイル名>.ini
    /// ~~~ini
    /// [GENERAL]
    /// append_subject=【再送】
    /// delete_interval=259200
    /// retry_timeout=1800000
    /// ~~~
    /// append_subject（件名末尾追加文字列）
    /// delete_interval（再送済リトライデータ削除間隔[秒]）
    /// retry_timeout（再送が有効となるタイムアウト時間[ミリ秒]）
    ///
    ///
    /// </summary>
    public abstract class RetryIni
    {
        public const string ExtIni = ".ini";

        /// <summary>
        /// With the units given above, the defaults are 259200 seconds (3 days) for the delete
        /// interval and 1800000 milliseconds (30 minutes) for the retry timeout.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> paramMap = new Dictionary<string, Dictionary<string, string>>()
        {
            {
                "GENERAL",
                new Dictionary<string, string>()
                {
                    {"append_subject", "【再送】"},
                    {"delete_interval", "259200"},
                    {"retry_timeout", "1800000"},
                }
            },

        };

        /// <summary>
        /// All values are kept as strings, and no numeric check is made here. Callers must convert
        /// GeneralDeleteInterval and GeneralRetryTimeout themselves.
        /// </summary>
        public string GeneralAppendSubject
        {
            get => General["append_subject"];
            protected set => General["append_subject"] = value;
        }
        public string GeneralDeleteInterval
        {
            get => General["delete_interval"];
            protected set => General["delete_interval"] = value;
        }
        public string GeneralRetryTimeout
        {
            get => General["retry_timeout"];
            protected set => General["retry_timeout"] = value;
        }

        /// <summary>
        /// GENERAL and its three keys exist from construction, and nothing here removes them, so
        /// the property getters always find their entries.
        /// </summary>
        Dictionary<string, string> General => paramMap["GENERAL"];

        public string SettingFile { get; protected set; }

        public static Encoding Enc
        {
            get => Encoding.ASCII;
        }

        public static int CodePage
        {
            get => Enc.CodePage;
        }

        protected RetryIni(string file)
        {
            SettingFile = file;
        }

        /// <summary>
        /// With an empty path, File.Exists is false, so ReadAllLines returns an empty string.
        /// </summary>
        protected RetryIni():this(string.Empty)
        {
        }

        public static RetryIni Create(string filepath)
        {
            var fi = new FileInfo(filepath);
            // The match is ordinal and case-sensitive, so ".INI" is rejected like any other
            // extension.
            if (fi.Extension.Equals(ExtIni))
            {
                return new LegacyRetryIni(filepath);
            }

            // Any extension other than ".ini" is an error rather than a fallback.
            throw new NotImplementedException("RetryIni.Extension:" + filepath);
        }

        public bool HasSection(string sectionName)
        {
            return paramMap.ContainsKey(sectionName);
        }

        public bool HasParam(string sectionName, string paramName)
        {
            return HasSection(sectionName) && paramMap[sectionName].ContainsKey(paramName);
        }

        /// <summary>
        /// Adds missing sections and keys and overwrites existing ones, so a parsed value replaces
        /// the default of the same name.
        /// </summary>
        protected void SetValue(string sectionName, string paramName, string val)
        {
            if (!HasSection(sectionName))
            {
                paramMap.Add(sectionName, new Dictionary<string, string>());
            }
            if (!HasParam(sectionName,paramName))
            {
                paramMap[sectionName].Add(paramName, val);
            }
            else
            {
                paramMap[sectionName][paramName] = val;
            }
        }

        protected string ReadAllLines(Encoding src, Encoding dest)
        {
            if (src == null)
            {
                // Unlike MailSetting.ReadAllLines, null encodings throw ArgumentNullException
                // here.
                throw new ArgumentNullException(nameof(src),"src cannot be null");
            }
            if (dest == null)
            {
                throw new ArgumentNullException(nameof(dest),"dest cannot be null");
            }
            // 読み込み文字列
            var buffer = string.Empty;
            // ファイルがあれば
            if (File.Exists(SettingFile))
            {
                FileStream fs = null;
                StreamReader sr = null;
                try
                {
                    // ファイルストリーム
                    fs = new FileStream(SettingFile, FileMode.Open, FileAccess.Read);
                    //テキスト読読み込みのためにStreamReader
                    sr = new StreamReader(fs, src);
                    //全て読込む
                    buffer = sr.ReadToEnd();
                }
                catch (ArgumentNullException)
                {
                    // Read failures become empty text, so an unreadable file looks the same as an
                    // empty or missing one.
                    buffer = string.Empty;
                }
                catch (ArgumentException)
                {
                    buffer = string.Empty;
                }
                catch (SecurityException)
                {
                    buffer = string.Empty;
                }
                catch (IOException)
                {
                    buffer = string.Empty;
                }
                catch (UnauthorizedAccessException)
                {
                    buffer = string.Empty;
                }
                catch (OutOfMemoryException)
                {
                    buffer = string.Empty;
                }
                finally
                {
                    // 解放
                    if (sr != null)
                    {
                        // Closing the reader also closes the wrapped stream. The stream is closed
                        // on its own only if the reader was never created.
                        sr.Close();
                        sr = null;
                        fs = null;
                    }
                    if (fs != null)
                    {
                        fs.Close();
                        fs = null;
                    }
                }
                if (!string.IsNullOrEmpty(buffer))
                {
                    // Conversion runs only when the code pages differ. When both arguments are the
                    // ASCII Enc, the text is returned as read.
                    if (!src.CodePage.Equals(dest.CodePage))
                    {
                        var srcBytes = src.GetBytes(buffer);
                        var destBytes = Encoding.Convert(src, dest, srcBytes);
                        buffer = dest.GetString(destBytes);
                    }
                }
            }
            return buffer;
        }

        public abstract void Initialize();
        public abstract string Extension();
        protected abstract void ParseText();
    }
}
