// Stand-in for the Windows CryptoAPI functions (advapi32.dll) that BomHttps.Crypt.BUS.Crypt calls;
// this machine has no advapi32. As the enhanced provider does, an MD5 hash of the passphrase gives
// a 128-bit RC4 key, which encrypts and decrypts in place.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace BomHttps.Utils.Win32
{
    public static class AdvApi32
    {
        public const string MS_ENHANCED_PROV = "Microsoft Enhanced Cryptographic Provider v1.0";
        public const uint PROV_RSA_FULL = 1;
        public const uint CRYPT_NEWKEYSET = 0x00000008;
        public const uint CALG_MD5 = 0x00008003;
        public const uint CALG_RC4 = 0x00006801;

        private static readonly Dictionary<IntPtr, object> Handles = new Dictionary<IntPtr, object>();
        private static int nextHandle;

        /// <summary>
        /// Always succeeds with a new handle and ignores the provider, type and flags. The Windows
        /// function can fail, for example when the named key container does not exist and
        /// CRYPT_NEWKEYSET is not given.
        /// </summary>
        public static bool CryptAcquireContext(ref IntPtr hProv, string pszContainer, string pszProvider, uint dwProvType, uint dwFlags)
        {
            hProv = Add(pszContainer ?? string.Empty);
            return true;
        }

        public static bool CryptCreateHash(IntPtr hProv, uint algId, IntPtr hKey, uint dwFlags, ref IntPtr phHash)
        {
            if (algId != CALG_MD5 || !(Get(hProv) is string))
            {
                return false;
            }

            phHash = Add(new MemoryStream());
            return true;
        }

        public static bool CryptHashData(IntPtr hHash, byte[] pbData, int dwDataLen, uint dwFlags)
        {
            var data = Get(hHash) as MemoryStream;
            if (data == null)
            {
                return false;
            }

            data.Write(pbData, 0, dwDataLen);
            return true;
        }

        public static bool CryptDeriveKey(IntPtr hProv, uint algid, IntPtr hBaseData, uint dwFlags, ref IntPtr phKey)
        {
            var data = Get(hBaseData) as MemoryStream;
            if (algid != CALG_RC4 || data == null)
            {
                return false;
            }

            // The key length sits in the upper 16 bits of the flags, in bits.
            int keyBytes = (int)(dwFlags >> 16) / 8;
            byte[] key = new byte[keyBytes];
            using (var md5 = MD5.Create())
            {
                Buffer.BlockCopy(md5.ComputeHash(data.ToArray()), 0, key, 0, Math.Min(keyBytes, 16));
            }

            phKey = Add(key);
            return true;
        }

        /// <summary>
        /// Each call starts the RC4 key stream afresh from the key, and the hash handle is ignored.
        /// In Windows an RC4 key keeps its stream state from one call to the next until a call is
        /// made with final set.
        /// </summary>
        public static bool CryptEncrypt(IntPtr hKey, IntPtr hHash, int final, uint dwFlags, byte[] pbData, ref uint pdwDataLen, uint dwBufLen)
        {
            return pdwDataLen <= dwBufLen && Rc4(hKey, pbData, pdwDataLen);
        }

        public static bool CryptDecrypt(IntPtr hKey, IntPtr hHash, bool final, uint dwFlags, byte[] pbData, ref uint pdwDataLen)
        {
            return Rc4(hKey, pbData, pdwDataLen);
        }

        public static bool CryptDestroyKey(IntPtr hKey)
        {
            return Remove(hKey);
        }

        public static bool CryptDestroyHash(IntPtr hHash)
        {
            return Remove(hHash);
        }

        public static bool CryptReleaseContext(IntPtr hProv, uint dwFlags)
        {
            return Remove(hProv);
        }

        private static bool Rc4(IntPtr hKey, byte[] data, uint length)
        {
            var key = Get(hKey) as byte[];
            if (key == null || key.Length == 0)
            {
                return false;
            }

            byte[] s = new byte[256];
            for (int i = 0; i < 256; i++)
            {
                s[i] = (byte)i;
            }

            for (int i = 0, j = 0; i < 256; i++)
            {
                j = (j + s[i] + key[i % key.Length]) & 0xFF;
                byte t = s[i]; s[i] = s[j]; s[j] = t;
            }

            for (int n = 0, i = 0, j = 0; n < length; n++)
            {
                i = (i + 1) & 0xFF;
                j = (j + s[i]) & 0xFF;
                byte t = s[i]; s[i] = s[j]; s[j] = t;
                data[n] ^= s[(s[i] + s[j]) & 0xFF];
            }

            return true;
        }

        private static IntPtr Add(object value)
        {
            lock (Handles)
            {
                var handle = new IntPtr(++nextHandle);
                Handles.Add(handle, value);
                return handle;
            }
        }

        private static object Get(IntPtr handle)
        {
            lock (Handles)
            {
                object value;
                return Handles.TryGetValue(handle, out value) ? value : null;
            }
        }

        private static bool Remove(IntPtr handle)
        {
            lock (Handles)
            {
                return Handles.Remove(handle);
            }
        }
    }
}
