namespace Bratalor.Lucid.Cloud.Domain.Common.Models;

/// <summary>
/// A phone number split from its extension.
/// </summary>
public class PhoneWithExtensionModel
{
    public string Phone { get; set; }

    public string Extension { get; set; }
}
