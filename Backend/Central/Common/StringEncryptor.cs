using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Backend.Common;

namespace Backend.Central.Common;

/// <summary>The Central encryptor: AES with the base64 key of Central:EncryptionKey.</summary>
public class StringEncryptor : AesStringEncryptor, IStringEncryptor
{
    public StringEncryptor(IConfiguration configuration)
        : base(configuration, "Central:EncryptionKey")
    {
    }
}
