/*
 * Seals and opens strings with a ChaCha20-Poly1305 cipher built from the record's key; the vault
 * owns that cipher, so dispose it when done.
 */
using System.Security.Cryptography;

namespace Galvaza.Shared.Encryption;

public record CryptoVault(byte[] Key) : IDisposable
{
    private readonly ChaCha20Poly1305 _cipher = new(Key);

    public void Dispose() => _cipher.Dispose();

    public string Seal(string data)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(data);
        // A fresh random nonce is drawn on every Seal call, so sealing the same text twice uses
        // different nonces.
        var nonce = RandomNumberGenerator.GetBytes(ChaCha20Poly1305Extensions.NonceSize);

        return _cipher.Encrypt(data, nonce);
    }

    public string Open(string cipherText)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(cipherText);

        return _cipher.Decrypt(cipherText);
    }
}
