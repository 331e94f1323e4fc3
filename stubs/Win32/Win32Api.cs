// Stand-in for the Windows WinHTTP functions (winhttp.dll) that Win32Wrap.Net.Proxy calls; this
// machine has no winhttp. The default proxy comes from the usual proxy environment variable, and
// automatic detection or a PAC file finds no proxy and fails as WinHTTP would.
using System;
using System.Collections.Generic;

namespace Win32Wrap
{
    public static class Win32Api
    {
        public const int WINHTTP_AUTOPROXY_AUTO_DETECT = 0x00000001;
        public const int WINHTTP_AUTOPROXY_CONFIG_URL = 0x00000002;
        public const int WINHTTP_AUTO_DETECT_TYPE_DHCP = 0x00000001;
        public const int WINHTTP_AUTO_DETECT_TYPE_DNS_A = 0x00000002;
        public const string WINHTTP_NO_PROXY_NAME = null;
        public const string WINHTTP_NO_PROXY_BYPASS = null;

        private const int WINHTTP_ACCESS_TYPE_NO_PROXY = 1;
        private const int WINHTTP_ACCESS_TYPE_NAMED_PROXY = 3;
        private const int ERROR_INVALID_HANDLE = 6;
        private const int ERROR_WINHTTP_UNABLE_TO_DOWNLOAD_SCRIPT = 12167;
        private const int ERROR_WINHTTP_AUTODETECTION_FAILED = 12180;

        private static readonly HashSet<IntPtr> Sessions = new HashSet<IntPtr>();
        private static int nextHandle;

        [ThreadStatic]
        private static int lastError;

        public struct WINHTTP_AUTOPROXY_OPTIONS
        {
            public int dwFlags;
            public int dwAutoDetectFlags;
            public string lpszAutoConfigUrl;
            public IntPtr lpvReserved;
            public int dwReserved;
            public bool fAutoLoginIfChallenged;
        }

        public struct WINHTTP_PROXY_INFO
        {
            public int dwAccessType;
            public string lpszProxy;
            public string lpszProxyBypass;
        }

        /// <summary>
        /// Returns only the last error that this class set on the calling thread, not the system's
        /// last error as the Windows function does.
        /// </summary>
        public static int GetLastError()
        {
            return lastError;
        }

        /// <summary>
        /// Always returns a new handle and ignores every argument, unlike WinHTTP, which can fail
        /// and return null.
        /// </summary>
        public static IntPtr WinHttpOpen(string pwszUserAgent, int dwAccessType, string pwszProxyName, string pwszProxyBypass, int dwFlags)
        {
            lock (Sessions)
            {
                var handle = new IntPtr(++nextHandle);
                Sessions.Add(handle);
                return handle;
            }
        }

        public static bool WinHttpCloseHandle(IntPtr hInternet)
        {
            lock (Sessions)
            {
                return Sessions.Remove(hInternet) || Fail(ERROR_INVALID_HANDLE);
            }
        }

        public static bool WinHttpGetProxyForUrl(IntPtr hSession, string lpcwszUrl, ref WINHTTP_AUTOPROXY_OPTIONS pAutoProxyOptions, ref WINHTTP_PROXY_INFO pProxyInfo)
        {
            lock (Sessions)
            {
                if (!Sessions.Contains(hSession))
                {
                    return Fail(ERROR_INVALID_HANDLE);
                }
            }

            // No WPAD server answers here and no PAC script can be run, so no proxy is found.
            return Fail((pAutoProxyOptions.dwFlags & WINHTTP_AUTOPROXY_CONFIG_URL) != 0
                ? ERROR_WINHTTP_UNABLE_TO_DOWNLOAD_SCRIPT
                : ERROR_WINHTTP_AUTODETECTION_FAILED);
        }

        /// <summary>
        /// Reads proxy environment variables, unlike WinHTTP, which reads the default proxy stored
        /// in the registry. The bypass list here comes only from the lowercase no_proxy variable.
        /// </summary>
        public static bool WinHttpGetDefaultProxyConfiguration(ref WINHTTP_PROXY_INFO pProxyInfo)
        {
            string proxy = null;
            foreach (var name in new[] { "https_proxy", "HTTPS_PROXY", "http_proxy", "HTTP_PROXY" })
            {
                proxy = Environment.GetEnvironmentVariable(name);
                if (!string.IsNullOrEmpty(proxy))
                {
                    break;
                }
            }

            if (string.IsNullOrEmpty(proxy))
            {
                pProxyInfo.dwAccessType = WINHTTP_ACCESS_TYPE_NO_PROXY;
                pProxyInfo.lpszProxy = null;
                return true;
            }

            // WinHTTP names the proxy as host:port without a scheme.
            Uri uri;
            pProxyInfo.dwAccessType = WINHTTP_ACCESS_TYPE_NAMED_PROXY;
            pProxyInfo.lpszProxy = Uri.TryCreate(proxy, UriKind.Absolute, out uri) ? uri.Host + ":" + uri.Port : proxy;
            pProxyInfo.lpszProxyBypass = Environment.GetEnvironmentVariable("no_proxy");
            return true;
        }

        private static bool Fail(int error)
        {
            lastError = error;
            return false;
        }
    }
}
