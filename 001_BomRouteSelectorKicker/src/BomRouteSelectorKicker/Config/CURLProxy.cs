/*
 * Turns the proxy settings of a BomIMailHttps into curl argument text, one string per proxy source
 * that yields an address. Each string is a "--proxy" line followed by the shared authentication
 * lines, and every line ends in CRLF. Build asks the sources in a fixed order: WPAD, config tool,
 * IE registry, PAC, then the manual address, so callers get candidates in that order. A source
 * that fails or finds no address adds nothing, so the list may be empty.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net;

namespace BomRouteSelectorKicker.Config
{
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "CURL", Justification = "プログラム名なので大文字")]
    public class CURLProxy
    {
        private readonly BomIMailHttps _bomIMailHttps;

        public CURLProxy(BomIMailHttps bomIMailHttps)
        {
            _bomIMailHttps = bomIMailHttps;
        }

        private CURLProxy()
        {
        }

        /// <summary>
        /// With getAllProxy false, only WPAD and PAC are consulted, and each only when enabled.
        /// </summary>
        public List<string> Build(string destUrl, bool getAllProxy = true)
        {
            List<string> proxyStrings = new List<string>();
            string url = "https://" + destUrl;
            // Built once and appended to every entry, so all candidates carry the same
            // credentials.
            string authString = this.BuildAuthString();

            System.Action<string> appendProxy = delegate(string proxy)
            {
                if (!string.IsNullOrEmpty(proxy))
                {
                    proxyStrings.Add(proxy + authString);
                }
            };

            if (_bomIMailHttps.ProxyAutoDetect)
            {
                appendProxy(this.BuildWPAD(url));
            }

            if (getAllProxy && _bomIMailHttps.ProxyConfigTool)
            {
                appendProxy(this.BuildConfigTool());
            }

            if (getAllProxy && _bomIMailHttps.ProxyIEConfig)
            {
                appendProxy(this.BuildIEConfig());
            }

            if (_bomIMailHttps.ProxyPAC)
            {
                appendProxy(this.BuildPAC(url));
            }

            if (getAllProxy && !string.IsNullOrEmpty(_bomIMailHttps.ProxyServerAddr))
            {
                appendProxy(this.BuildManual());
            }

            return proxyStrings;
        }

        /// <summary>
        /// The port is appended unchecked when set, so "proxy.local" and "8080" give "--proxy
        /// proxy.local:8080" plus CRLF.
        /// </summary>
        private string BuildManual()
        {
            string cmdLine = string.Empty;
            cmdLine += "--proxy " + _bomIMailHttps.ProxyServerAddr;
            if (!string.IsNullOrEmpty(_bomIMailHttps.ProxyServerPort))
            {
                cmdLine += ":" + _bomIMailHttps.ProxyServerPort;
            }

            cmdLine += "\r\n";
            return cmdLine;
        }

        private string WebProxyToCmdLine(WebProxy proxy)
        {
            if (proxy == null || proxy.Address == null)
            {
                return string.Empty;
            }

            var addr = proxy.Address;
            string cmdLine = "--proxy " + addr.Host;
            if (addr.Port != 0)
            {
                cmdLine += string.Format(":{0}", addr.Port);
            }

            cmdLine += "\r\n";
            return cmdLine;
        }

        private string BuildWPAD(string destUrl)
        {
            // The Net.Proxy lookups return a WebProxy or null, so the cast holds and null flows on
            // to WebProxyToCmdLine.
            var result = (WebProxy)Net.Proxy.WPADProxy(destUrl);
            return this.WebProxyToCmdLine(result);
        }

        private string BuildConfigTool()
        {
            var result = (WebProxy)Net.Proxy.ConfigToolProxy();
            return this.WebProxyToCmdLine(result);
        }

        private string BuildIEConfig()
        {
            var result = (WebProxy)Net.Proxy.ProxyForIEUser(_bomIMailHttps.ProxyIEConfigUserSID);
            return this.WebProxyToCmdLine(result);
        }

        private string BuildPAC(string destUrl)
        {
            var result = (WebProxy)Net.Proxy.ProxyForUrlUsingPac(_bomIMailHttps.ProxyPACFileURL.ToString(), destUrl);
            return this.WebProxyToCmdLine(result);
        }

        /// <summary>
        /// With NTLM on, user "u" and password "p", the result is "--proxy-ntlm" CRLF "--proxy-user
        /// u:p" CRLF. The password is already decrypted by ProxyServerPassword and is only added
        /// when a user is set.
        /// </summary>
        private string BuildAuthString()
        {
            string authString = string.Empty;
            if (this._bomIMailHttps.IsProxyNTLMAuth)
            {
                authString += "--proxy-ntlm\r\n";
            }

            if (!string.IsNullOrEmpty(this._bomIMailHttps.ProxyServerUser))
            {
                authString += "--proxy-user " + _bomIMailHttps.ProxyServerUser;
                if (!string.IsNullOrEmpty(this._bomIMailHttps.ProxyServerPassword))
                {
                    authString += ":" + _bomIMailHttps.ProxyServerPassword;
                }

                authString += "\r\n";
            }

            return authString;
        }
    }
}
