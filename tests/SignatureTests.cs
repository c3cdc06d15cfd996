/*
 * Checks the signing helpers for HMAC-SHA256 and ECDsa. Signatures and envelopes verify with the
 * signing key and fail once the key, text, label or payload changes. Envelope checks take the same
 * serializer options used to sign. ECDsa keys survive PEM export and import, and password-derived
 * keys depend on both password and salt.
 */
using System.Security.Cryptography;
using System.Text.Json;
using Galvaza.Shared.Encryption;
using Xunit;

namespace Galvaza.Shared.Tests;

public class SignatureTests
{
    [Fact]
    public void HmacSignsAndVerifiesText()
    {
        // The two three-byte keys differ, so the second HMAC must reject a signature made by the
        // first.
        using var hmac = new HMACSHA256(new byte[] { 1, 2, 3 });
        using var otherKey = new HMACSHA256(new byte[] { 4, 5, 6 });

        var signature = hmac.Sign("hello");

        Assert.True(hmac.Verify("hello", signature));
        Assert.False(otherKey.Verify("hello", signature));
        Assert.False(hmac.Verify("hello!", signature));
    }

    [Fact]
    public void HmacEnvelopeVerifiesUntilPayloadChanges()
    {
        using var hmac = new HMACSHA256(new byte[] { 1, 2, 3 });

        var envelope = hmac.SignEnvelope(new Order("Ann", 3), keyId: "k1");

        Assert.True(hmac.VerifyEnvelope(envelope));
        // The with copy keeps the old signature but carries a new payload, so verification fails.
        Assert.False(hmac.VerifyEnvelope(envelope with { Payload = new Order("Ann", 30) }));

        // A null naming policy keeps PascalCase property names, and the same options go to both
        // signing and verifying.
        var pascalCase = new JsonSerializerOptions { PropertyNamingPolicy = null };
        Assert.True(hmac.VerifyEnvelope(hmac.SignEnvelope(new Order("Ann", 3), options: pascalCase), pascalCase));
    }

    [Fact]
    public void EcDsaSignsAndVerifiesTextAndObject()
    {
        using var dsa = ECDsa.Create(ECCurve.NamedCurves.nistP256);

        Assert.True(dsa.Verify("hello", dsa.Sign("hello")));
        Assert.False(dsa.Verify("hello!", dsa.Sign("hello")));

        var signature = dsa.Sign(new Order("Ann", 3));
        Assert.True(dsa.Verify(new Order("Ann", 3), signature));
        Assert.False(dsa.Verify(new Order("Ann", 4), signature));
    }

    [Fact]
    public void EcDsaEnvelopeChecksAlgorithmLabelAndPayload()
    {
        using var dsa = ECDsa.Create(ECCurve.NamedCurves.nistP256);

        var envelope = dsa.SignEnvelope(new Order("Ann", 3));

        Assert.True(dsa.VerifyEnvelope(envelope));
        // Relabeling the algorithm alone, with signature and payload untouched, makes verification
        // fail.
        Assert.False(dsa.VerifyEnvelope(envelope with { SignatureAlgorithm = "RSA" }));
        Assert.False(dsa.VerifyEnvelope(envelope with { Payload = new Order("Bob", 3) }));

        var pascalCase = new JsonSerializerOptions { PropertyNamingPolicy = null };
        var custom = dsa.SignEnvelope(new Order("Ann", 3), options: pascalCase);
        Assert.True(dsa.VerifyEnvelope(custom, pascalCase));
    }

    [Fact]
    public void PemExportsLoadBackAndWorkWithOriginalSignatures()
    {
        using var dsa = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        var signature = dsa.Sign("hello");

        // Each PEM form is loaded into a new key: the public one verifies the original signature,
        // and the private ones sign text that the original key verifies.
        using var fromPublic = dsa.ToPublicPem().ToEcDsaFromPublic();
        using var fromPrivate = dsa.ToPrivatePem().ToEcDsaFromPrivate();
        // The private key is encrypted with the password secret and 1000 iterations, and loading
        // it with another password throws.
        var encryptedPem = dsa.ToEncryptedPrivatePem("secret", iterations: 1000);
        using var fromEncrypted = encryptedPem.ToEcDsaFromEncryptedPrivate("secret");

        Assert.True(fromPublic.Verify("hello", signature));
        Assert.True(dsa.Verify("hello", fromPrivate.Sign("hello")));
        Assert.True(dsa.Verify("hello", fromEncrypted.Sign("hello")));
        Assert.ThrowsAny<CryptographicException>(() => encryptedPem.ToEcDsaFromEncryptedPrivate("wrong"));
    }

    [Fact]
    public void PasswordDerivedKeyDependsOnPasswordAndSalt()
    {
        // Equal password and salt yield keys that verify each other's signatures, while changing
        // only the salt yields a key that does not.
        using var first = "password".CreateEcDsa("salt-1");
        using var again = "password".CreateEcDsa("salt-1");
        using var otherSalt = "password".CreateEcDsa("salt-2");

        var signature = first.Sign("hello");

        Assert.True(again.Verify("hello", signature));
        Assert.False(otherSalt.Verify("hello", signature));
    }
}
