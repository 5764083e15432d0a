using System;
using System.Text;
using System.Security.Cryptography;

namespace Zalvito
{
    public static class Cryptography
    {
        public static string GetRandomCode(int len)
        {
            // A length of zero or less gives an empty string, not an error.
            if (len <= 0) return "";
            RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
            byte[] r = new byte[len];
            rng.GetBytes(r);
            StringBuilder sb = new StringBuilder();
            foreach (byte b in r)
            {
                // One hex digit per random byte. Since 256 is a multiple of 16, every digit is
                // equally likely. A len of 8 gives 8 characters.
                sb.Append((b % 16).ToString("X"));
            }
            return sb.ToString();
        }

        public static string GetRandomNumCode(int len)
        {
            if (len <= 0) return "";
            RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
            byte[] r = new byte[len];
            rng.GetBytes(r);
            StringBuilder sb = new StringBuilder();
            foreach (byte b in r)
            {
                // 256 is not a multiple of 10, so digits 0 to 5 come from 26 byte values each and
                // digits 6 to 9 from 25.
                sb.Append((b % 10).ToString());
            }
            return sb.ToString();
        }

        public static string EncryptSHA256(string instr)
        {
            return EncryptSHA256(instr, Encoding.UTF8);
        }

        public static string EncryptSHA256(string instr, Encoding bytesEncoding)
        {
            // Gives 64 uppercase hex characters with the dashes removed.
            return BitConverter.ToString(EncryptSHA256ToBytes(instr, bytesEncoding)).ToUpper().Replace("-", "");
        }

        public static byte[] EncryptSHA256ToBytes(string instr, Encoding bytesEncoding)
        {
            // A null input throws here, while the SHA1 and MD5 helpers return null or an empty
            // string instead.
            if (instr == null)
                throw new ArgumentNullException("instr", "指令文本不能为空");

            try
            {
                var tmp = bytesEncoding.GetBytes(instr);
                using (var sha = new SHA256Managed())
                {
                    tmp = sha.ComputeHash(tmp);
                    return tmp;
                }
            }
            catch
            {
                // Any failure, such as a null encoding, is rethrown as a plain Exception without
                // the original attached.
                throw new Exception("转换字符串失败");
            }
        }

        public static string EncryptSHA(string instr)
        {
            return EncryptSHA(instr, Encoding.UTF8);
        }

        public static string EncryptSHA(string instr, Encoding bytesEncoding)
        {
            try
            {
                return BitConverter.ToString(EncryptSHAToBytes(instr, bytesEncoding)).ToUpper().Replace("-", "");
            }
            catch
            {
                // Null input ends here as an empty string: the byte method returns null, and
                // BitConverter.ToString(null) throws.
                return "";
            }
        }

        public static byte[] EncryptSHAToBytes(string instr, Encoding bytesEncoding)
        {
            SHA1Managed sha1 = null;
            try
            {
                var tmp = bytesEncoding.GetBytes(instr);
                sha1 = new SHA1Managed();
                tmp = sha1.ComputeHash(tmp);
                return tmp;
            }
            catch 
            {
                // Failures, including null input or a null encoding, return null instead of
                // throwing.
                return null;
            }
            finally
            {
                // The hash object is cleared on every path, including the error path.
                if (sha1 != null) sha1.Clear();
            }
        }

        public static string EncryptMD5(string instr)
        {
            return EncryptMD5(instr, Encoding.UTF8);
        }

        public static string EncryptMD5(string instr, Encoding bytesEncoding)
        {
            try
            {
                // Gives 32 uppercase hex characters on success and an empty string on failure.
                return BitConverter.ToString(EncryptMD5ToBytes(instr, bytesEncoding)).ToUpper().Replace("-", "");
            }
            catch
            {
                return "";
            }
        }

        public static byte[] EncryptMD5ToBytes(string instr, Encoding bytesEncoding)
        {
            MD5CryptoServiceProvider md5 = null;
            try
            {
                var tmp = bytesEncoding.GetBytes(instr);
                md5 = new MD5CryptoServiceProvider();
                tmp = md5.ComputeHash(tmp);
                return tmp;
            }
            catch
            {
                return null;
            }
            finally
            {
                if (md5 != null) md5.Clear();
            }
        }

