// Stand-in for the product's licence-key decoder, which can't be had here. It knows no key: every
// key, the empty one included, decodes to nothing and is refused, and no term is ever valid.
using System;

namespace ReportETLConfigure
{
    public static class License
    {
        public static bool GetLicenceKey(string licenseKey, out int productCode, out int term, out int licenceNum, out int addInfo)
        {
            productCode = 0;
            term = 0;
            licenceNum = 0;
            addInfo = 0;
            return false;
        }

        public static bool CheckLicenceKey(string licenseKey)
        {
            return false;
        }

        public static bool GetTermValidity(string data, out DateTime validity)
        {
            validity = DateTime.MinValue;
            return false;
        }

        public static bool SetTermValidity(string licenseKey, int term, out string data)
        {
            data = string.Empty;
            return false;
        }
    }
}
