/*
 * Two string-to-string operations: encrypting text and decrypting encrypted text.
 */
namespace Bratalor.Central.Cloud.Domain.Common.Infrastructure;

public interface IStringEncryptor
{
    string Encrypt(string text);
    string Decrypt(string encryptedText);
}