        /// <summary>
        /// Any failure returns null, e.g. data too long for the key. With OAEP, a 2048-bit key
        /// takes at most 256 - 42 = 214 bytes.
        /// </summary>
        public static byte[] RSAEncrypt(byte[] dataToEncrypt, RSAParameters rsaKeyInfo, bool doOAEPPadding = true)
        {
            try
            {
                byte[] encryptedData;
                //Create a new instance of RSACryptoServiceProvider.
                using (RSACryptoServiceProvider RSA = new RSACryptoServiceProvider())
                {
                    //Import the RSA Key information. This only needs
                    //toinclude the public key information.
                    RSA.ImportParameters(rsaKeyInfo);

                    //Encrypt the passed byte array and specify OAEP padding.  
                    //OAEP padding is only available on Microsoft Windows XP or
                    //later.  
                    encryptedData = RSA.Encrypt(dataToEncrypt, doOAEPPadding);
                }
                return encryptedData;
            }
            catch 
            {
                return null;
            }
        }

        /// <summary>
        /// The key parameters must include the private part, and the padding must match the
        /// encrypting side. Otherwise the result is null.
        /// </summary>
        public static byte[] RSADecrypt(byte[] dataToDecrypt, RSAParameters rsaKeyInfo, bool doOAEPPadding = true)
        {
            try
            {
                byte[] decryptedData;
                //Create a new instance of RSACryptoServiceProvider.
                using (RSACryptoServiceProvider RSA = new RSACryptoServiceProvider())
                {
                    //Import the RSA Key information. This needs
                    //to include the private key information.
                    RSA.ImportParameters(rsaKeyInfo);

                    //Decrypt the passed byte array and specify OAEP padding.  
                    //OAEP padding is only available on Microsoft Windows XP or
                    //later.  
                    decryptedData = RSA.Decrypt(dataToDecrypt, doOAEPPadding);
                }
                return decryptedData;
            }
            catch
            {
                return null;
            }
        }

        public static byte[] AesEncrypt(byte[] data, string key)
        {
            // The key is the 32-byte SHA-256 of the string, giving AES-256. The IV is its first 16
            // bytes, so one key string always yields the same IV, and equal plaintexts give equal
            // ciphertexts.
            var keyBytes = EncryptSHA256ToBytes(key, Encoding.UTF8);
            var ivBytes = new byte[16];
            Array.Copy(keyBytes, ivBytes, ivBytes.Length);
            using (var aes = new AesManaged())
            {
                // AesManaged defaults to CBC with PKCS7 padding, so the output is rounded up to
                // the next multiple of 16. For example, 20 bytes in give 32 out, and 16 bytes in
                // also give 32.
                return aes.CreateEncryptor(keyBytes, ivBytes).TransformFinalBlock(data, 0, data.Length);
            }
        }

        public static byte[] AesDecrypt(byte[] data, string key)
        {
            // The key and IV must be derived exactly as AesEncrypt does. A wrong key string
            // usually fails with a padding error rather than returning garbage.
            var keyBytes = EncryptSHA256ToBytes(key, Encoding.UTF8);
            var ivBytes = new byte[16];
            Array.Copy(keyBytes, ivBytes, ivBytes.Length);

            using (var aes = new AesManaged())
            {
                return aes.CreateDecryptor(keyBytes, ivBytes).TransformFinalBlock(data, 0, data.Length);
            }
        }

        public static byte[] RijndaelEncrypt(byte[] data, string key)
        {
            // RijndaelManaged defaults to a 128-bit block, CBC and PKCS7. With the same key
            // derivation, its output equals AesEncrypt's for the same input, so either decryptor
            // reads the other's data.
            var keyBytes = EncryptSHA256ToBytes(key, Encoding.UTF8);
            var ivBytes = new byte[16];
            Array.Copy(keyBytes, ivBytes, ivBytes.Length);
            using (RijndaelManaged myRijndael = new RijndaelManaged())
            {
                return myRijndael.CreateEncryptor(keyBytes, ivBytes).TransformFinalBlock(data, 0, data.Length);
            }
        }

        public static byte[] RijndaelDecrypt(byte[] data, string key)
        {
            var keyBytes = EncryptSHA256ToBytes(key, Encoding.UTF8);
            var ivBytes = new byte[16];
            Array.Copy(keyBytes, ivBytes, ivBytes.Length);

            using (RijndaelManaged myRijndael = new RijndaelManaged())
            {
                return myRijndael.CreateDecryptor(keyBytes, ivBytes).TransformFinalBlock(data, 0, data.Length);
            }
        }
    }
}
