using System.Security.Cryptography;
using System.Text;

namespace Galvaza.Shared.Encryption;

public static class HashExtensions
{
    // ==========================================
    // SHA-256 (Recommended for General Use)
    // ==========================================
    
    /// <summary>
    /// Computes the SHA-256 hash of the string.
    /// </summary>
    public static string ToSha256(this string data)
    {
        // Rejects empty and whitespace text because its hash would be the same for every such
        // caller.
        if (string.IsNullOrWhiteSpace(data))
            throw new ArgumentException("Data to hash cannot be empty or whitespace.", nameof(data));

        var hashBytes = SHA256.HashData(Encoding.UTF8.GetBytes(data));
        // Output is upper-case hex with 64 characters; compare case-insensitively against
        // lower-case digests.
        return Convert.ToHexString(hashBytes);
    }

    // ==========================================
    // SHA-512 (More Secure)
    // ==========================================
    
    /// <summary>
    /// Computes the SHA-512 hash of the string.
    /// </summary>
    public static string ToSha512(this string data)
    {
        if (string.IsNullOrWhiteSpace(data))
            throw new ArgumentException("Data to hash cannot be empty or whitespace.", nameof(data));

        var hashBytes = SHA512.HashData(Encoding.UTF8.GetBytes(data));
        // Output is upper-case hex with 128 characters.
        return Convert.ToHexString(hashBytes);
    }
}
