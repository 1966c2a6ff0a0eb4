using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace ConsolidatedBillingSystem.MyOwnDBUtility
{
    public static class HashPasswordHelper
    {
        private const string PasswordCharacters = "abcdefghijkmnpqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ23456789";

        /// <summary>
        /// The password as stored: Base64 of the SHA-512 hash of the salt followed by the password.
        /// </summary>
        public static string EncodePassword(string pass, string salt)
        {
            using (var sha = SHA512.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(salt + pass)));
            }
        }

        /// <summary>A random password (also used as a salt) of the given length.</summary>
        public static string GeneratePassword(int length)
        {
            return new string(RandomNumbers(length).Select(b => PasswordCharacters[b % PasswordCharacters.Length]).ToArray());
        }

        internal static byte[] RandomNumbers(int count)
        {
            var bytes = new byte[count];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(bytes);
            }
            return bytes;
        }
    }

    /// <summary>
    /// Salted PBKDF2 hashes, kept as "iterations.salt.hash" with salt and hash in Base64.
    /// </summary>
    public static class SecurePasswordHasher
    {
        private const int SaltSize = 16;
        private const int HashSize = 20;
        private const int Iterations = 10000;

        public static string Hash(string password)
        {
            var salt = HashPasswordHelper.RandomNumbers(SaltSize);
            return $"{Iterations}.{Convert.ToBase64String(salt)}.{Convert.ToBase64String(Derive(password, salt, Iterations))}";
        }

        public static bool Verify(string password, string hashedPassword)
        {
            var parts = hashedPassword.Split('.');
            var iterations = int.Parse(parts[0]);
            var salt = Convert.FromBase64String(parts[1]);
            return Convert.ToBase64String(Derive(password, salt, iterations)) == parts[2];
        }

        private static byte[] Derive(string password, byte[] salt, int iterations)
        {
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, salt, iterations))
            {
                return pbkdf2.GetBytes(HashSize);
            }
        }
    }

    public static class Hash512Helper
    {
        /// <summary>Ten random decimal digits.</summary>
        public static string GetDigitRandomNumbers()
        {
            return GetUniqueKey(10);
        }

        /// <summary>A key of random decimal digits of the given length.</summary>
        public static string GetUniqueKey(int size)
        {
            return new string(HashPasswordHelper.RandomNumbers(size).Select(b => (char)('0' + b % 10)).ToArray());
        }

        /// <summary>The SHA-512 hash of the text, in lower-case hexadecimal.</summary>
        public static string GenerateSha512String(string inputString)
        {
            using (var sha = SHA512.Create())
            {
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(inputString)).Select(b => b.ToString("x2")));
            }
        }
    }
}
