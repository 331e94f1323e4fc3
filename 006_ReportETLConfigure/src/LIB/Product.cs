/*
 * Derives product identifiers from the file version of the executing assembly. MajorVersion takes
 * the part before the first dot, and each Get method formats its fixed text with that number. Each
 * Get method returns an empty string when the assembly carries no file version. MajorVersion is
 * read again through reflection on every access.
 */
using System;
using System.Linq;
using System.Reflection;


namespace ReportETLConfigure.LIB
{
    public class Product
    {

        private static Attribute getAssemblyAttr(Type attrType)
        {
            return Attribute.GetCustomAttribute(System.Reflection.Assembly.GetExecutingAssembly(), attrType);
        }

        /// <summary>
        /// Returns an empty string when the assembly has no AssemblyFileVersion attribute.
        /// </summary>
        private static string getFileVersion()
        {
            string strVersion = string.Empty;
            System.Reflection.AssemblyFileVersionAttribute fileVersionAttr =
                (System.Reflection.AssemblyFileVersionAttribute)getAssemblyAttr(typeof(AssemblyFileVersionAttribute));
            if (fileVersionAttr != null)
            {
                strVersion = fileVersionAttr.Version;
            }

            return strVersion;
        }



        public static string MajorVersion
        {
            get
            {
                string strMajorVersion = string.Empty;
                string strVersion = getFileVersion();

                if (!string.IsNullOrEmpty(strVersion))
                {
                    strMajorVersion = strVersion.Split('.').First();
                }

                return strMajorVersion;
            }
        }

        private static readonly string productFormat = "BOMW{0}";
        private static string getProductVersion()
        {
            string strFormat = productFormat;
            string strProduct = string.Empty;

            // MajorVersion is read twice here, and each read fetches the attribute again.
            if (!string.IsNullOrEmpty(MajorVersion))
            {
                // For major version "8", the {0} in the format is replaced, giving the format's
                // prefix followed by 8.
                strProduct = string.Format(strFormat, MajorVersion);
            }

            return strProduct;
        }

        public static string GetVersion()
        {
            return getProductVersion();
        }

        private static readonly string productExtractionDBName = "bom6_archive";
        private static string getProductArchiveDBName()
        {
            string strFormat = productExtractionDBName;
            string strProduct = string.Empty;

            if (!string.IsNullOrEmpty(MajorVersion))
            {
                // This text has no {0}, so string.Format returns it unchanged; the version only
                // decides between this name and an empty string.
                strProduct = string.Format(strFormat, MajorVersion);
            }

            return strProduct;
        }

        public static string GetArchiveDBName()
        {
            return getProductArchiveDBName();
        }

        private static readonly string productLoadingDBName = "bom_report";
        private static string getProductReportDBName()
        {
            string strFormat = productLoadingDBName;
            string strProduct = string.Empty;

            if (!string.IsNullOrEmpty(MajorVersion))
            {
                // Returned unchanged because the text holds no {0}; it is empty when the major
                // version is missing.
                strProduct = string.Format(strFormat, MajorVersion);
            }

            return strProduct;
        }

        public static string GetReportDBName()
        {
            return getProductReportDBName();
        }

        private static readonly string productLoadingDBUserName = "bomreportmgruser";
        private static string getReportDBUser()
        {
            string strFormat = productLoadingDBUserName;
            string strProduct = string.Empty;

            if (!string.IsNullOrEmpty(MajorVersion))
            {
                strProduct = string.Format(strFormat, MajorVersion);
            }

            return strProduct;
        }

        public static string GetReportDBUser()
        {
            return getReportDBUser();
        }

        private static readonly string productExtractionDBUserName = "bom6archivemgruser";
        private static string getArchiveDBUser()
        {
            string strFormat = productExtractionDBUserName;
            string strProduct = string.Empty;

            if (!string.IsNullOrEmpty(MajorVersion))
            {
                // As with the other user and database names, the text holds no placeholder, so the
                // result is either this fixed text or an empty string.
                strProduct = string.Format(strFormat, MajorVersion);
            }

            return strProduct;
        }

        public static string GetArchiveDBUser()
        {
            return getArchiveDBUser();
        }
    }
}
