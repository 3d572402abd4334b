namespace Bratalor.Lucid.Cloud.Domain.Account.Models;

/// <summary>
/// An account's settings.
/// </summary>
public class AccountSettingsModel
{
    public AccountSettingsReportModel Report { get; set; }

    public string LanguageId { get; set; }
}
