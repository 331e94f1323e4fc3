/*
 * Encrypts and decrypts short ASCII strings with the Windows CryptoAPI and returns the ciphertext
 * as Base64. Each public call opens a named key container and hashes a fixed passphrase with MD5.
 * It then derives a 128-bit RC4 session key from that hash and runs CryptEncrypt or CryptDecrypt.
 * Afterwards it destroys the key and hash and releases the context. The container name and
 * passphrase are constants, so every call derives the same key, and that is what lets Decrypt
 * reverse Encrypt.
 */
using BomHttps.Utils.Win32;
using System;
using System.Runtime.InteropServices;

namespace BomHttps.Crypt.BUS
{
    public static class Crypt
    {
        private static readonly string PRIRIMEX_AUTOUPDATE_CSP = "PririmexAutoUpdateCsp";
        private static readonly string PRIRIMEX_AUTOUPDATE_ENCRYPTKEY = "<ENCRYPTION_PASSPHRASE>";
        /// <summary>
        /// CryptDeriveKey takes the key size in bits from the upper 16 bits of its flags, and
        /// 0x0080 there is 128.
        /// </summary>
        private static readonly uint KEYLENGTH_128 = 0x00800000;

        /// <summary>
        /// Opens the named container on the enhanced RSA provider. If that fails with
        /// NTE_BAD_KEYSET, meaning the container does not exist yet, it creates the container with
        /// CRYPT_NEWKEYSET. Any other failure, or a failed create, throws Win32Exception with the
        /// error code in hex in its message. The caller owns the returned context and must release
        /// it.
        /// </summary>
        private static IntPtr GetKeyContainer(string name)
        {
            IntPtr hProv = IntPtr.Zero;

            if (!AdvApi32.CryptAcquireContext(ref hProv, name, AdvApi32.MS_ENHANCED_PROV, AdvApi32.PROV_RSA_FULL, 0))
            {
                //キーコンテナが存在しない場合は新規作成する
                if (Marshal.GetLastWin32Error() == ErrorCode.NTE_BAD_KEYSET)
                {
                    if (!AdvApi32.CryptAcquireContext(ref hProv, name, AdvApi32.MS_ENHANCED_PROV, AdvApi32.PROV_RSA_FULL, AdvApi32.CRYPT_NEWKEYSET))
                    {
                        throw new System.ComponentModel.Win32Exception(
                                string.Format("CryptAcquireContext(CRYPT_NEWKEYSET)の呼び出しに失敗しました。error=0x{0:X}",
                                                            Marshal.GetLastWin32Error()));
                    }
                }
                else
                {
                    throw new System.ComponentModel.Win32Exception(
                                    string.Format("CryptAcquireContextの呼び出しに失敗しました。error=0x{0:X}",
                                                            Marshal.GetLastWin32Error()));
                }
            }

            return hProv;
        }

        /// <summary>
        /// Creates an MD5 hash object in the given context and feeds it the ASCII bytes of text.
        /// The hash handle is returned still open because CryptDeriveKey needs it, and the caller
        /// destroys it after the key.
        /// </summary>
        private static IntPtr GetHashValue(IntPtr phProv, string text)
        {
            IntPtr hHash = IntPtr.Zero;
            if (!AdvApi32.CryptCreateHash(phProv, AdvApi32.CALG_MD5, IntPtr.Zero, 0, ref hHash))
            {
                throw new System.ComponentModel.Win32Exception(
                                    string.Format("CryptCreateHashの呼び出しに失敗しました。error=0x{0:X}",
                                                            Marshal.GetLastWin32Error()));
            }

            byte[] buf = System.Text.Encoding.ASCII.GetBytes(text);
            if (!AdvApi32.CryptHashData(hHash, buf, buf.Length, 0))
            {
                throw new System.ComponentModel.Win32Exception(
                                    string.Format("CryptHashDataの呼び出しに失敗しました。error=0x{0:X}",
                                                            Marshal.GetLastWin32Error()));
            }

            return hHash;
        }

        /// <summary>
        /// Derives an RC4 session key from the hash. The same hash gives the same key, so Encrypt
        /// and Decrypt end up with matching keys.
        /// </summary>
        private static IntPtr GetDeriveKey(IntPtr phProv, IntPtr phHash)
        {
            IntPtr hSessionKey = IntPtr.Zero;
            if (!AdvApi32.CryptDeriveKey(phProv, AdvApi32.CALG_RC4, phHash, KEYLENGTH_128, ref hSessionKey))
            {
                throw new System.ComponentModel.Win32Exception(
                                    string.Format("CryptDeriveKeyの呼び出しに失敗しました。error=0x{0:X}",
                                                            Marshal.GetLastWin32Error()));
            }

            return hSessionKey;
        }

