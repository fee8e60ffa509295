/*
 * Encrypt puts the SHA-256 of the UTF-8 text in front of it, encrypts that with AES-CBC under a
 * random IV and Base64-encodes the IV followed by the ciphertext; Decrypt undoes each step and
 * checks the digest.
 */
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Reversible cipher for the save file: AES with a fresh IV per save, the text's SHA-256 inside,
/// Base64 outside. Decrypt throws on any text that Encrypt did not make.
/// </summary>
public static class Crypt
{
    static readonly byte[] key = SHA256.HashData(Encoding.UTF8.GetBytes("GameSaveData"));

    public static string Encrypt(string text)
    {
        byte[] plain = Encoding.UTF8.GetBytes(text);
        using (Aes aes = Aes.Create())
        {
            aes.Key = key;
            aes.GenerateIV();
            // For example, a 10-byte text gives a 42-byte body, padded by CBC to 48, so 64 bytes
            // with the 16-byte IV, or 88 Base64 characters.
            byte[] body = new byte[32 + plain.Length];
            SHA256.HashData(plain).CopyTo(body, 0);
            plain.CopyTo(body, 32);
            byte[] cipher = aes.EncryptCbc(body, aes.IV);
            byte[] result = new byte[aes.IV.Length + cipher.Length];
            aes.IV.CopyTo(result, 0);
            cipher.CopyTo(result, aes.IV.Length);
            return Convert.ToBase64String(result);
        }
    }

    public static string Decrypt(string text)
    {
        byte[] data = Convert.FromBase64String(text);
        // Fewer than 32 bytes cannot hold the 16-byte IV and one cipher block.
        if (data.Length < 32)
        {
            throw new CryptographicException("save data too short");
        }
        using (Aes aes = Aes.Create())
        {
            aes.Key = key;
            byte[] body = aes.DecryptCbc(data.AsSpan(16).ToArray(), data.AsSpan(0, 16).ToArray());
            // The stored digest must equal a fresh digest of the text bytes that follow it.
            if (body.Length < 32 || !SHA256.HashData(body.AsSpan(32)).AsSpan().SequenceEqual(body.AsSpan(0, 32)))
            {
                throw new CryptographicException("save data damaged");
            }
            return Encoding.UTF8.GetString(body, 32, body.Length - 32);
        }
    }
}
