/*
 * Keeps mail-setting parameters in memory as a map from a name to a list of string values, read
 * from and written back to a settings file by a concrete subclass. Create chooses the subclass
 * from the file extension. Subclasses fill the map through the protected SetValue overloads while
 * parsing. Callers read the map back through HasParam, GetValueList, GetValue or the copying
 * GetParameters. ReadAllLines gives subclasses the raw file text, which is empty when the file is
 * missing or cannot be read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Security;
using System.Text;

namespace BomRouteSelectorKicker.Config
{
    public abstract class MailSetting
    {
        /// <summary>
        /// Create compares this with the exact extension returned by FileInfo, so only this
        /// lower-case form selects the YAML format.
        /// </summary>
        public static readonly string ExtYaml = ".yml";
        public static readonly string ExtText = ".txt";

        public static Encoding Enc
        {
            // The base encoding is ASCII. YamlMailSetting declares its own static Enc and
            // CodePage, which hide these.
            get => Encoding.ASCII;
        }

        public static int CodePage
        {
            get => Enc.CodePage;
        }

        protected string SettingFile { get; private set; }

        /// <summary>
        /// Each name maps to an ordered list of values, and a name can remain with an empty list
        /// after ClearValue.
        /// </summary>
        private Dictionary<string, List<string>> paramMap;

        protected MailSetting(string filepath)
        {
            paramMap = new Dictionary<string, List<string>>();
            SettingFile = filepath;
        }

        public static MailSetting Create(string filepath)
        {
            var fi = new FileInfo(filepath);
            // string.Equals is ordinal and case-sensitive, so "a.YML" or a path without an
            // extension falls through to the legacy format.
            if (fi.Extension.Equals(ExtYaml))
            {
                return new YamlMailSetting(filepath);
            }
            else{
                return new LegacyMailSetting(filepath);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "ロジックに絡む修正になるので対応しない")]
        public Dictionary<string, List<string>> GetParameters
        {
            get
            {
                // Builds a fresh dictionary with fresh lists on every access, so callers can
                // change the result without touching the stored parameters.
                var retMap = new Dictionary<string, List<string>>();

                foreach (var param in paramMap)
                {
                    var key = param.Key;
                    var values = param.Value;

                    if (!retMap.ContainsKey(key))
                    {
                        retMap.Add(key, new List<string>());
                    }

                    foreach (var val in values)
                    {
                        retMap[key].Add(val);
                    }
                }

                return retMap;
            }
        }

        public bool HasParam(string paramName)
        {
            return paramMap.ContainsKey(paramName);
        }

        public List<string> GetValueList(string paramName)
        {
            if (HasParam(paramName))
            {
                // Returns the stored list itself, so changes made by the caller show up in this
                // setting. A missing name gives null.
                return paramMap[paramName];
            }
            else
            {
                return null;
            }
        }

        public string GetValue(string paramName)
        {
            var retsb = new StringBuilder();
            var values = GetValueList(paramName);
            if (values == null)
            {
                // A missing parameter gives an empty string, not null.
                return retsb.ToString();
            }
            else
            {
                // Values are joined with single spaces. For example, ["-a", "b c"] gives "-a b c",
                // so the original boundaries between values are lost.
                var valstr = string.Join(" ", values.ToArray());
                retsb.Append(valstr);
            }

            return retsb.ToString();
        }

        public void SetParam(string paramName, List<string> val)
        {
            // The public setter replaces any values already stored under the name.
            SetValue(paramName, val, false);
        }

        protected void SetValue(string paramName, List<string> vals)
        {
            SetValue(paramName, vals, true);
        }

        protected void SetValue(string paramName, List<string> vals, bool isAppend)
        {
            if (vals == null)
            {
                // A null list is rejected before the key is created, so the map stays unchanged.
                throw new NotImplementedException("SetValue program bug");
            }
            if (!HasParam(paramName))
            {
                paramMap.Add(paramName, new List<string>());
            }
            if (!isAppend)
            {
                // In replace mode the list is emptied once here, and each value is then appended
                // one by one. A replace with ["x", "y"] therefore leaves exactly ["x", "y"].
                ClearValue(paramName);
            }
            foreach (var val in vals)
            {
                SetValue(paramName, val, true);
            }
        }

        protected void SetValue(string paramName, string val)
        {
            SetValue(paramName, val, true);
        }

        protected void SetValue(string paramName, string val, bool isAppend)
        {
            if (!HasParam(paramName))
            {
                paramMap.Add(paramName, new List<string>());
            }
            if (!isAppend)
            {
                ClearValue(paramName);
            }
            // Duplicates are kept, so appending "x" twice stores it twice.
            paramMap[paramName].Add(val);
        }

        protected void ClearValue(string paramName)
        {
            if (HasParam(paramName))
            {
                // Names that are absent are ignored, and a null list stored under a name is
                // replaced by an empty one.
                if (paramMap[paramName] != null)
                {
                    paramMap[paramName].Clear();
                }
                else
                {
                    paramMap[paramName] = new List<string>();
                }
            }
        }

        protected string ReadAllLines(Encoding src, Encoding dest)
        {
            if (src == null || dest == null)
            {
                // Null encodings raise an exception, while every file problem below is turned into
                // an empty result.
                throw new NotImplementedException("ReadAllLines program bug");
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
                    // Each of these read failures yields an empty string, so callers cannot tell
                    // an unreadable file from an empty or missing one.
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
                        // Closing the reader also closes the stream it wraps, so the stream
                        // reference is dropped here. The stream is closed directly only when the
                        // reader was never created.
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
                    // The text decoded with src is encoded back to src bytes, converted to dest
                    // and decoded again. Characters that dest cannot represent are replaced during
                    // that conversion.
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

        /// <summary>
        /// Subclasses supply the extension, Export, Initialize and Parse. In YamlMailSetting,
        /// Initialize simply runs Parse.
        /// </summary>
        public abstract string Extension();
        public abstract void Export();
        public abstract void Initialize();
        protected abstract void Parse();
    }
}