        /// <summary>
        /// The order matters: the hash needs the context, and the key needs the hash. All three
        /// handles go back to the caller, which frees them.
        /// </summary>
        private static (IntPtr hProv, IntPtr phHash, IntPtr phSessionKey) EncryptKey()
        {
            //キーコンテナ取得
            IntPtr phProv = GetKeyContainer(PRIRIMEX_AUTOUPDATE_CSP);
            //ハッシュ取得
            IntPtr phHash = GetHashValue(phProv, PRIRIMEX_AUTOUPDATE_ENCRYPTKEY);
            //デリバイスキーの取得
            IntPtr phSessionKey = GetDeriveKey(phProv, phHash);

            return (phProv, phHash, phSessionKey);
        }

        public static string Encrypt(string plain)
        {
            IntPtr phProv = IntPtr.Zero;
            IntPtr phHash = IntPtr.Zero;
            IntPtr phSessionKey = IntPtr.Zero;

            try
            {
                (phProv, phHash, phSessionKey) = EncryptKey();

                //暗号化対象文字列のバイト配列作成
                byte[] plain_buf = System.Text.Encoding.ASCII.GetBytes(plain);
                //暗号化後の出力バッファを作成
                byte[] encText = new byte[plain.Length * 2 * 2];
                // Characters outside ASCII become '?', so they do not round-trip. The plain bytes
                // are copied into a buffer four times the character count and encrypted in place,
                // and len starts at the plain byte count. RC4 is a stream cipher, so len stays the
                // same: for "abc", 3 bytes go into a 12-byte buffer and come back as 4 Base64
                // characters.
                uint len = (uint)plain_buf.Length;

                Buffer.BlockCopy(plain_buf, 0, encText, 0, plain_buf.Length);

                if (!AdvApi32.CryptEncrypt(phSessionKey, IntPtr.Zero, 1, 0, encText, ref len, (uint)encText.Length))
                {
                    throw new System.ComponentModel.Win32Exception(
                                        string.Format("CryptEncryptの呼び出しに失敗しました。error=0x{0:X}",
                                                                Marshal.GetLastWin32Error()));
                }
                // Only the first len bytes are encoded; the rest of the buffer is unused.
                return Convert.ToBase64String(encText, 0, (int)len);
            }
            finally
            {
                // Handles that EncryptKey assigned are freed in reverse order of acquisition: the
                // key, then the hash, then the context they belong to.
                if (phSessionKey != IntPtr.Zero)
                {
                    AdvApi32.CryptDestroyKey(phSessionKey);
                }

                if (phHash != IntPtr.Zero)
                {
                    AdvApi32.CryptDestroyHash(phHash);
                }

                if (phProv != IntPtr.Zero)
                {
                    AdvApi32.CryptReleaseContext(phProv, 0);
                }
            }
        }

        public static string Decrypt(string encText)
        {
            IntPtr phProv = IntPtr.Zero;
            IntPtr phHash = IntPtr.Zero;
            IntPtr phSessionKey = IntPtr.Zero;

            try
            {
                (phProv, phHash, phSessionKey) = EncryptKey();

                //暗号化文字列のバイト配列取得
                byte[] encData = Convert.FromBase64String(encText);
                // Input that is not valid Base64 throws FormatException before this point, and the
                // finally block still runs. Decryption is done in place: length starts at the
                // ciphertext size and is updated to the plaintext size.
                uint length = (uint)encData.Length;
                //セッションキーで復号化する
                if (!AdvApi32.CryptDecrypt(phSessionKey, IntPtr.Zero, true, 0, encData, ref length))
                {
                    throw new System.ComponentModel.Win32Exception(
                                        string.Format("CryptDecryptの呼び出しに失敗しました。error=0x{0:X}",
                                                                Marshal.GetLastWin32Error()));
                }

                //平文文字列を返却
                return System.Text.Encoding.ASCII.GetString(encData, 0, (int)length);
            }
            finally
            {
                if (phSessionKey != IntPtr.Zero)
                {
                    AdvApi32.CryptDestroyKey(phSessionKey);
                }

                if (phHash != IntPtr.Zero)
                {
                    AdvApi32.CryptDestroyHash(phHash);
                }

                if (phProv != IntPtr.Zero)
                {
                    AdvApi32.CryptReleaseContext(phProv, 0);
                }
            }
        }
    }
}
