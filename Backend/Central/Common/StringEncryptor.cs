using System.Security.Cryptography;
using System.Text;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;

namespace Backend.Central.Common;

/// <summary>AES (CBC, PKCS7) with the base64 key of Central:EncryptionKey; the output is base64 of a fresh IV followed by the cipher text.</summary>
public class StringEncryptor : IStringEncryptor
{
    private readonly byte[] key;

    public StringEncryptor(IConfiguration configuration)
    {
        key = Convert.FromBase64String(configuration["Central:EncryptionKey"] ?? throw new InvalidOperationException("Central:EncryptionKey is not set."));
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
