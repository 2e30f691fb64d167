/*
 * Hashes a string with MD5 after turning it into bytes with the platform's default text encoding,
 * and returns the 16-byte digest as uppercase hex pairs joined by hyphens.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace zenmetor.Telbeto
{
	public static class Common
	{
        public static string EncodeMD5(string originalPassword)
        {
            Byte[] originalBytes, encodedBytes;
            MD5 md5;
            md5 = new MD5CryptoServiceProvider();
            originalBytes = Encoding.Default.GetBytes(originalPassword);
            encodedBytes = md5.ComputeHash(originalBytes);
            return BitConverter.ToString(encodedBytes);
        }
    }
}
