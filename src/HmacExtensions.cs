using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Galvaza.Shared.Json;

namespace Galvaza.Shared.Encryption;

public static class HmacExtensions
{
    // ==========================================
    // HMAC Signing & Verification
    // ==========================================

    /// <summary>
    /// Computes the HMAC signature for the provided data and returns it as a Base64 string.
    /// </summary>
    public static string Sign(this HMAC hmac, string data)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(data);

        var dataBytes = Encoding.UTF8.GetBytes(data);
        // Uses the key and algorithm of the given HMAC instance; the verifier must use the same
        // key and type.
        var hashBytes = hmac.ComputeHash(dataBytes);
        
        return Convert.ToBase64String(hashBytes);
    }

    /// <summary>
    /// Verifies if a given signature is valid for the specified data using a secure timing-resistant comparison.
    /// </summary>
    public static bool Verify(this HMAC hmac, string data, string signature)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(data);
        ArgumentException.ThrowIfNullOrWhiteSpace(signature);

        var dataBytes = Encoding.UTF8.GetBytes(data);
        // Malformed Base64 throws FormatException instead of returning false.
        var signatureBytes = Convert.FromBase64String(signature);

        var computedHash = hmac.ComputeHash(dataBytes);

        // A signature of the wrong length returns false, and equal-length signatures are compared
        // in constant time.
        return CryptographicOperations.FixedTimeEquals(computedHash, signatureBytes);
    }

    public static CryptoEnvelope<T> SignEnvelope<T>(
        this HMAC hmac,
        T payload,
        string? keyId = null,
        JsonSerializerOptions? options = null)
    {
        ArgumentNullException.ThrowIfNull(payload);

        var payloadJson = payload.ToCryptoJson(options);

        return new CryptoEnvelope<T>
        {
            Payload = payload,
            PayloadJson = payloadJson,
            Signature = hmac.Sign(payloadJson),
            SignatureAlgorithm = hmac.GetType().Name,
            HashAlgorithm = hmac.HashName,
            SignedAtUtc = DateTimeOffset.UtcNow,
            KeyId = keyId
        };
    }

    /// <summary>
    /// Unlike the ECDSA version, the recorded algorithm names are not checked; only the key of the
    /// given instance decides.
    /// </summary>
    public static bool VerifyEnvelope<T>(
        this HMAC hmac,
        CryptoEnvelope<T> envelope,
        JsonSerializerOptions? options = null)
    {
        ArgumentNullException.ThrowIfNull(envelope);

        if (!hmac.Verify(envelope.PayloadJson, envelope.Signature))
            return false;

        // Re-serializes with the given options, which must be those the payload was signed with.
        var canonicalPayloadJson = envelope.Payload.ToCryptoJson(options);
        return string.Equals(
            envelope.PayloadJson,
            canonicalPayloadJson,
            StringComparison.Ordinal);
    }
}
