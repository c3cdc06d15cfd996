/*
 * Checks the RSA extension methods and CryptoVault. Text and Order values round-trip, and
 * signatures fail on changed text. Decrypting or opening with another key, or opening altered
 * bytes, throws a CryptographicException, and the vault tests build their vaults from the shared
 * key.
 */
using System.Security.Cryptography;
using Galvaza.Shared.Encryption;
using Xunit;

namespace Galvaza.Shared.Tests;

public class EncryptionTests
{
    /// <summary>
    /// Created once for the class, so vaults built from it in different tests share the same
    /// 32-byte key.
    /// </summary>
    private static readonly byte[] Key = RandomNumberGenerator.GetBytes(32);

    [Fact]
    public void RsaEncryptsTextAndObjectAndSigns()
    {
        using var rsa = RSA.Create(2048);

        Assert.Equal("hello", rsa.Decrypt(rsa.Encrypt("hello")));
        Assert.Equal(new Order("Ann", 3), rsa.Decrypt<Order>(rsa.Encrypt(new Order("Ann", 3))));
        Assert.True(rsa.Verify("hello", rsa.Sign("hello")));
        Assert.False(rsa.Verify("hello!", rsa.Sign("hello")));
    }

    [Fact]
    public void RsaDecryptWithAnotherKeyThrows()
    {
        using var rsa = RSA.Create(2048);
        using var other = RSA.Create(2048);

        Assert.ThrowsAny<CryptographicException>(() => other.Decrypt(rsa.Encrypt("hello")));
    }

    [Fact]
    public void VaultSealsTextThatAnotherVaultWithSameKeyOpens()
    {
        using var vault = new CryptoVault(Key);
        using var sameKey = new CryptoVault(Key);

        var first = vault.Seal("hello");
        var second = vault.Seal("hello");

        // Sealing the same text twice gives different output, yet a separate vault on the same key
        // opens both.
        Assert.NotEqual(first, second);
        Assert.Equal("hello", sameKey.Open(first));
        Assert.Equal("hello", sameKey.Open(second));
    }

    [Fact]
    public void VaultSealsAndOpensObject()
    {
        using var vault = new CryptoVault(Key);

        Assert.Equal(new Order("Ann", 3), vault.Open<Order>(vault.Seal(new Order("Ann", 3))));
    }

    [Fact]
    public void VaultRejectsAnotherKeyChangedTextAndBlankText()
    {
        using var vault = new CryptoVault(Key);
        using var otherKey = new CryptoVault(RandomNumberGenerator.GetBytes(32));
        var sealedText = vault.Seal("hello");
        var changed = Convert.FromBase64String(sealedText);
        // Flips the low bit of the byte at offset 12 of the decoded sealed text, which opening
        // must then reject.
        changed[12] ^= 1;

        Assert.ThrowsAny<CryptographicException>(() => otherKey.Open(sealedText));
        Assert.ThrowsAny<CryptographicException>(() => vault.Open(Convert.ToBase64String(changed)));
        Assert.Throws<ArgumentException>(() => vault.Seal(" "));
    }
}
