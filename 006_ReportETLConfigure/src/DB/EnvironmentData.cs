using System.Collections.Generic;
using ReportETLConfigure.Log;

namespace ReportETLConfigure.DB
{
    public class EnvironmentData
    {
        public Dictionary<string, string> Environments
        {
            get;
            set;
        }
        
        /// <summary>
        /// すべて展開するためのToStringメソッドだよっ
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Concatenates every entry as key:value with no separator between pairs and also
            // writes each pair to the debug log. A null Environments throws here.
            string str = string.Empty;
            foreach(KeyValuePair<string, string> data in this.Environments)
            {
                string s = string.Format("{0}:{1}", data.Key, data.Value);
                str += s;
                Logger.Instance.Debug(s);
            }
            return str;
        }
    }
}
