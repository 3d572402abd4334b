using System.Security.Cryptography;
using System.Text;

namespace Backend.Common;

/// <summary>AES (CBC, PKCS7) with a base64 key from settings; the output is base64 of a fresh IV followed by the cipher text.</summary>
public abstract class AesStringEncryptor
{
    private readonly byte[] key;

    protected AesStringEncryptor(IConfiguration configuration, string setting)
    {
        key = Convert.FromBase64String(configuration[setting] ?? throw new InvalidOperationException($"{setting} is not set."));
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
