/*
 * Encrypts and decrypts text with AES in CBC mode and PKCS7 padding, using one key and IV parsed
 * once from the hex strings when the class loads, so ciphertext made here is read back by the
 * matching decrypt method here. AesEnprypt and AesDecrypt turn UTF-8 text into Base64 ciphertext
 * and back, and the file methods wrap them to convert whole files. The Test pair does the same
 * with UTF-16 bytes, so its output does not match the first pair's.
 */
using System;
using System.Linq;
using System.Text;

using System.Security.Cryptography;
using System.IO;

namespace SAC
{
    public class CryptoService
    {
        private const string keyhex = "00-11-22-33-44-55-66-77-88-99-AA-BB-CC-DD-EE-FF";
        private const string ivhex = "FF-EE-DD-CC-BB-AA-99-88-77-66-55-44-33-22-11-00";
        public static string keystr = "KEY_PLACEHOLDER";
        public static string ivstr = "IV_PLACEHOLDER";
        /// <summary>
        /// Each dash-separated pair is parsed as one hex byte; the resulting array must have a
        /// length Aes accepts as a key, or setting Key throws.
        /// </summary>
        static byte[] keybytes = keyhex.Split('-').Select(x => byte.Parse(x, System.Globalization.NumberStyles.HexNumber)).ToArray();
        /// <summary>
        /// Parsed the same way; the IV must come out at the 16-byte AES block size, or setting IV
        /// throws.
        /// </summary>
        static byte[] ivbytes = ivhex.Split('-').Select(x => byte.Parse(x, System.Globalization.NumberStyles.HexNumber)).ToArray();

        /// <summary>
        /// AES加密
        /// </summary>
        public static string AesEnprypt(string plainText)
        {
            // Null and empty input return null, so callers must handle null, and an empty string
            // never reaches the encryptor.
            if (string.IsNullOrEmpty(plainText))
                return null;

            byte[] encrypted;
            using (Aes a = Aes.Create())
            {
                a.Key = keybytes;
                a.IV = ivbytes;
                a.Mode = CipherMode.CBC;
                a.Padding = PaddingMode.PKCS7;

                // 2. 取得待加密的字串
                byte[] plainData = Encoding.UTF8.GetBytes(plainText);

                // 3. 進行AES加密
                encrypted = a.CreateEncryptor().TransformFinalBlock(plainData, 0, plainData.Length);
            }

            // Base64 keeps the result to ASCII characters; for example, 5 UTF-8 bytes pad to one
            // 16-byte block, which becomes 24 Base64 characters.
            return Convert.ToBase64String(encrypted);
        }

        public static string AesDecrypt(string inputText)
        {
            if (string.IsNullOrEmpty(inputText))
                return null;

            string plainText;
            // Invalid Base64 makes FromBase64String throw, and a wrong key or damaged ciphertext
            // usually makes the decryptor throw on padding; nothing here catches either, so the
            // exception reaches the caller.
            using (Aes a = Aes.Create())
            {
                a.Key = keybytes;
                a.IV = ivbytes;
                a.Mode = CipherMode.CBC;
                a.Padding = PaddingMode.PKCS7;

                // 2. 取得待解密的字串
                byte[] encryptedBytes = Convert.FromBase64String(inputText);

                // 3. 進行AES解密
                byte[] plainData = a.CreateDecryptor().TransformFinalBlock(encryptedBytes, 0, encryptedBytes.Length);

                // 4. 將解密後的字串作轉換
                plainText = Encoding.UTF8.GetString(plainData);
            }

            return plainText;
        }

        /// <summary>
        /// 加密文件
        /// </summary>
        /// <param name="sourceFile"></param>
        /// <param name="encryptFile"></param>
        public static void AesEnpryptFile(string sourceFile, string encryptFile)
        {
            if (string.IsNullOrEmpty(sourceFile) || string.IsNullOrEmpty(encryptFile))
                return;

            // A missing source file returns silently: nothing is written and the caller gets no
            // error.
            if (!File.Exists(sourceFile))
                return;

            string txt = File.ReadAllText(sourceFile, Encoding.UTF8);
            txt = AesEnprypt(txt);
            // The Base64 text is plain ASCII, so this encoding loses nothing; an existing target
            // file is overwritten.
            File.WriteAllText(encryptFile, txt, Encoding.ASCII);
        }

        /// <summary>
        /// 文件解密
        /// </summary>
        /// <param name="encryptFile"></param>
        /// <param name="decryptFile"></param>
        public static void AesDecryptFile(string encryptFile, string decryptFile)
        {
            if (string.IsNullOrEmpty(encryptFile) || string.IsNullOrEmpty(decryptFile))
                return;

            if (!File.Exists(encryptFile))
                return;

            string txt = File.ReadAllText(encryptFile, Encoding.ASCII);
            // UTF8Encoding(false) writes UTF-8 without a byte-order mark at the start of the
            // output file.
            File.WriteAllText(decryptFile, AesDecrypt(txt), new UTF8Encoding(false));
        }

        /// <summary>
        /// AES加密(.Net/C# => AES/CBC/pkcs5padding)
        /// </summary>
        public static string AesEnpryptTest(string whoscall, string plainText, string key, string iv)
        {
            if (plainText == null || plainText.Length <= 0)
                return null;

            // Encoding.Unicode is UTF-16, two bytes per character, so "abc" becomes 6 bytes and
            // the ciphertext differs from AesEnprypt's for the same text.
            byte[] plainBytes = Encoding.Unicode.GetBytes(plainText);

            byte[] encrypted;
            using (Aes a = Aes.Create())
            {
                using (var md5 = MD5.Create())
                {
                    a.Key = keybytes;
                    a.IV = ivbytes;

                    a.Mode = CipherMode.CBC;
                    a.Padding = PaddingMode.PKCS7;

                    // 计算加密后的字符串
                    encrypted = a.CreateEncryptor().TransformFinalBlock(plainBytes, 0, plainBytes.Length);
                }
            }


            return Convert.ToBase64String(encrypted);
        }

        public static string AesDecryptTest(string whoscall, string cipherText, string key, string iv)
        {
            if (string.IsNullOrEmpty(cipherText))
                return null;

            // Turning spaces back into '+' lets Base64 text whose plus signs became spaces, as
            // happens in URL form decoding, still decode.
            byte[] cipherBytes = Convert.FromBase64String(cipherText.Replace(' ', '+'));

            byte[] decrypted;
            using (Aes a = Aes.Create())
            {
                using (var md5 = MD5.Create())
                {
                    a.Key = keybytes;
                    a.IV = ivbytes;
                    a.Mode = CipherMode.CBC;
                    a.Padding = PaddingMode.PKCS7;

                    // 计算解密后的字符串
                    decrypted = a.CreateDecryptor().TransformFinalBlock(cipherBytes, 0, cipherBytes.Length);
                }
            }
            // Decoded as UTF-16 to match AesEnpryptTest.
            return Encoding.Unicode.GetString(decrypted);
        }
    }
}
