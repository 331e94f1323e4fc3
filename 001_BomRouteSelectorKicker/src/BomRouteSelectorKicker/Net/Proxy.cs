/*
 * Static helpers that find a proxy for a destination through a PAC script, WPAD discovery, the
 * config tool or an IE user's registry settings, and that attach credentials to a WebProxy. Each
 * lookup catches its source's failure, writes a message to the console and returns null, so
 * callers must handle null. The lookups wrap the returned proxy text in a new WebProxy.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using Microsoft.Win32;
using Win32Wrap.Net;

namespace BomRouteSelectorKicker.Net
{
    internal static class Proxy
    {
        public enum AuthType
        {
            BASIC = 0,
            NTLM,
        }

        /// <summary>
        /// Passed as the user agent to the PAC and WPAD lookups.
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1310:Field names should not contain underscore", Justification = "アンダースコア付きでもよい")]
        private const string USER_AGENT = "BomRouteSelectorKicker/1.0";

        public static Uri BuildUri(string host, int port)
        {
            var uri = new UriBuilder(host);
            uri.Port = port;
            return uri.Uri;
        }

        public static WebProxy GenerateProxy(string host, int port)
        {
            return new WebProxy(BuildUri(host, port), false)
            {
                UseDefaultCredentials = false,
            };
        }

        /// <summary>
        /// CreateCredential returns null for an empty user, which hands control to the fallback in
        /// the overload below.
        /// </summary>
        public static WebProxy NtlmAuth(WebProxy proxy, string user, string password, string domain = "")
        {
            return NtlmAuth(proxy, CreateCredential(user, password, domain));
        }

        public static WebProxy NtlmAuth(WebProxy proxy, NetworkCredential credential)
        {
            // With no credential given, uses DefaultCredentials when it is a NetworkCredential.
            // Otherwise the proxy's credentials are cleared.
            var cred = (credential ?? (CredentialCache.DefaultCredentials as NetworkCredential));
            if (cred != null)
            {
                // The same credential is registered for the proxy address under several schemes,
                // so whichever scheme the proxy challenges with finds a match.
                proxy.Credentials = new CredentialCache
                {
                    { proxy.Address, "NTLM", cred },
                    { proxy.Address, "Digest", cred },
                    { proxy.Address, "Negotiate", cred },
                    { proxy.Address, "Kerberos", cred },
                    { proxy.Address, "BASIC", cred },
                };
            }
            else
            {
                proxy.Credentials = null;
            }

            return proxy;
        }

        public static WebProxy BasicAuth(WebProxy proxy, string user, string password, string domain = "")
        {
            return BasicAuth(proxy, CreateCredential(user, password, domain));
        }

        /// <summary>
        /// Same fallback as NtlmAuth, but only the BASIC scheme is registered.
        /// </summary>
        public static WebProxy BasicAuth(WebProxy proxy, NetworkCredential credential)
        {
            var cred = (credential ?? (CredentialCache.DefaultCredentials as NetworkCredential));
            if (cred != null)
            {
                proxy.Credentials = new CredentialCache
                {
                    { proxy.Address, "BASIC", cred },
                };
            }
            else
            {
                proxy.Credentials = null;
            }

            return proxy;
        }

        /// <summary>
        /// The PAC URL is passed last, after the user agent and the destination.
        /// </summary>
        public static IWebProxy ProxyForUrlUsingPac(string pacUrl, string destUrl)
        {
            try
            {
                return new WebProxy(Win32Wrap.Net.Proxy.GetProxyForUrlUsingPac(USER_AGENT, destUrl, pacUrl));
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                Console.WriteLine("プロキシ取得(PAC)に失敗しました。(" + e.Message + ")");
            }

            return null;
        }

        public static IWebProxy ProxyForIEUser(string userSID)
        {
            // Registry.GetValue gives null when the key is absent and the supplied "" when the
            // value is absent, and both end at the check below.
            string proxyStr = (string)Registry.GetValue(@"HKEY_USERS\" + userSID + @"\Software\Microsoft\Windows\CurrentVersion\Internet Settings", "ProxyServer", "");
            if (string.IsNullOrEmpty(proxyStr))
            {
                Console.WriteLine("プロキシ取得(IEレジストリ)に失敗しました。(レジストリキーが存在しないか、プロキシ情報が存在しませんでした。)");
                return null;
            }

            // A list of proxies by protocol ("http=host:port;https=host:port") gives the one for
            // https, which the sends use.
            foreach (string entry in proxyStr.Split(';'))
            {
                if (entry.StartsWith("https=", StringComparison.OrdinalIgnoreCase))
                {
                    // The last "https=" entry wins, so "http=a:80;https=b:8443" gives "b:8443".
                    // Without one, the whole string is kept.
                    proxyStr = entry.Substring("https=".Length);
                }
            }

            try
            {
                // Text that WebProxy cannot parse as an address is logged and yields null.
                return new WebProxy(proxyStr);
            }
            catch (UriFormatException e)
            {
                Console.WriteLine("プロキシ取得(IEレジストリ)に失敗しました。(" + e.Message + ")");
            }

            return null;
        }

        /// <summary>
        /// Discovers the proxy for destUrl automatically, through the Win32Wrap helper.
        /// </summary>
        public static IWebProxy WPADProxy(string destUrl)
        {
            try
            {
                return new WebProxy(Win32Wrap.Net.Proxy.GetProxyForUrlUsingWPAD(USER_AGENT, destUrl));
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                Console.WriteLine("プロキシ取得(WPAD)に失敗しました。(" + e.Message + ")");
            }

            return null;
        }

        public static IWebProxy ConfigToolProxy()
        {
            try
            {
                return new WebProxy(Win32Wrap.Net.Proxy.GetProxyForConfigTool());
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                Console.WriteLine("プロキシ取得(Config Tool)に失敗しました。(" + e.Message + ")");
            }

            return null;
        }

        /// <summary>
        /// Returns null when the user is empty, whatever the password. The domain is set only when
        /// it is given.
        /// </summary>
        private static NetworkCredential CreateCredential(string user, string password, string domain = "")
        {
            NetworkCredential nc = null;
            if (!string.IsNullOrEmpty(user))
            {
                nc = new NetworkCredential(user, password);
                if (!string.IsNullOrEmpty(domain))
                {
                    nc.Domain = domain;
                }
            }

            return nc;
        }
    }
}
