using System;
using System.Security.Cryptography;
using System.Text;

namespace StartPlusPlus
{
    /// <summary>
    /// Symmetric encryption of short texts, such as gadget passwords kept in a settings file.
    /// </summary>
    public class Encrypter
    {
        /// <summary>
        /// Encrypts the text with a key of keySize bits, derived from the pass phrase and salt
        /// with the named hash and iteration count, in CBC mode with the 16-character init
        /// vector. The result is Base64 text.
        /// </summary>
        public static string Encrypt(string plainText, string passPhrase, string saltValue, string hashAlgorithm,
            int passwordIterations, string initVector, int keySize)
        {
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            using (ICryptoTransform encryptor = CreateCipher(passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize).CreateEncryptor())
            {
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plainTextBytes, 0, plainTextBytes.Length));
            }
        }

        /// <summary>
        /// Reverses Encrypt given the same settings. Text that was not encrypted with them throws.
        /// </summary>
        public static string Decrypt(string cipherText, string passPhrase, string saltValue, string hashAlgorithm,
            int passwordIterations, string initVector, int keySize)
        {
            byte[] cipherTextBytes = Convert.FromBase64String(cipherText);
            using (ICryptoTransform decryptor = CreateCipher(passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize).CreateDecryptor())
            {
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipherTextBytes, 0, cipherTextBytes.Length));
            }
        }

        private static SymmetricAlgorithm CreateCipher(string passPhrase, string saltValue, string hashAlgorithm,
            int passwordIterations, string initVector, int keySize)
        {
            Rfc2898DeriveBytes password = new Rfc2898DeriveBytes(passPhrase, Encoding.ASCII.GetBytes(saltValue),
                passwordIterations, new HashAlgorithmName(hashAlgorithm));
            RijndaelManaged cipher = new RijndaelManaged();
            cipher.Mode = CipherMode.CBC;
            cipher.Key = password.GetBytes(keySize / 8);
            cipher.IV = Encoding.ASCII.GetBytes(initVector);
            return cipher;
        }
    }
}
