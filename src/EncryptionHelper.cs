/*
 * Encrypts and decrypts short strings with AES and returns Base64 text. Both methods derive the
 * same key and IV from a fixed password and salt, so output from Encrypt feeds straight back into
 * Decrypt.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System;

public class EncryptionHelper {

	public static string Encrypt(string clearText)
    {
        string password = "ENCRYPTION_PASSWORD_PLACEHOLDER";
        // Text is encoded as UTF-16 through Encoding.Unicode, and Decrypt must use the same
        // encoding to recover the string.
        byte[] stringToEncrypt = Encoding.Unicode.GetBytes(clearText);
        string cipherText;

        using (Aes encryptor = Aes.Create())
        {
            byte[] pdbSalt = Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");
            Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(password, pdbSalt);
            
            // Key and IV come from one derivation stream, the first 32 bytes and then the next 16,
            // so both methods must request them in the same order. Because the IV is fixed, equal
            // inputs give equal ciphertext.
            encryptor.Key = pdb.GetBytes(32);
            encryptor.IV = pdb.GetBytes(16);

            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cryptoStream = new CryptoStream(ms, encryptor.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    cryptoStream.Write(stringToEncrypt, 0, stringToEncrypt.Length);
                    // Closing the stream flushes the final padded block into ms before ToArray
                    // reads it.
                    cryptoStream.Close();
                }

                cipherText = Convert.ToBase64String(ms.ToArray());
            }
        }

        return cipherText;
    }

    public static string Decrypt(string cipherText)
    {
        string password = "ENCRYPTION_PASSWORD_PLACEHOLDER";
        // Spaces are turned back into '+' before decoding, so Base64 text whose plus signs became
        // spaces still decodes.
        cipherText = cipherText.Replace(" ", "+");
        byte[] stringToDecrypt = Convert.FromBase64String(cipherText);

        using (Aes encryptor = Aes.Create())
        {
            byte[] pdbSalt = Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");
            Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(password, pdbSalt);

            encryptor.Key = pdb.GetBytes(32);
            encryptor.IV = pdb.GetBytes(16);

            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cryptoStream = new CryptoStream(ms, encryptor.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    cryptoStream.Write(stringToDecrypt, 0, stringToDecrypt.Length);
                    cryptoStream.Close();
                }

                cipherText = Encoding.Unicode.GetString(ms.ToArray());
            }
        }

        return cipherText;
    }
}
