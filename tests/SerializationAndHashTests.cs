/*
 * Checks the crypto JSON helpers and the hash extensions. Order values serialize to compact
 * camelCase JSON and read back equal, bad JSON input throws, and the hashes of "abc" match fixed
 * upper-case hex digests.
 */
using System.Security.Cryptography;
using Galvaza.Shared.Encryption;
using Xunit;

namespace Galvaza.Shared.Tests;

/// <summary>
/// Record value equality lets the tests compare decoded objects directly with Assert.Equal.
/// </summary>
public sealed record Order(string Customer, int Quantity);

public class SerializationAndHashTests
{
    [Fact]
    public void CryptoJsonIsCompactCamelCaseAndReadsBack()
    {
        var json = new Order("Ann", 3).ToCryptoJson();

        Assert.Equal("""{"customer":"Ann","quantity":3}""", json);
        Assert.Equal(new Order("Ann", 3), json.FromCryptoJson<Order>());
    }

    [Fact]
    public void FromCryptoJsonRejectsNullLiteralAndBlankText()
    {
        // The JSON literal null is refused with a CryptographicException, whereas whitespace-only
        // text fails as an argument error.
        Assert.Throws<CryptographicException>(() => "null".FromCryptoJson<Order>());
        Assert.Throws<ArgumentException>(() => " ".FromCryptoJson<Order>());
    }

    [Fact]
    public void HashesGiveKnownUpperCaseHex()
    {
        Assert.Equal("BA7816BF8F01CFEA414140DE5DAE2223B00361A396177A9CB410FF61F20015AD", "abc".ToSha256());
        Assert.Equal(
            "DDAF35A193617ABACC417349AE20413112E6FA4E89A97EA20A9EEEE64B55D39A" +
            "2192992A274FC1A836BA3C23A3FEEBBD454D4423643CE80E2A9AC94FA54CA49F",
            "abc".ToSha512());
        Assert.Throws<ArgumentException>(() => " ".ToSha256());
        Assert.Throws<ArgumentException>(() => "".ToSha512());
    }
}
