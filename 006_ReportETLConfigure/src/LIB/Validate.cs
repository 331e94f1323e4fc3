/*
 * Checks user-entered host names, host:port pairs, SQL Server names, ports and instance IDs.
 * ValidateUtil.HostPortParse splits off a port after a bracketed IPv6 address or a single colon.
 * CheckHostName rejects any input that has a port and classifies the rest as IPv4, IPv6 or a DNS
 * name through IPAddress.TryParse and IsDomainAddress. CheckHostNameForBom, which
 * IsValidateServerPort uses, also requires IPv6 addresses to be bracketed.
 */
using System;
using System.Net;
using System.Linq;
using System.Text.RegularExpressions;

namespace ReportETLConfigure.LIB
{
    public class Validate
    {
        public static UriHostNameType CheckHostName(string name)
        {
            if (name == null || name.Length <= 0)
            {
                return UriHostNameType.Unknown;
            }
            string host;
            string strPort;
            bool isPortCheck;
            ValidateUtil.HostPortParse(name, out host, out strPort, out isPortCheck);
            // A name with a port, such as "db01:1433", is Unknown here. An unbracketed IPv6
            // address such as "fe80::1" splits into more than two parts, so it is not treated as
            // having a port.
            if (isPortCheck)
            {
                return UriHostNameType.Unknown;
            }

            UriHostNameType hostType = UriHostNameType.Unknown;
            IPAddress iPAddress;
            if (IPAddress.TryParse(name, out iPAddress))
            {
                switch (iPAddress.AddressFamily)
                {
                    case  System.Net.Sockets.AddressFamily.InterNetwork:
                        hostType = UriHostNameType.IPv4;
                        break;
                    case System.Net.Sockets.AddressFamily.InterNetworkV6:
                        hostType = UriHostNameType.IPv6;
                        break;
                }
            }
            else
            {
                if(IsDomainAddress(name))
                {
                    hostType = UriHostNameType.Dns;
                }
            }

            return hostType;
        }


        /// <summary>
        /// Accepts dot-separated labels of letters, digits, '-' and '_', each starting with a
        /// letter or digit and at most 63 characters long. A trailing dot is allowed, so
        /// "srv.local." passes, while ".srv" and "a..b" fail. Char.IsLetterOrDigit also accepts
        /// non-ASCII letters.
        /// </summary>
        internal static bool IsDomainAddress(string name)
        {
            int end = name.Length;
            int labelSize = 0; // Size of the current label
            int i = 0;

            for(i=0;i<end;++i) {
                char c = name[i];

                if (labelSize == 0) //first char of label must be letter or digit
                {
                    if (!Char.IsLetterOrDigit(c))
                        return false;
                }
                else if (c == '.')
                {
                    if(i+1 < end && name[i+1] == '.')
                    {
                        return false;
                    }

                    labelSize = 0;
                    continue; // While hostname's label doesn't allow '.' it does allow end of string, where
                    // we may find an additional '.'. Thats why we check for dnsAddress length
                }
                else if (!Char.IsLetterOrDigit(c) && c != '-' && c != '_') //an invalid character is met
                {
                    return false;
                }
                // The first character of a label is counted as well, so a label fails on its 64th
                // character.
                if (++labelSize == 64) //label is longer then 63 chars
                {
                    return false;
                }

            }
            return true;
        }

        public static UriHostNameType CheckHostNameForBom(string name)
        {
            UriHostNameType result = CheckHostName(name);
            if(result == UriHostNameType.IPv6)
            {
                // "[::1]" stays IPv6, while "::1" becomes Unknown.
                if(name[0] != '[')
                {
                    result = UriHostNameType.Unknown;
                }
            }
            return result;
        }

        public static bool IsPortRange(string strPort)
        {
            int port;
            return ((int.TryParse(strPort, out port))&&(IsPortRange(port)));
        }

        public static bool IsPortRange(int port)
        {
            if(port < 0 || 65535 < port)
            {
                return false;
            }

            return true;
        }

