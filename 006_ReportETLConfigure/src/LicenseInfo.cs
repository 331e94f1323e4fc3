/*
 * Holds a decoded license key together with its Data and Mark strings, and converts lists of them
 * to and from XML. License.GetLicenceKey decodes each key into a product code, a term and other
 * numbers. Activate accepts only PRODUCT_CODE and PRODUCT_CODE_EX. GetReportLicenseInfoList keeps
 * only entries with one of those codes whose Mark is "0", and GetLicenseList stores expired
 * entries with Mark "1". Entries come in through Activate, ImportReportLicense or GetLicenseList
 * and go out through Serialize, and GetActiveLicenseInfo picks one entry from the filtered list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;


namespace ReportETLConfigure
{
    public class LicenseInfo : IEquatable<LicenseInfo>
    {
        public static XName PLicenseRoot = BomETLConfigure.ns + "Licenses";
        public static XName PLicenses = BomETLConfigure.ns + "Keys";
        public static XName PLicenseKey = BomETLConfigure.ns + "Key";

        public static XName PLicenseData = BomETLConfigure.ns + "Data";
        public static XName PLicenseMark = BomETLConfigure.ns + "Mark";

        public string Data;
        public string Mark;


        /// <summary>
        /// Each license becomes one Keys element with Key, Data and Mark children, the layout that
        /// GetLicenseList reads back.
        /// </summary>
        public static List<XElement> Serialize(List<LicenseInfo> lis)
        {
            List<XElement> nes = new List<XElement>();
            foreach (LicenseInfo li in lis)
            {
                nes.Add(new XElement(PLicenses,
                                     new XElement(PLicenseKey, li.LicenseKey),
                                     new XElement(PLicenseData, li.Data),
                                     new XElement(PLicenseMark, li.Mark)
                ));
            }

            return nes;
        }



        public static List<LicenseInfo> GetLicenseList(XElement xe)
        {
            List<LicenseInfo> lis = new List<LicenseInfo>();


            var xn = xe.Elements().Where(r => r.Name.Equals(PLicenses));
            if (xn != null)
            {
                foreach (var xi in xn)
                {
                    XElement xe2 = null;
                    // First throws when a Keys element has no Key child; that element is skipped
                    // after a message is written to the console.
                    try { xe2 = xi.Elements(PLicenseKey).First(); }
                    catch (Exception e) { Console.WriteLine(e.Message); continue; }

                    if (String.IsNullOrEmpty(xe2.Value) == false)
                    {
                        try
                        {
                            string data = xe2.Value;
                            LicenseInfo li = new LicenseInfo(data);

                            // Data must be set before GetExpirationDate is called, because the
                            // date is read from it. A missing Data or Mark child throws and drops
                            // only this license.
                            data = xi.Elements(PLicenseData).First().Value;
                            li.Data = data;
                            ReportETLConfigure.Log.Logger.Instance.Debug(li.GetExpirationDate().ToString());

                            data = xi.Elements(PLicenseMark).First().Value;
                            // An expired license is stored with Mark "1" whatever the XML says; a
                            // Term of 4095 never expires, because its date is DateTime.MaxValue.
                            if (li.GetExpirationDate() < DateTime.Now)
                            {
                                data = "1";
                            }
                            li.Mark = data;

                            lis.Add(li);
                        }
                        catch (Exception e) { Console.WriteLine(e.Message); }
                    }
                }

            }
            return lis;
        }

        public static List<LicenseInfo> GetReportLicenseInfoList(XElement xe)
        {
            // Mark is never null here, because GetLicenseList always sets it from the XML or to
            // "1".
            return GetLicenseList(xe).Where(r => r.Mark.Equals("0") && (r.ProductCode.Equals(PRODUCT_CODE) || r.ProductCode.Equals(PRODUCT_CODE_EX))).ToList();
        }


        public static LicenseInfo GetActiveLicenseInfo(XElement xe)
        {
            return GetActiveLicenseInfo(GetReportLicenseInfoList(xe));
        }

        /// <summary>
        /// Returns null when no license passes the checks below. Expired licenses are skipped
        /// unless their Term is 4095. A PRODUCT_CODE_EX license never replaces a PRODUCT_CODE one
        /// already chosen. Otherwise the larger Term wins, and a tie goes to the later entry. For
        /// example, [PRODUCT_CODE term 12, PRODUCT_CODE_EX term 24] keeps the first, and a
        /// PRODUCT_CODE term 12 that follows a PRODUCT_CODE_EX term 24 loses on term.
        /// </summary>
        public static LicenseInfo GetActiveLicenseInfo(List<LicenseInfo> lis)
        {
            LicenseInfo li = null;

            foreach (LicenseInfo l in lis)
            {
                if (l.Term != 4095)
                {
                    DateTime dt;
                    License.GetTermValidity(l.Data.ToString(), out dt);
                    if (DateTime.Now > dt)
                    {
                        continue;
                    }
                }

                if (li != null && (li.ProductCode == PRODUCT_CODE && l.ProductCode == PRODUCT_CODE_EX))
                {
                    continue;

                }

                if (li != null && li.Term > l.Term)
                {
                    continue;

                }

                li = l;
            }
            return li;
        }

        public static List<LicenseInfo> Activate(List<LicenseInfo> lis, string licenseKey)
        {
            return Activate(lis, new LicenseInfo(licenseKey));
        }
        /// <summary>
        /// Changes and returns the list passed in. It throws DuplicateWaitObjectException when the
        /// key is already present and FormatException for any other product code, in both cases
        /// before the list is touched.
        /// </summary>
        public static List<LicenseInfo> Activate(List<LicenseInfo> lis, LicenseInfo li, string data = "", string mark = "0")
        {
            if (lis.Any(r => r.LicenseKey.Equals(li.LicenseKey)))
            {
                throw new DuplicateWaitObjectException("Duplicate:" + li.LicenseKey);
            }
            if (li.ProductCode != PRODUCT_CODE && li.ProductCode != PRODUCT_CODE_EX)
            {
                throw new FormatException("InvalidFormat:" + li.LicenseKey);
            }

            string data_ = "";
            // When no Data is given, a new value is built by License.SetTermValidity with 0; Data
            // passed in, as from an import, is kept.
            if (String.IsNullOrEmpty(data))
            {
                License.SetTermValidity(li.LicenseKey, 0, out data_);
                data = data_;
            }

            DateTime dt;
            // Only PRODUCT_CODE_EX keys whose term is already past are marked "1". Other codes
            // keep the mark argument, and so does Data that GetTermValidity cannot read.
            if (li.ProductCode == PRODUCT_CODE_EX)
            {
                if (License.GetTermValidity(data, out dt))
                {
                    if (DateTime.Now > dt)
                    {
                        mark = "1";
                    }
                }
            }

            li.Data = data;
            li.Mark = mark;
            lis.Add(li);


            return lis;
        }

        /// <summary>
        /// Reads the LicenseKey, Data and Mark settings under userSettings, each a string array,
        /// and matches their entries by index. A missing file returns the list unchanged, while a
        /// file without these settings throws out of this method. Each key goes through Activate;
        /// duplicate, format and index errors are swallowed, so one bad entry does not stop the
        /// rest.
        /// </summary>
        public static List<LicenseInfo> ImportReportLicense(List<LicenseInfo> lis, string xmlFile)
        {
            if (!File.Exists(xmlFile))
            {
                return lis;
            }

            using (FileStream fs = File.OpenRead(xmlFile))
            {
                using (StreamReader sr = new StreamReader(fs, Encoding.UTF8))
                {
                    XElement xmle = XElement.Parse(sr.ReadToEnd());
                    XElement xmlU = xmle.Element("userSettings").Element("ReportWizard.Properties.Settings");
                    XElement fsLK = xmlU.Elements().First(r => r.Attribute("name").Value.Equals("LicenseKey"));
                    XElement fsDa = xmlU.Elements().First(r => r.Attribute("name").Value.Equals("Data"));
                    XElement fsMa = xmlU.Elements().First(r => r.Attribute("name").Value.Equals("Mark"));

                    var lk = Parse(fsLK);
                    var lD = Parse(fsDa);
                    var lM = Parse(fsMa);

                    for (int i = 0; i < lk.Count; i++)
                    {
                        if (!String.IsNullOrEmpty(lk[i]))
                        {
                            try
                            {
                                lis = Activate(lis, new LicenseInfo(lk[i]), lD[i], lM[i]);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }

            return lis;
        }
        /// <summary>
        /// Takes the strings from the first value/ArrayOfString element; a missing element makes
        /// First throw InvalidOperationException.
        /// </summary>
        private static System.Collections.Specialized.StringCollection Parse(XElement xe)
        {


            System.Collections.Specialized.StringCollection sc = new System.Collections.Specialized.StringCollection();
            foreach (var s in xe.Elements("value").First().Elements("ArrayOfString").First().Elements("string"))
            {
                sc.Add(s.Value);

            }
            return sc;
        }


        public static int PRODUCT_CODE { get { return 11400; } }
        public static int PRODUCT_CODE_EX { get { return 11401; } }



        public string LicenseKey { get; private set; }
        public bool Enable { get; private set; }
        public bool IsReportLicense { get; private set; }
        public int ProductCode { get; private set; }
        public int Term { get; private set; }
        public int LicenceNum { get; private set; }
        public int AddInfo { get; private set; }

        /// <summary>
        /// Decodes the key once, and the derived fields do not change afterwards; Data and Mark
        /// stay null until a caller or Activate sets them.
        /// </summary>
        public LicenseInfo(string licenseKey)
        {
            int p_; int t_; int l_; int a_;
            License.GetLicenceKey(licenseKey, out p_, out t_, out l_, out a_);

            LicenseKey = licenseKey;
            Enable = License.CheckLicenceKey(licenseKey);
            ProductCode = p_;
            Term = t_;
            LicenceNum = l_;
            AddInfo = a_;

            Data = null;
            Mark = null;

            IsReportLicense = (ProductCode.Equals(PRODUCT_CODE) || ProductCode.Equals(PRODUCT_CODE_EX));
        }

        public LicenseInfo(string licenseKey, string data, string Mark)
            : this(licenseKey)
        {
            this.Data = data;
            this.Mark = Mark;
        }

        /// <summary>
        /// Any product code other than PRODUCT_CODE counts, including PRODUCT_CODE_EX and codes
        /// that are not report licenses.
        /// </summary>
        public bool IsEvaluationVersion()
        {
            return (this.ProductCode == PRODUCT_CODE) ? false : true;
        }

        public DateTime GetExpirationDate()
        {
            DateTime dt;
            if (Term == 4095)
            {
                dt = DateTime.MaxValue;
            }
            else
            {
                License.GetTermValidity(Data, out dt);
            }
            return dt;
        }
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("Key:[");
            sb.Append(LicenseKey);
            sb.Append("] Enable:[");
            sb.Append(Enable);
            sb.Append("] ProductCode:[");
            sb.Append(ProductCode);
            sb.Append("] Term:[");
            sb.Append(Term);
            sb.Append("] LicenceNum:[");
            sb.Append(LicenceNum);
            sb.Append("] AddInfo:[");
            sb.Append(AddInfo);
            sb.Append("] Data:[");
            sb.Append(Data);
            sb.Append("] Mark:[");
            sb.Append(Mark);
            sb.Append("] ExpirationDate:[");
            sb.Append(GetExpirationDate());
            sb.Append("]");

            return sb.ToString();
        }


        /// <summary>
        /// Equality compares LicenseKey only. Because this is an explicit implementation, it is
        /// reached through IEquatable, as by List.Contains, and not through object.Equals.
        /// </summary>
        bool IEquatable<LicenseInfo>.Equals(LicenseInfo other)
        {
            if (!(LicenseKey.Equals(other.LicenseKey)))
            {
                return false;
            }

            return true;
        }
    }
}
