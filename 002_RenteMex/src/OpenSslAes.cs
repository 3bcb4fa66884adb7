/*
 * Encrypts a string with AES-256 in CBC mode, using a key and IV stored as hex strings, and
 * returns the result as URL-encoded Base64. Encrypt appends a space and CRLF, converts both hex
 * fields to bytes, runs the AES helper, and encodes the ciphertext.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Web;

namespace RenteMex
{
    public static class OpenSslAes
    {
        private static readonly string _key = "0000000000000000000000000000000000000000000000000000000000000000";
        private static readonly string _iv = "00000000000000000000000000000000";

        public static string Encrypt(string plainText)
        {
            var iv = StringToByteArray(_iv);
            var key = StringToByteArray(_key);
            // The appended space and CRLF are encrypted together with the caller's text.
            var encrypted = EncryptStringToBytesAes(plainText + " \r\n", key, iv);
            // Base64 can contain +, / and =, which UrlEncode escapes so the value survives in a
            // query string.
            return HttpUtility.UrlEncode(Convert.ToBase64String(encrypted));
        }

        /// <summary>
        /// Reads two hex digits per byte, so "0A" becomes 10, a 64-digit key gives 32 bytes and a
        /// 32-digit IV gives 16; an odd length throws on the last Substring.
        /// </summary>
        private static byte[] StringToByteArray(string hex)
        {
            int length = hex.Length;
            var bytes = new byte[length / 2];
            for (int i = 0; i < length; i += 2)
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            return bytes;
        }

        private static byte[] EncryptStringToBytesAes(string plainText, byte[] key, byte[] iv)
        {
            if (plainText == null || plainText.Length <= 0)
                throw new ArgumentNullException("plainText");

            if (key == null || key.Length == 0)
                throw new ArgumentNullException("key");

            if (iv == null || iv.Length == 0)
                throw new ArgumentNullException("iv");

            MemoryStream streamOut;
            AesManaged aesAlg = null;
            try
            {
                // KeySize is set before Key, so the key must be 32 bytes; BlockSize 128 requires a
                // 16-byte IV.
                aesAlg = new AesManaged
                             {
                                 Mode = CipherMode.CBC,
                                 KeySize = 256,
                                 BlockSize = 128,
                                 Key = key,
                                 IV = iv
                             };

                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                // Create the streams used for encryption.
                streamOut = new MemoryStream();
                using (var csOut = new CryptoStream(streamOut, encryptor, CryptoStreamMode.Write))
                {
                    using (var swOut = new StreamWriter(csOut))
                    {
                        //Write all data to the stream.
                        swOut.Write(plainText);
                        swOut.Flush();
                        // Closing the writer also closes the CryptoStream, which writes the final
                        // padded block; MemoryStream.ToArray still works after the stream is
                        // closed.
                        swOut.Close();
                    }
                }
            }
            finally
            {
                // Clear releases the algorithm's key material whether or not encryption succeeded.
                if (aesAlg != null)
                    aesAlg.Clear();
            }
            return streamOut.ToArray();
        }
    }
}