        public static bool IsWellKnownPort(int port, int defaultPort)
        {
            return IsWellKnownPort(port, new int[]{ defaultPort});
        }

        /// <summary>
        /// Returns false only when the port lies between 0 and 1023 and is not one of defaultPorts.
        /// With defaults {80}, ports 80 and 8080 give true and 21 gives false.
        /// </summary>
        public static bool IsWellKnownPort(int port, int[] defaultPorts)
        {
                if(!defaultPorts.Contains(port))
                {
                    if((ValidateUtil.WELL_KNOWN_START <= port)&&(port <= ValidateUtil.WELL_KNOWN_END))
                    {
                        return false;
                    }
                }
            return true;
        }

        public static bool IsInstanceID(string instanceId)
        {
            // The * lets an empty string match; a null argument throws from IsMatch.
            var reg = new Regex("^[a-zA-Z0-9\\-_]*$");
            return reg.IsMatch(instanceId);
        }

        public static bool IsValidateServerPort(string hostport)
        {
            string host;
            string strPort;
            bool isPortCheck;
            ValidateUtil.HostPortParse(hostport, out host, out strPort, out isPortCheck);
            // A host that the parser leaves empty, as for "[::1" with no closing bracket, is
            // Unknown and fails here.
            if (CheckHostNameForBom(host) == UriHostNameType.Unknown)
            {
                return false;
            }

            // The port is range-checked only when one was given; "host:" yields an empty port and
            // fails.
            if(isPortCheck && !IsPortRange(strPort))
            {
                return false;
            }

            return true;
        }


        public static bool IsValidateSQLServer(string sqlserver)
        {
            string address = sqlserver;
            // For "srv\inst", only "srv" is checked as a host, and a trailing backslash with no
            // instance name fails. CheckHostName is used here, so an unbracketed IPv6 address is
            // accepted.
            int indexOfBackslash = sqlserver.IndexOf("\\");
            if (0 <= indexOfBackslash)
    	    {
                address = sqlserver.Substring(0, indexOfBackslash);
                if ((sqlserver.Substring(indexOfBackslash + 1)).Length <= 0)
                {
                    return false;
                }
    	    }

            if (CheckHostName(address) == UriHostNameType.Unknown)
            {
                return false;
            }

            return true;
        }


        internal class ValidateUtil
        {
            public static readonly int WELL_KNOWN_START = 0;
            public static readonly int WELL_KNOWN_END   = 1023;

            public static void HostPortParse(string hostport, out string host, out string port, out bool isPortCheck)
            {
                // With a '[', the host runs from the start of the text through the first ']', and
                // a port is taken only after "]:". For example, "[fe80::1]:1433" gives host
                // "[fe80::1]" and port "1433". Without a '[', exactly one colon splits host from
                // port; any other number of colons keeps the whole text as the host, with no port.
                int pos = hostport.IndexOf("[");
                host = "";
                port = "";
                isPortCheck = false;
                if (pos == -1)
                {
                    string[] hostportsplit = hostport.Split(':');
        			if (hostportsplit.Length == 2)
        			{
        				host = hostportsplit[0];
        				port = hostportsplit[1];
                        isPortCheck = true;
        			}
        			else
        			{
        				host = hostport;
                        isPortCheck = false;
        			}
                }
                else
                {
                    int pos2 = hostport.IndexOf("]");
                    if (0 < pos2)
                    {
                        host = hostport.Substring(0, pos2 + 1);
                        isPortCheck = false;

                        int pos3 = hostport.IndexOf("]:");
                        if (0 < pos3)
                        {
                            port = hostport.Substring(pos3 + 2);
                            isPortCheck = true;
                        }
                    }
                }
            }
            public static void HostPortParse(string hostport, out string host, out string port)
            {
                port    = "";
                bool isPortCheck;
                HostPortParse(hostport, out host, out port, out isPortCheck);
                int temp = 0;
                // A port that is present but not an integer is cleared, so callers get an empty
                // port instead of the bad text.
                if (isPortCheck && !int.TryParse(port, out temp))
                {
                    port = "";
                }
            }
        }
    }
}
