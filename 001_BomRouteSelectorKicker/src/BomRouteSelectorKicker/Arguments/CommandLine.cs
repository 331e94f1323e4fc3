/*
 * Base class that stores options as a map from a case-sensitive key to an ordered list of values,
 * with read, append, replace and delete operations. The constructor re-encodes every argument from
 * Shift-JIS to the YAML settings encoding inside the caller's own array and keeps that array;
 * Arguments later hands out a copy of it. Subclasses supply Parse to fill the map. GetValueList
 * returns the live list, while GetParameters and GetKeys return copies.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using BomRouteSelectorKicker.Config;

namespace BomRouteSelectorKicker.Arguments
{
    public abstract class CommandLine
    {
        private string[] args;

        /// <summary>
        /// A fresh lookup on each call; it is the source encoding for the arguments.
        /// </summary>
        protected static Encoding Enc
        {
            get
            {
                return Encoding.GetEncoding("shift-jis");
            }
        }

        /// <summary>
        /// The conversion writes back into the passed array, so the caller's args also hold the
        /// converted strings afterwards. Subclass Parse is not called here.
        /// </summary>
        protected CommandLine(string[] args)
        {
            if (args == null)
            {
                throw new System.NotImplementedException("CommandLine program bug");
            }

            this.ParamMap = new Dictionary<string, List<string>>();
            this.args = args;

            for (int i = 0; i != args.Length; i++)
            {
                // ConvEncoding returns the string unchanged when both code pages are equal.
                args[i] = ConvEncoding(args[i], Enc, YamlMailSetting.Enc);
            }
        }

        /// <summary>
        /// Lookups use the default case-sensitive comparer, so "https" and "HTTPS" are separate
        /// keys.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "ロジックに絡む修正になるので対応しない")]
        protected Dictionary<string, List<string>> ParamMap { get; }

        /// <summary>
        /// Filled by BomCmd.Update from the mail-settings file.
        /// </summary>
        protected MailSetting Setting { get; set; }

        protected abstract void Parse(string[] parseargs);

        public bool HasParam(string paramName)
        {
            return this.ParamMap.ContainsKey(paramName);
        }

        /// <summary>
        /// A snapshot: keys added or removed later do not change the returned list.
        /// </summary>
        public List<string> GetKeys
        {
            get
            {
                List<string> ret = new List<string>();
                foreach (string k in this.ParamMap.Keys)
                {
                    ret.Add(k);
                }

                return ret;
            }
        }

        /// <summary>
        /// Returns the stored list itself, so edits through it change the map. For a missing key, a
        /// fresh empty list is returned and edits to it are lost.
        /// </summary>
        public List<string> GetValueList(string paramName)
        {
            if (this.HasParam(paramName))
            {
                return this.ParamMap[paramName];
            }

            return new List<string>();
        }

        /// <summary>
        /// Adds the key with no values; an existing key keeps its values.
        /// </summary>
        public void SetParam(string paramName)
        {
            if (!this.HasParam(paramName))
            {
                this.ParamMap.Add(paramName, new List<string>());
            }
        }

        /// <summary>
        /// Replaces the values: isAppend false clears the list before copying.
        /// </summary>
        public void SetParam(string paramName, List<string> val)
        {
            this.SetValue(paramName, val, false);
        }

        /// <summary>
        /// Removes the key with all its values; a missing key is ignored.
        /// </summary>
        public void DeleteParam(string paramName)
        {
            if (this.HasParam(paramName) && (this.ParamMap[paramName] != null))
            {
                this.ParamMap.Remove(paramName);
            }
        }

        public string GetValue(string paramName)
        {
            return this.GetValue(paramName, " "); // split by half width space
        }

        /// <summary>
        /// Joins the values; e.g. "a" and "b" with the default space give "a b". An absent key and
        /// a key whose only value is "" both give an empty string.
        /// </summary>
        public string GetValue(string paramName, string delimiter)
        {
            StringBuilder sb = new StringBuilder();
            List<string> valueList = this.GetValueList(paramName);
            if (valueList.Count == 0)
            {
                return string.Empty;
            }

            string parameter = string.Join(delimiter, valueList.ToArray());
            sb.Append(parameter);

            return sb.ToString();
        }

        /// <summary>
        /// A shallow copy of the converted arguments, so callers cannot replace entries in the
        /// stored array.
        /// </summary>
        public string[] Arguments()
        {
            return (string[])this.args.Clone();
        }

        /// <summary>
        /// A null vals throws. The key is created if missing; with isAppend false its values are
        /// cleared first, then each item is appended through the single-value overload.
        /// </summary>
        public void SetValue(string paramName, List<string> vals, bool isAppend)
        {
            if (vals == null)
            {
                throw new NotImplementedException("SetValue program bug");
            }

            if (!this.HasParam(paramName))
            {
                this.ParamMap.Add(paramName, new List<string>());
            }

            if (!isAppend)
            {
                this.ClearValue(paramName);
            }

            foreach (var item in vals)
            {
                this.SetValue(paramName, item, true);
            }
        }

        /// <summary>
        /// Copies every list into a new dictionary, so callers may change the result without
        /// touching the map.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "ロジックに絡む修正になるので対応しない")]
        public Dictionary<string, List<string>> GetParameters
        {
            get
            {
                Dictionary<string, List<string>> ret = new Dictionary<string, List<string>>();
                foreach (KeyValuePair<string, List<string>> p in this.ParamMap)
                {
                    string key = p.Key;
                    List<string> vals = p.Value;

                    if (!ret.ContainsKey(key))
                    {
                        ret.Add(key, new List<string>());
                    }

                    foreach (var v in vals)
                    {
                        ret[key].Add(v);
                    }
                }

                return ret;
            }
        }

        protected void SetValue(string paramName, string val)
        {
            this.SetValue(paramName, val, true);
        }

        /// <summary>
        /// Creates the key when missing, clears it unless appending, then adds the value at the
        /// end.
        /// </summary>
        protected void SetValue(string paramName, string val, bool isAppend)
        {
            if (!this.HasParam(paramName))
            {
                this.ParamMap.Add(paramName, new List<string>());
            }

            if (!isAppend)
            {
                this.ClearValue(paramName);
            }

            this.ParamMap[paramName].Add(val);
        }

        protected void SetValue(string paramName, List<string> vals)
        {
            this.SetValue(paramName, vals, true);
        }

        /// <summary>
        /// No-op for a missing key; a null list is replaced by an empty one.
        /// </summary>
        protected void ClearValue(string paramName)
        {
            if (this.HasParam(paramName))
            {
                if (this.ParamMap[paramName] != null)
                {
                    this.ParamMap[paramName].Clear();
                }
                else
                {
                    this.ParamMap[paramName] = new List<string>();
                }
            }
        }

        /// <summary>
        /// Encodes with src, converts the bytes to dest and decodes with dest; this is skipped when
        /// the code pages match.
        /// </summary>
        private static string ConvEncoding(string arg, Encoding src, Encoding dest)
        {
            string result = arg;

            // エンコード元とエンコード先を比較
            if (!src.CodePage.Equals(dest.CodePage))
            {
                // 文字コードをバイト型（byte[]）に変換
                byte[] srcBytes = src.GetBytes(result);

                // 文字コードを変換
                byte[] destBytes = Encoding.Convert(src, dest, srcBytes);

                // byte型からエンコード型の文字列を格納
                result = dest.GetString(destBytes);
            }

            return result;
        }
    }
}
