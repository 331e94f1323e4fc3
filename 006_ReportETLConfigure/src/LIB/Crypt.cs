/*
 * Encrypts ASCII strings with RC2 and returns Base64 text, and Decrypt reverses that. The
 * constructor derives the RC2 key and IV from MD5 hashes of two fixed strings, so every instance
 * has the same key and IV, and text encrypted by one instance decrypts in any other. Encrypt and
 * Decrypt report any failure as null instead of throwing.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace ReportETLConfigure.LIB
{
    public class Crypt
    {
        private const string CRYPT_KEY = "CRYPT_KEY_PLACEHOLDER";
        private string cryptKey;
        private MD5CryptoServiceProvider md5;
        private RC2CryptoServiceProvider rc2;

        public Crypt()
        {
            this.cryptKey = CRYPT_KEY;
            this.md5 = new MD5CryptoServiceProvider();
            this.rc2 = new RC2CryptoServiceProvider();

            // MD5 yields 16 bytes, so the RC2 key is 128 bits.
            byte[] key = GetHashMD5(cryptKey);
            this.rc2.Key = key;
            byte[] iv = GetHashMD5("IV_SEED_PLACEHOLDER");
            // The RC2 IV is one block long, so the 16-byte hash is cut down to its first
            // rc2.IV.Length bytes; assigning the whole hash to IV would throw.
            Array.Resize(ref iv, rc2.IV.Length);
            rc2.IV = iv;
        }

        ~Crypt()
        {
        }

        public byte[] GetHashMD5(string key)
        {
            byte[] bs = Encoding.ASCII.GetBytes(key);

            return md5.ComputeHash(bs);
        }

        public string Encrypt(string orgString)
        {

            try
            {
                // Characters outside ASCII become '?' here and do not survive a round trip; a null
                // input throws and comes back as null.
                byte[] b = System.Text.Encoding.ASCII.GetBytes(orgString);
                //暗号化する
                ICryptoTransform ict = rc2.CreateEncryptor();
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, ict,
                    CryptoStreamMode.Write);
                cs.Write(b, 0, b.Length);
                // Closing the CryptoStream flushes the final padded block into ms, so ToArray must
                // come after it.
                cs.Close();
                byte[] bsCrypt = ms.ToArray();
                ms.Close();
                return System.Convert.ToBase64String(bsCrypt);
            }
            catch
            {
                return null;
            }
        }

        public string Decrypt(string cryptString)
        {

            if (cryptString == null || cryptString.Length == 0)
            {
                return null;
            }

            try
            {
                // Text that is not valid Base64 throws here and yields null through the catch
                // below.
                byte[] b = System.Convert.FromBase64String(cryptString);
                //複合化する
                ICryptoTransform ict = rc2.CreateDecryptor();
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, ict,
                    CryptoStreamMode.Write);
                cs.Write(b, 0, b.Length);
                cs.Close();
                byte[] bsCrypt = ms.ToArray();
                ms.Close();

                return System.Text.Encoding.ASCII.GetString(bsCrypt);
            }
            catch
            {
                return null;
            }
        }

    }
}
