/*
 * Adds typed sealing to CryptoVault: a value becomes JSON through ToCryptoJson before sealing, and
 * opened text is parsed back with FromCryptoJson.
 */
using System.Text.Json;

namespace Galvaza.Shared.Encryption;

public static class CryptoVaultExtensions
{
    public static string Seal<T>(this CryptoVault vault, T value, JsonSerializerOptions? options = null)
    {
        ArgumentNullException.ThrowIfNull(value);

        return vault.Seal(value.ToCryptoJson(options));
    }

    public static T Open<T>(this CryptoVault vault, string cipherText, JsonSerializerOptions? options = null)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(cipherText);

        // Pass the same options used when sealing, or the JSON may not map back onto T.
        return vault.Open(cipherText).FromCryptoJson<T>(options);
    }
}
