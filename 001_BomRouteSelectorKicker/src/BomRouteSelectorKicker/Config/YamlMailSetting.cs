/*
 * Reads and writes mail settings as YAML: a document with a "parameters" list whose entries each
 * carry a "key" and a multi-line "value". Parse deserializes the file through YamlSettings, trims
 * leading dashes and trailing colons from each key, and stores every line of a value as a separate
 * entry in the base map. Export deletes any previous file, then writes one YAML entry per key with
 * the values joined by CRLF. Both directions use UTF-8 without a byte order mark.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NamingConventions;

namespace BomRouteSelectorKicker.Config
{
    /// <summary>
    /// yamlファイル形式設定ファイル管理.
    /// </summary>
    internal class YamlMailSetting:MailSetting
    {
        /// <summary>
        /// Strips leading hyphens and trailing colons, so "--subject:" becomes "subject". The lazy
        /// group keeps the trailing colons out of the capture.
        /// </summary>
        private const string KeyPattern = @"^-*(.+?):*$";

        /// <summary>
        /// A new UTF-8 encoding without a byte order mark is created on every access. It hides the
        /// ASCII Enc of MailSetting.
        /// </summary>
        public static Encoding Enc => new UTF8Encoding(false);

        public static int CodePage
        {
            get => Enc.CodePage;
        }

        public static void Export(string yamlName, Dictionary<string, List<string>> parameters)
        {
            //過去ファイルが残っていたら消す
            if (File.Exists(yamlName))
            {
                // Failures to delete the old file are ignored, and WriteAllText in Serialize then
                // overwrites it anyway.
                try
                {
                    File.Delete(yamlName);
                }
                catch (ArgumentNullException)
                {
                }
                catch (ArgumentException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
                catch (DirectoryNotFoundException)
                {
                }
                catch (NotSupportedException)
                {
                }
                catch (PathTooLongException)
                {
                }
                catch (IOException)
                {
                }
            }
            try
            {
                YamlSettings.Serialize(yamlName, Enc,parameters);
            }
            catch (Exception )
            {
                // Serialization errors are not swallowed and reach the caller unchanged.
                throw;
            }
        }

        public YamlMailSetting(string filepath) : base(filepath)
        {
        }

        public override void Initialize()
        {
            // Initialize only parses, and parsing appends to the map, so calling it twice doubles
            // every value.
            Parse();
        }

        public override string Extension()
        {
            return ExtYaml;
        }

        /// <summary>
        /// Writes the current parameters back to the file they were read from, using the copy made
        /// by GetParameters.
        /// </summary>
        public override void Export()
        {
            // ファイルを書く
            Export(SettingFile, GetParameters);
        }

        /// <summary>
        /// ファイルをパースし保持する
        /// </summary>
        protected override void Parse()
        {
            // ファイルがあれば
            if (File.Exists(SettingFile))
            {
                var regex = new Regex(KeyPattern);

                // Deserialize throws NotSupportedException when the file is empty or cannot be
                // read, so an existing but empty file fails here instead of giving no parameters.
                var parameters = YamlSettings.Deserialize(SettingFile,CodePage);
                foreach (var param in parameters.Parameters)
                {
                    var key = param.Key;
                    var matchResult = regex.Match(key);
                    if (matchResult.Success)
                    {
                        // Keys that do not match, such as an empty key, are kept as they are.
                        key = matchResult.Groups[1].Value;
                    }
                    // Each stored value holds lines joined by CRLF (LF once read back from a YAML
                    // literal block), and every line becomes a
                    // separate value, e.g. "a\r\nb" gives ["a", "b"].
                    var values = param.Value.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
                    foreach (var val in values)
                    {
                        // Values are appended, so a key that appears twice in the file collects
                        // the lines of both entries.
                        SetValue(key, val);
                    }
                }
            }
        }
    }

    /// <summary>
    /// yaml 互換性のための親ノード
    /// </summary>
    public class YamlParameters
    {
        /// <summary>
        /// The aliases fix the YAML names, so files must use the lower-case "parameters", "key" and
        /// "value".
        /// </summary>
        [YamlMember(Alias = "parameters")]
        public List<YamlParameter> Parameters { get; private set; }

        public YamlParameters()
        {
            Parameters = new List<YamlParameter>();
        }
    }

    /// <summary>
    /// yaml switch/listparameter
    /// </summary>
    public class YamlParameter
    {
        [YamlMember(Alias = "key")]
        public string Key { get; set; }

        /// <summary>
        /// Literal style writes multi-line values as "|" blocks, so their line breaks survive in
        /// the file.
        /// </summary>
        [YamlMember(Alias = "value", ScalarStyle = YamlDotNet.Core.ScalarStyle.Literal)]
        public string Value { get; set; }
    }

    /// <summary>
    /// YAMLファイルシリアライザ/デシリアライザ.
    /// </summary>
    public static class YamlSettings
    {
        /// <summary>
        /// Yamlファイルのデシリアライザ.
        /// </summary>
        /// <param name="yamlName">yamlファイル名.</param>
        /// <param name="cp">文字エンコーディング.</param>
        public static YamlParameters Deserialize(string yamlName, int cp)
        {
            var buffer = string.Empty;

            // ファイルがある場合のみ
            if (File.Exists(yamlName))
            {
                FileStream fs = null;
                StreamReader sr = null;
                try
                {
                    // ファイルストリーム
                    fs = new FileStream(yamlName, FileMode.Open, FileAccess.Read);
                    //テキストの読込
                    sr = new StreamReader(fs, Encoding.GetEncoding(cp));
                    //全て読込む
                    buffer = sr.ReadToEnd();
                }
                catch (ArgumentNullException)
                {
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
                    YamlParameters parameters = null;
                    using (TextReader textReader = new StringReader(buffer))
                    {
                        // A default deserializer is used, so every property name in the file must
                        // match one of the aliases.
                        var deserializer = new DeserializerBuilder().Build();
                        parameters = deserializer.Deserialize<YamlParameters>(textReader);
                    }

                    return parameters;
                }
            }
            // Reached when the file is missing, unreadable or empty.
            throw new NotSupportedException();
        }

        /// <summary>
        /// YAMLファイルのシリアライザ.
        /// </summary>
        /// <param name="yamlName">yamlファイル名.</param>
        /// <param name="enc">ファイルのエンコーディング.</param>
        /// <param name="parameters">パラメータ一覧.</param>
        [SuppressMessage("Microsoft.Design","CA1006:DoNotNestGenericTypesInMemberSignatures",Justification="ロジックに絡む修正になるので対応しない")]
        public static void Serialize(string yamlName,  Encoding enc, Dictionary<string, List<string>> parameters)
        {
            if (enc == null)
            {
                throw new ArgumentNullException(nameof(enc), "enc cannot be null");
            }
            if (parameters == null)
            {
                throw new ArgumentNullException(nameof(parameters), "parameters cannot be null");
            }
            const string separator = "\r\n";
            // The CRLF separator is converted from Shift-JIS into the target encoding. For the
            // UTF-8 Enc used by Export, the result is again CR LF.
            var sjisEnc = Encoding.GetEncoding("shift-jis");
            var separatorBytes = sjisEnc.GetBytes(separator);
            var separatorTargetBytes = Encoding.Convert(sjisEnc,enc, separatorBytes);
            var targetSeparator = enc.GetString(separatorTargetBytes);

            var yamlParameters = new YamlParameters();
            foreach (var param in parameters)
            {
                var texts = param.Value.ToArray();
                // For example, ["a", "b"] becomes "a\r\nb", while a single value is stored as it
                // is.
                var buffer = string.Join(separator, texts);
                if (texts.Length > 1)
                {
                    // When a list of two or more values ends in an empty one, one extra separator
                    // is appended. For example, ["a", ""] gives "a\r\n\r\n" instead of "a\r\n".
                    if (string.IsNullOrEmpty(texts[texts.Length-1]))
                    {
                        buffer = buffer + targetSeparator;
                    }
                }
                var yamlParameter = new YamlParameter {Key = param.Key, Value = buffer};
                yamlParameters.Parameters.Add(yamlParameter);
            }
            try
            {
                using (var writer = new StringWriter())
                {
                    var serializer = new Serializer();
                    serializer.Serialize(writer, yamlParameters);
                    // "..." is the YAML end-of-document marker and is written after the serialized
                    // text.
                    writer.WriteLine("...");
                    // Writes with the given encoding and replaces any existing file. With the
                    // UTF8Encoding(false) passed by Export, no byte order mark is written.
                    System.IO.File.WriteAllText(yamlName, writer.ToString(), enc);
                }
            }
            catch (Exception )
            {
                throw;
            }
        }
    }

}
