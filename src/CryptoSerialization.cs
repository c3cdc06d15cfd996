using System.Security.Cryptography;
using System.Text.Json;
using Galvaza.Shared.Json;

namespace Galvaza.Shared.Encryption;

/// <summary>
/// Provides deterministic JSON serialization for cryptographic operations.
/// </summary>
public static class CryptoSerialization
{
    /// <summary>
    /// JSON settings optimized for deterministic cryptographic serialization.
    /// </summary>
    public static readonly JsonSerializerOptions Settings = new(JSonHelper.Compact)
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
    };

    /// <summary>
    /// Serializes an object to JSON using the cryptographic settings.
    /// </summary>
    public static string ToCryptoJson<T>(this T value, JsonSerializerOptions? options = null)
    {
        // Null values are rejected here instead of being written as the JSON literal null.
        ArgumentNullException.ThrowIfNull(value);

        // Without caller options the shared Settings are used, so every default caller produces
        // identical JSON for equal values.
        return value.SaveAsJson(options ?? Settings);
    }

    /// <summary>
    /// Deserializes JSON back to an object.
    /// </summary>
    public static T FromCryptoJson<T>(this string json, JsonSerializerOptions? options = null)
    {
        // Empty or whitespace input throws ArgumentException before any parse is attempted.
        ArgumentException.ThrowIfNullOrWhiteSpace(json);

        var value = JsonSerializer.Deserialize<T>(json, options ?? Settings);
        // Text such as "null" parses to null; this is turned into a CryptographicException so
        // callers never receive a null T.
        if (value is null)
            throw new CryptographicException(
                $"Unable to deserialize payload to {typeof(T).FullName}.");

        return value;
    }
}
