/*
 * Extends ECDsa with SHA-256 signing and verification of strings and of values serialized through
 * ToCryptoJson, and exports keys as PEM: public key info, plain PKCS#8, or password-encrypted
 * PKCS#8. The string is signed as its UTF-8 bytes and the signature travels as base64.
 */
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Galvaza.Shared.Json;

namespace Galvaza.Shared.Encryption;

public static class EcDsaExtensions
{
    public static string Sign(this ECDsa dsa, string data)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(data);

        var dataBytes = Encoding.UTF8.GetBytes(data);
        // The DER sequence form has a variable length, so the base64 text length varies between
        // signatures.
        var signature = dsa.SignData(
            dataBytes,
            HashAlgorithmName.SHA256,
            DSASignatureFormat.Rfc3279DerSequence);
        return Convert.ToBase64String(signature);
    }

    public static bool Verify(this ECDsa dsa, string data, string base64Signature)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(data);
        ArgumentException.ThrowIfNullOrWhiteSpace(base64Signature);

        var dataBytes = Encoding.UTF8.GetBytes(data);
        // Text that is not base64 throws FormatException here instead of making Verify return
        // false.
        var signatureBytes = Convert.FromBase64String(base64Signature);
        return dsa.VerifyData(
            dataBytes,
            signatureBytes,
            HashAlgorithmName.SHA256,
            DSASignatureFormat.Rfc3279DerSequence);
    }

    public static string Sign<T>(this ECDsa dsa, T value, JsonSerializerOptions? options = null)
    {
        ArgumentNullException.ThrowIfNull(value);

        return dsa.Sign(value.ToCryptoJson(options));
    }

    public static bool Verify<T>(this ECDsa dsa, T value, string signature, JsonSerializerOptions? options = null)
    {
        ArgumentNullException.ThrowIfNull(value);

        // The value is serialized again, so the options must match those used by Sign or the bytes
        // differ and verification fails.
        return dsa.Verify(value.ToCryptoJson(options), signature);
    }

    public static string ToPublicPem(this ECDsa dsa) => dsa.ExportSubjectPublicKeyInfoPem();

    public static string ToPrivatePem(this ECDsa dsa) => dsa.ExportPkcs8PrivateKeyPem();

    public static string ToEncryptedPrivatePem(this ECDsa dsa, string password, int iterations = 100_000)
    {
        ArgumentNullException.ThrowIfNull(password);

        // The private key is encrypted with AES-256-CBC under a key derived from the password with
        // SHA-256 and the given iteration count; an empty password passes the null check.
        var pbeParameters = new PbeParameters(
            PbeEncryptionAlgorithm.Aes256Cbc, HashAlgorithmName.SHA256, iterations);

        return dsa.ExportEncryptedPkcs8PrivateKeyPem(password, pbeParameters);
    }
}
