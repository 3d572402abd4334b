namespace Bratalor.Lucid.Cloud.Domain.Account.Models;

/// <summary>
/// What a scan report shows of the account.
/// </summary>
public class AccountSettingsReportModel
{
    public bool ShowEmail { get; set; }

    public bool ShowPhone { get; set; }

    public bool ShowReferralLink { get; set; }
}
