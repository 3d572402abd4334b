/*
 * Two-way string contract: Encrypt turns text into cipher text, and Decrypt takes that cipher text
 * back to the original text.
 */
#nullable enable

namespace Bratalor.Insights.Cloud.Domain.Common.Infrastructure
{
    public interface IStringEncryptor
    {
        string Encrypt(string text);
        string Decrypt(string encryptedText);
    }
}
