/*
 * Builds ECDsa instances from PEM text holding a private key, a public key, or a
 * password-encrypted private key; the caller owns and disposes each returned instance.
 */
using System.Security.Cryptography;

namespace Galvaza.Shared.Encryption;

public static class EcDsaLoaderExtensions
{
    public static ECDsa ToEcDsaFromPrivate(this string pemContent)
    {
        ArgumentNullException.ThrowIfNull(pemContent);

        var dsa = ECDsa.Create();
        // ImportFromPem reads whichever supported key label it finds, so this and
        // ToEcDsaFromPublic behave identically.
        dsa.ImportFromPem(pemContent);

        return dsa;
    }

    public static ECDsa ToEcDsaFromPublic(this string pemContent)
    {
        ArgumentNullException.ThrowIfNull(pemContent);

        var dsa = ECDsa.Create();
        dsa.ImportFromPem(pemContent);

        return dsa;
    }

    public static ECDsa ToEcDsaFromEncryptedPrivate(this string pemContent, string password)
    {
        ArgumentNullException.ThrowIfNull(pemContent);
        ArgumentNullException.ThrowIfNull(password);

        var dsa = ECDsa.Create();
        // The password decrypts the PKCS#8 block; a wrong password makes the import throw.
        dsa.ImportFromEncryptedPem(pemContent, password);

        return dsa;
    }
}
