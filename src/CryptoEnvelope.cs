/*
 * Carries a signed payload beside the exact JSON text that was signed, the base64 signature,
 * algorithm labels and an optional key id.
 */
using System.Collections.Immutable;
using System.Text.Json.Serialization;

namespace Galvaza.Shared.Encryption;

public sealed record CryptoEnvelope<T>
{
    public required T Payload { get; init; }
    public required string PayloadJson { get; init; }
    public required string Signature { get; init; }
    public required string SignatureAlgorithm { get; init; }
    public required string HashAlgorithm { get; init; }
    /// <summary>
    /// SignedAtUtc and KeyId are not part of the signed bytes, so changing them leaves the
    /// signature valid.
    /// </summary>
    public DateTimeOffset SignedAtUtc { get; init; } = DateTimeOffset.UtcNow;
    public string? KeyId { get; init; }
}
