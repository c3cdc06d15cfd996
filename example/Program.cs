/*
 * Runs the helpers on the first argument: prints its SHA-256, seals and opens it with a vault on a
 * random key, signs and checks it in an envelope, then RSA-encrypts and decrypts it.
 */
using System.Security.Cryptography;
using Galvaza.Shared.Encryption;

if (args.Length == 0)
{
    Console.Error.WriteLine("usage: dotnet run --project example -- \"some text\"");
    return 1;
}

var text = args[0];
Console.WriteLine($"SHA-256:          {text.ToSha256()}");

using (var vault = new CryptoVault(RandomNumberGenerator.GetBytes(32)))
{
    var sealedText = vault.Seal(text);
    Console.WriteLine($"Vault sealed:     {sealedText}");
    Console.WriteLine($"Vault opened:     {vault.Open(sealedText)}");
}

// The fixed password and salt give the same ECDsa key on every run.
using var dsa = "example password".CreateEcDsa("example salt");
var envelope = dsa.SignEnvelope(text);
Console.WriteLine($"Envelope JSON:    {envelope.PayloadJson}");
Console.WriteLine($"Envelope signed:  {envelope.Signature}");
Console.WriteLine($"Envelope valid:   {dsa.VerifyEnvelope(envelope)}");

using var rsa = RSA.Create(2048);
var encrypted = rsa.Encrypt(text);
Console.WriteLine($"RSA encrypted:    {encrypted}");
Console.WriteLine($"RSA decrypted:    {rsa.Decrypt(encrypted)}");
return 0;
