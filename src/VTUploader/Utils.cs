/*
 * Computes the SHA-256 of a file's bytes as lowercase hex; this is the value MainForm stores in
 * its hash column.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace VTUploader
{
    class Utils
    {
        /// <summary>
        /// Lowercase hex SHA-256 of the file's bytes.
        /// </summary>
        public static string getFileSHA256Hash(string path)
        {
            using (FileStream fs = File.OpenRead(path))
            using (SHA256 sha = SHA256.Create())
            {
                StringBuilder sb = new StringBuilder();
                // The "x2" format gives two digits per byte, so the 32-byte digest becomes 64
                // characters, and byte 10 becomes "0a".
                foreach (byte b in sha.ComputeHash(fs))
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
    }
}
