using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Galvaza.Shared.Json;

namespace Galvaza.Shared.Encryption;

/// <summary>
/// RSA helpers: OAEP SHA-256 for encryption and PSS SHA-256 for signatures, with Base64 text for
/// all binary output.
/// </summary>
public static class RsaExtensions
{
    // ==========================================
    // Asymmetric Encryption (OAEP SHA-256)
    // ==========================================

    /// <summary>
    /// Encrypts the string using RSA OAEP with SHA-256. 
    /// Note: Maximum data size for RSA 2048 with OAEP-256 is roughly 190 bytes.
    /// </summary>
    public static string Encrypt(this RSA rsa, string data)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(data);

        // Input length is limited by key size: with a 2048-bit key and OAEP SHA-256, 256 - 2*32 -
        // 2 = 190 bytes of UTF-8 at most; longer input throws CryptographicException.
        var dataBytes = Encoding.UTF8.GetBytes(data);
        var encryptedBytes = rsa.Encrypt(dataBytes, RSAEncryptionPadding.OaepSHA256);
        
        return Convert.ToBase64String(encryptedBytes);
    }

    /// <summary>
    /// Decrypts a Base64 cipher text using RSA OAEP with SHA-256.
    /// </summary>
    public static string Decrypt(this RSA rsa, string cipherText)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(cipherText);

        var encryptedBytes = Convert.FromBase64String(cipherText);
        // Decryption with the wrong key or a damaged cipher text throws CryptographicException.
        var decryptedBytes = rsa.Decrypt(encryptedBytes, RSAEncryptionPadding.OaepSHA256);
        
        return Encoding.UTF8.GetString(decryptedBytes);
    }

    // ==========================================
    // RSA Signing & Verification (PSS SHA-256)
    // ==========================================

    /// <summary>
    /// Signs the string data using RSA PSS padding with SHA-256.
    /// </summary>
    public static string Sign(this RSA rsa, string data)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(data);

        var dataBytes = Encoding.UTF8.GetBytes(data);
        // PSS signatures are randomized, so signing the same text twice gives different signatures
        // that both verify.
        var signatureBytes = rsa.SignData(dataBytes, HashAlgorithmName.SHA256, RSASignaturePadding.Pss);
        
        return Convert.ToBase64String(signatureBytes);
    }

    /// <summary>
    /// Verifies an RSA signature using PSS padding with SHA-256.
    /// </summary>
    public static bool Verify(this RSA rsa, string data, string signature)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(data);
        ArgumentException.ThrowIfNullOrWhiteSpace(signature);

        var dataBytes = Encoding.UTF8.GetBytes(data);
        // Malformed Base64 throws FormatException instead of returning false.
        var signatureBytes = Convert.FromBase64String(signature);

        return rsa.VerifyData(dataBytes, signatureBytes, HashAlgorithmName.SHA256, RSASignaturePadding.Pss);
    }

    /// <summary>
    /// Serializes the object to JSON then encrypts it.
    /// </summary>
    public static string Encrypt<T>(
        this RSA rsa,
        T value,
        JsonSerializerOptions? options = null)
    {
        ArgumentNullException.ThrowIfNull(value);

        // The serialized JSON falls under the same size limit as plain text, so only small objects
        // fit.
        return rsa.Encrypt(value.ToCryptoJson(options));
    }

    /// <summary>
    /// Decrypts a cipher text and deserializes the resulting JSON.
    /// </summary>
    public static T Decrypt<T>(
        this RSA rsa,
        string cipherText,
        JsonSerializerOptions? options = null)
        => rsa.Decrypt(cipherText).FromCryptoJson<T>(options);
}
