/*
 * Derives a P-256 ECDSA key from a password and salt, so the same pair always rebuilds the same
 * key.
 */
using System.Security.Cryptography;
using System.Text;

namespace Galvaza.Shared.Encryption;

public static class EcDsaHelper
{
    private const int SeedSize = 32;
    private const int Iterations = 1_000_000;
    
    public static ECDsa CreateEcDsa(this string password, string salt)
    {
        ArgumentNullException.ThrowIfNull(password);
        ArgumentNullException.ThrowIfNull(salt);

        var saltBytes = Encoding.UTF8.GetBytes(salt);
        // PBKDF2 with SHA-256 over one million iterations stretches the password and UTF-8 salt
        // into 32 bytes, the size of a P-256 private scalar.
        var derived = Rfc2898DeriveBytes.Pbkdf2(
            password,
            saltBytes,
            Iterations,
            HashAlgorithmName.SHA256,
            SeedSize);
        var curve = ECCurve.NamedCurves.nistP256;

        var parameters = new ECParameters
        {
            Curve = curve,
            D = derived,
        };

        var dsa = ECDsa.Create();
        dsa.ImportParameters(parameters);

        return dsa;
    }
}
