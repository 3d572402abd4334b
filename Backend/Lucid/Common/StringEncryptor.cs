using System.Security.Cryptography;
using System.Text;
using Bratalor.Lucid.Cloud.Domain.Common.Infrastructure;

namespace Backend.Lucid.Common;

/// <summary>AES (CBC, PKCS7) with the base64 key of Lucid:EncryptionKey; the output is base64 of a fresh IV followed by the cipher text.</summary>
public class StringEncryptor : IStringEncryptor
{
    private readonly byte[] key;

    public StringEncryptor(IConfiguration configuration)
    {
        key = Convert.FromBase64String(configuration["Lucid:EncryptionKey"] ?? throw new InvalidOperationException("Lucid:EncryptionKey is not set."));
    }

    public string Encrypt(string text)
    {
        using var aes = Aes.Create();
        aes.Key = key;
        aes.GenerateIV();
        var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV);
        return Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
    }

    public string Decrypt(string encryptedText)
    {
        var bytes = Convert.FromBase64String(encryptedText);
        using var aes = Aes.Create();
        aes.Key = key;
        return Encoding.UTF8.GetString(aes.DecryptCbc(bytes.AsSpan(16), bytes.AsSpan(0, 16)));
    }
}
