using System;
using System.Security.Cryptography;
using System.Text;

namespace Advent.Security
{
    /// <summary>
    /// Encrypts the secrets that are kept in configuration files, for the user who runs the program.
    /// </summary>
    public class DataProtectionService
    {
        private static readonly byte[] Entropy = Encoding.UTF8.GetBytes("Advent.Security.DataProtectionService");

        public string EncryptConnectionString(string connectionString)
        {
            var data = Encoding.UTF8.GetBytes(connectionString ?? string.Empty);
            return Convert.ToBase64String(ProtectedData.Protect(data, Entropy, DataProtectionScope.CurrentUser));
        }

        public string DecryptConnectionString(string encryptedConnectionString)
        {
            var data = Convert.FromBase64String(encryptedConnectionString);
            return Encoding.UTF8.GetString(ProtectedData.Unprotect(data, Entropy, DataProtectionScope.CurrentUser));
        }
    }
}
