using System;
using System.Text;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace CommonUtilities
{
    /// <summary>
    /// Output is bound to the current Windows user, so another user account cannot decrypt it.
    /// </summary>
    public class Cypher
    {
        /// <summary>
        /// Encrypts a string with the windows data protection api method.
        /// </summary>
        /// <param name="stringToEncrypt">The string to encrypt.</param>
        /// <returns>The encrypted string.</returns>
        public static string EncryptString(string stringToEncrypt)
        {
            // UTF-8 here must match the UTF-8 decode in DecryptString so non-ASCII text
            // round-trips.
            byte[] plainTextBuffer = new UTF8Encoding().GetBytes(stringToEncrypt);
            // Encrypt the data and store the result in a new byte array.
            byte[] cypherText = ProtectedData.Protect(plainTextBuffer, null, DataProtectionScope.CurrentUser);
            // BitConverter gives dash-separated pairs such as "0A-1B". Removing the dashes gives
            // "0A1B", the form StringToByteArray parses.
            string cypherTextStr = BitConverter.ToString(cypherText);
            cypherTextStr = cypherTextStr.Replace("-", "");
            return cypherTextStr;
        }

        /// <summary>
        /// Decrypts a string with the windows data protection api method.
        /// </summary>
        /// <param name="stringToDecrypt">The string to decrypt.</param>
        /// <returns>The decrypted string.</returns>
        public static string DecryptString(string stringToDecrypt)
        {
            // Unprotect throws CryptographicException for altered data or data protected under
            // another user.
            byte[] cypherTextBuffer = StringToByteArray(stringToDecrypt);
            // Decrypt the data and store the result in a new byte array.
            byte[] plainTextBuffer = ProtectedData.Unprotect(cypherTextBuffer, null, DataProtectionScope.CurrentUser);
            string plainText = new UTF8Encoding().GetString(plainTextBuffer);
            return plainText;
        }

        /// <summary>
        /// Converts a hexadecimal string without dashes to a byte array.
        /// </summary>
        /// <param name="hex">The hexadecimal string to convert.</param>
        /// <returns>The byte array represented by the string.</returns>
        private static byte[] StringToByteArray(String hex)
        {
            // Two hex characters per byte: "0A1B" gives {0x0A, 0x1B}. An odd-length string throws
            // ArgumentOutOfRangeException on the last Substring.
            int NumberChars = hex.Length;
            byte[] bytes = new byte[NumberChars / 2];
            for (int i = 0; i < NumberChars; i += 2)
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            return bytes;
        }
    }
}
