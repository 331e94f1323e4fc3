/*
 * Looks up the proxy that WinHTTP would use. It can resolve one per destination URL, through WPAD
 * auto-detection or a PAC file, or read the default WinHTTP configuration. The two per-URL methods
 * build auto-proxy options and share GetProxyForWin32API, which opens a session, asks for the
 * proxy and closes the session. Failures become Win32Exception carrying GetLastError.
 */
using System;
using System.ComponentModel;

namespace Win32Wrap.Net
{
    public static class Proxy
	{
        /// <summary>
        /// Returns info.lpszProxy as filled by WinHttpGetProxyForUrl. The session handle is closed
        /// in finally on both success and failure.
        /// </summary>
        public static string GetProxyForWin32API(string useragent, string destinationUrl, int accessType, Win32Api.WINHTTP_AUTOPROXY_OPTIONS proxyOptions)
		{
			IntPtr sessionHandle = IntPtr.Zero;

			try
			{
				sessionHandle = Win32Api.WinHttpOpen(useragent, accessType, Win32Api.WINHTTP_NO_PROXY_NAME, Win32Api.WINHTTP_NO_PROXY_BYPASS, 0);

				if (sessionHandle == IntPtr.Zero)
				{
					throw new Win32Exception(Win32Api.GetLastError());
				}
				Win32Api.WINHTTP_PROXY_INFO info = new Win32Api.WINHTTP_PROXY_INFO();

                if (!Win32Api.WinHttpGetProxyForUrl(sessionHandle, destinationUrl, ref proxyOptions, ref info))
                {
                    throw new Win32Exception(Win32Api.GetLastError());
                }

                return info.lpszProxy;
            }
			finally
			{
				if (sessionHandle != IntPtr.Zero)
				{
					Win32Api.WinHttpCloseHandle(sessionHandle);
				}
			}
		}

        public static string GetProxyForUrlUsingWPAD(string useragent, string destinationUrl)
        {
            // Detection tries DHCP and DNS A lookups and sends credentials if the script server
            // asks for them.
            Win32Api.WINHTTP_AUTOPROXY_OPTIONS proxyOptions = new Win32Api.WINHTTP_AUTOPROXY_OPTIONS
            {
                dwFlags = Win32Api.WINHTTP_AUTOPROXY_AUTO_DETECT,
                dwAutoDetectFlags = (Win32Api.WINHTTP_AUTO_DETECT_TYPE_DHCP | Win32Api.WINHTTP_AUTO_DETECT_TYPE_DNS_A),
                fAutoLoginIfChallenged = true
            };

            // The WPAD lookup passes access type 1 to WinHttpOpen, while the PAC lookup below
            // passes 0.
            return GetProxyForWin32API(useragent, destinationUrl, 1, proxyOptions);
        }

        public static string GetProxyForUrlUsingPac(string useragent, string destinationUrl, string pacUri)
        {
            Win32Api.WINHTTP_AUTOPROXY_OPTIONS proxyOptions = new Win32Api.WINHTTP_AUTOPROXY_OPTIONS
            {
                dwFlags = Win32Api.WINHTTP_AUTOPROXY_CONFIG_URL,
                dwAutoDetectFlags = (Win32Api.WINHTTP_AUTO_DETECT_TYPE_DHCP | Win32Api.WINHTTP_AUTO_DETECT_TYPE_DNS_A),
                lpszAutoConfigUrl = pacUri,
                fAutoLoginIfChallenged = true
            };

            return GetProxyForWin32API(useragent, destinationUrl, 0, proxyOptions);
        }

        /// <summary>
        /// Reads the stored default WinHTTP proxy setting; no URL is resolved.
        /// </summary>
        public static string GetProxyForConfigTool()
        {
            Win32Api.WINHTTP_PROXY_INFO info = new Win32Api.WINHTTP_PROXY_INFO();

            if (!Win32Api.WinHttpGetDefaultProxyConfiguration(ref info))
            {
                throw new Win32Exception(Win32Api.GetLastError());
            }

            return info.lpszProxy;
        }
    }
}
