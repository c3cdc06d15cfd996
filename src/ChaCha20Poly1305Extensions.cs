using System.Security.Cryptography;
using System.Text;

namespace Galvaza.Shared.Encryption;

/// <summary>
/// ChaCha20-Poly1305 helpers with Base64 text laid out as nonce, cipher text and tag, so the text
/// alone is enough to decrypt.
/// </summary>
public static class ChaCha20Poly1305Extensions
{
    internal const int NonceSize = 12;
    private const int TagSize = 16;

    public static string Encrypt(this ChaCha20Poly1305 cipher, string data, byte[] nonce)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(data);

        var dataBytes = Encoding.UTF8.GetBytes(data);
        var result = new byte[nonce.Length + dataBytes.Length + TagSize];
        nonce.CopyTo(result, 0);

        cipher.Encrypt(
            nonce,
            dataBytes,
            result.AsSpan(nonce.Length, dataBytes.Length),
            result.AsSpan(nonce.Length + dataBytes.Length));

        return Convert.ToBase64String(result);
    }

    /// <summary>
    /// Another key or a changed cipher text throws AuthenticationTagMismatchException.
    /// </summary>
    public static string Decrypt(this ChaCha20Poly1305 cipher, string cipherText)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(cipherText);

        var bytes = Convert.FromBase64String(cipherText);
        var encryptedBytes = bytes.AsSpan(NonceSize, bytes.Length - NonceSize - TagSize);
        var decryptedBytes = new byte[encryptedBytes.Length];

        cipher.Decrypt(
            bytes.AsSpan(0, NonceSize),
            encryptedBytes,
            bytes.AsSpan(bytes.Length - TagSize),
            decryptedBytes);

        return Encoding.UTF8.GetString(decryptedBytes);
    }
}
