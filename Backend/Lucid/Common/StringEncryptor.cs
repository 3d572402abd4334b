using Bratalor.Lucid.Cloud.Domain.Common.Infrastructure;
using Backend.Common;

namespace Backend.Lucid.Common;

/// <summary>The Lucid encryptor: AES with the base64 key of Lucid:EncryptionKey.</summary>
public class StringEncryptor : AesStringEncryptor, IStringEncryptor
{
    public StringEncryptor(IConfiguration configuration)
        : base(configuration, "Lucid:EncryptionKey")
    {
    }
}
