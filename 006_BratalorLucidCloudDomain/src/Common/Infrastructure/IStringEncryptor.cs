/*
 * Two-way string transform: Encrypt produces text that Decrypt turns back.
 */
namespace Bratalor.Lucid.Cloud.Domain.Common.Infrastructure;

public interface IStringEncryptor
{
    string Encrypt(string text);

    string Decrypt(string encryptedText);
}
