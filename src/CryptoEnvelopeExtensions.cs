using System.Security.Cryptography;
using System.Text.Json;
using Galvaza.Shared.Json;

namespace Galvaza.Shared.Encryption;

/// <summary>
/// Signs and verifies payloads using ECDSA with a consistent canonical JSON format.
/// The signed bytes are the exact cryptographic JSON payload.
/// </summary>
public static class CryptoEnvelopeExtensions
{
    private const string EcDsaSignatureAlgorithm = "ECDSA";
    private const string DefaultHashAlgorithm = "SHA256";

    /// <summary>
    /// Serializes the payload once and signs that exact string, so PayloadJson and Signature always
    /// match at creation.
    /// </summary>
    public static CryptoEnvelope<T> SignEnvelope<T>(
        this ECDsa dsa,
        T payload,
        string? keyId = null,
        JsonSerializerOptions? options = null)
    {
        ArgumentNullException.ThrowIfNull(payload);

        // Any custom options used here must also be passed to VerifyEnvelope, or verification of
        // the re-serialized payload fails.
        var payloadJson = payload.ToCryptoJson(options);

        return new CryptoEnvelope<T>
        {
            Payload = payload,
            PayloadJson = payloadJson,
            Signature = dsa.Sign(payloadJson),
            SignatureAlgorithm = EcDsaSignatureAlgorithm,
            HashAlgorithm = DefaultHashAlgorithm,
            SignedAtUtc = DateTimeOffset.UtcNow,
            KeyId = keyId
        };
    }

    /// <summary>
    /// Returns false rather than throwing for a wrong algorithm label or a bad signature; missing
    /// JSON or signature text still throws.
    /// </summary>
    public static bool VerifyEnvelope<T>(
        this ECDsa dsa,
        CryptoEnvelope<T> envelope,
        JsonSerializerOptions? options = null)
    {
        ArgumentNullException.ThrowIfNull(envelope);
        ArgumentException.ThrowIfNullOrWhiteSpace(envelope.PayloadJson);
        ArgumentException.ThrowIfNullOrWhiteSpace(envelope.Signature);

        // The algorithm label is compared case-insensitively, so "ecdsa" is accepted as well.
        if (!string.Equals(envelope.SignatureAlgorithm, EcDsaSignatureAlgorithm, StringComparison.OrdinalIgnoreCase))
            return false;

        if (!dsa.Verify(envelope.PayloadJson, envelope.Signature))
            return false;

        // Extra safety: ensure the payload object still serializes exactly like the signed bytes.
        var canonicalPayloadJson = envelope.Payload.ToCryptoJson(options);
        return string.Equals(envelope.PayloadJson, canonicalPayloadJson, StringComparison.Ordinal);
    }
}
