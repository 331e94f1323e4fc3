/*
 * Keeps one parameter element as the working configuration. The TryGet methods build ETL objects
 * from its children, the TrySet methods serialize objects back into it, and SaveConfiguration
 * writes it to disk with the licence list. Load replaces the working element and the licences from
 * the file; no change reaches disk until SaveConfiguration runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Microsoft.Win32;
using ReportETLConfigure.ETL;
using ReportETLConfigure.Interfaces;
using ReportETLConfigure.Log;
using ReportETLConfigure.Properties;

namespace ReportETLConfigure
{
    /// <summary>
    /// The report ETL configuration file that ReportETL, ReportETLExclusionGenerator and
    /// ReportSetting share: the licences and one ParamRoot holding the Extraction, Transformation
    /// and Loading elements, kept under the BFD root folder in the ConfFileEncode encoding.
    /// </summary>
    public class BomETLConfigure : IBomETLConfigure
    {
        public static readonly XNamespace ns = "urn:ReportETLConfigure";
        /// <summary>
        /// The same ConfFileEncode setting names the declared encoding, the StreamWriter's encoding
        /// and the encoding Load reads with.
        /// </summary>
        public static readonly XDeclaration XmlDEC = new XDeclaration("1.0", Settings.Default.ConfFileEncode, null);

        public static readonly XName PRoot = ns + "BomETLConfigure";
        public static readonly XName ParamRoot = ns + "Parameter";
        public static readonly XName PExtraction = ns + "Extraction";
        public static readonly XName PTransformation = ns + "Transformation";
        public static readonly XName PLoading = ns + "Loading";
        public static readonly XName PTargets = ns + "Targets";
        public static readonly XName PTarget = ns + "Target";
        public static readonly XName PMeta = ns + "Meta";

        // The kinds of Targets groups, written as their Meta text.
        public static readonly string CBaseDate = "BaseDate";
        // Transformation reads its interval group back by the name TransType.SamplingUnit.
        public static readonly string CSamplingUnit = Transformation.TransType.SamplingUnit.ToString();
        public static readonly string CBomInstance = "BomInstance";
        public static readonly string CPerfCounter = "PerfCounter";
        public static readonly string CEventLog = "EventLog";
        public static readonly string CPing = "Ping";
        public static readonly string CNetworkInterface = "NetworkInterface";
        public static readonly string CNetworkAdapter = "NetworkAdapter";
        public static readonly string CAllProc = "AllProc";
        public static readonly string CDisk = "Disk";
        public static readonly string CLinuxDisk = "LinuxDisk";
        public static readonly string CLinuxNetworkInterface = "LinuxNetworkInterface";
        public static readonly string CLinuxTextLog = "LinuxTextLog";
        public static readonly string CLinuxDiskStress = "LinuxDiskStress";
        public static readonly string CVMEvtlog = "VMEvtlog";
        public static readonly string CVMEvtlogHost = "VMEvtlogHost";
        public static readonly string CVMEvtlogVCenter = "VMEvtlogVCenter";
        public static readonly string CVMPerf = "VMPerf";
        public static readonly string CVMPerfHost = "VMPerfHost";
        public static readonly string CVMPerfGuest = "VMPerfGuest";
        public static readonly string CVMStrg = "VMStrg";
        public static readonly string CVMStrgHost = "VMStrgHost";
        public static readonly string CVMStrgGuest = "VMStrgGuest";
        public static readonly string CVMTasklog = "VMTasklog";
        public static readonly string CVMTasklogHost = "VMTasklogHost";
        public static readonly string CVMTasklogVCenter = "VMTasklogVCenter";
        public static readonly string COther = "Other";

        private const string ConfFileName = "ReportETLConfigure.xml";
        /// <summary>
        /// It starts as an empty Parameter element, so the TryGet methods return false and a save
        /// writes an empty parameter until Load or a TrySet fills it.
        /// </summary>
        private XElement param = new XElement(ParamRoot);

        public List<LicenseInfo> Licenses { get; private set; } = new List<LicenseInfo>();

        /// <summary>
        /// The BFD root: the BFDRoot setting, else the ProgramData value under the
        /// ProgramDataRegistryKey key.
        /// </summary>
        public static string GetBFDRoot()
        {
            string root = Settings.Default.BFDRoot;
            if (string.IsNullOrEmpty(root))
            {
                // Registry.GetValue gives null when the key is missing, and "as string" turns a
                // non-string value into null, so both cases reach the throw.
                root = Registry.GetValue(Settings.Default.ProgramDataRegistryKey, "ProgramData", null) as string;
            }

            if (string.IsNullOrEmpty(root))
            {
                // The exception carries the registry key name, not a path.
                throw new KeyNotFoundException(Settings.Default.ProgramDataRegistryKey);
            }

            return root;
        }

        public static string GetBFDLogsDir()
        {
            // CreateDirectory makes the Logs folder when it is missing and returns the existing
            // folder when it is present.
            return Directory.CreateDirectory(Path.Combine(GetBFDRoot(), "Logs")).FullName;
        }

        public static string ConfFilePath
        {
            // The path is recomputed on every access, so it can throw the same
            // KeyNotFoundException as GetBFDRoot.
            get { return Path.Combine(GetBFDRoot(), ConfFileName); }
        }

        /// <summary>
        /// Reads the configuration file. Throws KeyNotFoundException when there is none yet, and
        /// returns false when it holds no parameter.
        /// </summary>
        public bool Load()
        {
            string path = ConfFilePath;
            if (!File.Exists(path))
            {
                throw new KeyNotFoundException(path);
            }

            // The text is decoded with the configured encoding before parsing, so the
            // declaration's encoding attribute does not decide how the bytes are read.
            XDocument doc = XDocument.Parse(File.ReadAllText(path, Encoding.GetEncoding(Settings.Default.ConfFileEncode)));
            XElement licenses = doc.Root.Element(LicenseInfo.PLicenseRoot);
            // Licenses is replaced even when the parameter check below then fails; a file without
            // the licence element gives an empty list.
            Licenses = licenses != null ? LicenseInfo.GetLicenseList(licenses) : new List<LicenseInfo>();

            // Only a direct child of the root counts.
            XElement found = doc.Root.Element(ParamRoot);
            if (found == null)
            {
                Logger.Instance.Error(Resources.MsgErrActiveParameterNone);
                // On this path param keeps what it held before.
                return false;
            }

            param = found;
            return true;
        }

        public bool SaveConfiguration()
        {
            string path = ConfFilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // new XElement(param) copies the held element into the document, and the licence
            // element is rebuilt from Licenses on every save.
            var doc = new XDocument(XmlDEC, new XElement(PRoot,
                new XElement(LicenseInfo.PLicenseRoot, LicenseInfo.Serialize(Licenses)),
                new XElement(param)));
            // With append false the file is overwritten; IO errors propagate instead of giving a
            // false result.
            using (var writer = new StreamWriter(path, false, Encoding.GetEncoding(Settings.Default.ConfFileEncode)))
            {
                doc.Save(writer);
            }

            return true;
        }

        public IEnumerable<XElement> GetETLParam()
        {
            // Returns the held element itself, so changes made through it change what
            // SaveConfiguration writes.
            return new[] { param };
        }

        public bool TryGetExtraction(out Extraction et)
        {
            XElement xe = param.Element(PExtraction);
            // Each call builds a new object from the first matching child; when there is none, the
            // out value is null and the result is false.
            et = xe != null ? new Extraction(xe) : null;
            return et != null;
        }

        public bool TryGetTransformation(out Transformation trs)
        {
            XElement xe = param.Element(PTransformation);
            trs = xe != null ? new Transformation(xe) : null;
            return trs != null;
        }

        public bool TryGetLoading(out Loading ld)
        {
            XElement xe = param.Element(PLoading);
            ld = xe != null ? new Loading(xe) : null;
            return ld != null;
        }

        /// <summary>Puts the extraction, with the connection given, in place of the held one.</summary>
        public bool TrySetExtraction(ref Extraction et, DbConnectInfo conInfo)
        {
            // The caller's object is rebuilt from the serialized element so that it matches what
            // is stored; a call that reaches the end returns true.
            XElement xe = et.Serialize(conInfo);
            et = new Extraction(xe);
            Replace(xe);
            return true;
        }

        public bool TrySetTransformation(Transformation trs)
        {
            // This overload drops the rebuilt object, so the caller's variable keeps its own
            // instance.
            return TrySetTransformation(ref trs);
        }

        public bool TrySetTransformation(ref Transformation trs)
        {
            XElement xe = trs.Serialize();
            trs = new Transformation(xe);
            Replace(xe);
            return true;
        }

        public bool TrySetLoading(ref Loading ld, DbConnectInfo conInfo)
        {
            XElement xe = ld.Serialize(conInfo);
            ld = new Loading(xe);
            Replace(xe);
            return true;
        }

        /// <summary>Adds a licence key; false when the key is refused or already held.</summary>
        public bool ActivateLicenseKey(string licenseKey)
        {
            try
            {
                // Licenses changes only when Activate returns; other exception types propagate,
                // and the change is not written until SaveConfiguration.
                Licenses = LicenseInfo.Activate(Licenses, licenseKey);
                return true;
            }
            catch (Exception e) when (e is FormatException || e is DuplicateWaitObjectException)
            {
                Logger.Instance.Error(e.Message);
                return false;
            }
        }

        public LicenseInfo GetActiveLicense()
        {
            // LicenseInfo picks the active licence from an element serialized from the current
            // list, so activations that are not yet saved count; the result may be null.
            var active = LicenseInfo.GetActiveLicenseInfo(new XElement(LicenseInfo.PLicenseRoot, LicenseInfo.Serialize(Licenses)));
            if (active == null)
            {
                Logger.Instance.Warn(Resources.MsgErrActiveLicenseNone);
            }

            return active;
        }

        /// <summary>Keeps the elements in the order Extraction, Transformation, Loading.</summary>
        private void Replace(XElement xe)
        {
            // Any existing element of the same name is removed first, so each kind appears at most
            // once.
            param.Elements(xe.Name).Remove();
            param.Add(xe);
            // Only the three names survive the reordering. For children Loading, Extraction and a
            // new Transformation, the result is Extraction, Transformation, Loading, and a child
            // with any other name is dropped.
            var ordered = new[] { PExtraction, PTransformation, PLoading }.SelectMany(n => param.Elements(n)).ToList();
            param.RemoveNodes();
            param.Add(ordered);
        }
    }
}
