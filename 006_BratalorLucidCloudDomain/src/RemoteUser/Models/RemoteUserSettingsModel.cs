namespace Bratalor.Lucid.Cloud.Domain.RemoteUser.Models;

/// <summary>
/// A remote user's settings.
/// </summary>
public class RemoteUserSettingsModel
{
    public string LanguageId { get; set; }
}
