using System;
using System.Security;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace SelveLix.Common
{
    /// <summary>
    /// This class uses the Data Protection API to encrypt passwords. The DP API is a microsoft supplied implementation
    /// and should be used for other sensitive data as well. 
    /// </summary>
    internal static class SecurePassword
    {

        /// <summary>
        /// Optional entropy passed to the Data Protection API when encrypting and decrypting strings.
        /// </summary>
        static byte[] _entropy = ASCIIEncoding.Unicode.GetBytes("ENTROPY_PLACEHOLDER");

        /// <summary>
        /// Encrypts the UTF-16 bytes with DPAPI at machine scope and returns Base64. Any account on
        /// the same machine can decrypt the result, but another machine cannot.
        /// </summary>
        public static string EncryptString(string input)
        {
            SecureString secString = ToSecureString(input);
            byte[] encryptedData = ProtectedData.Protect(ASCIIEncoding.Unicode.GetBytes(ToInsecureString(secString)), _entropy, DataProtectionScope.LocalMachine);
            return System.Convert.ToBase64String(encryptedData);
        }

        /// <summary>
        /// Returns an empty string when the input is not Base64 or cannot be unprotected, for
        /// example plain text or data from another machine. Callers cannot tell this apart from an
        /// empty value.
        /// </summary>
        public static string DecryptString(string input)
        {
            try
            {
                byte[] decryptedData = ProtectedData.Unprotect(System.Convert.FromBase64String(input), _entropy, DataProtectionScope.LocalMachine);
                return ToInsecureString(ToSecureString(ASCIIEncoding.Unicode.GetString(decryptedData)));
            }
            catch
            {
                return string.Empty;
            }
        }

        private static SecureString ToSecureString(string input)
        {
            SecureString str = new SecureString();
            foreach (char c in input)
            {
                str.AppendChar(c);
            }
            str.MakeReadOnly();
            return str;
        }

        /// <summary>
        /// Copies into a BSTR, reads it back as a managed string, and zeroes the BSTR before
        /// freeing it, even if the read throws.
        /// </summary>
        private static string ToInsecureString(SecureString input)
        {
            string result = String.Empty;
            IntPtr ptr = Marshal.SecureStringToBSTR(input);
            try
            {
                result = Marshal.PtrToStringBSTR(ptr);
            }
            finally
            {
                Marshal.ZeroFreeBSTR(ptr);
            }
            return result;
        } 
    }
}
