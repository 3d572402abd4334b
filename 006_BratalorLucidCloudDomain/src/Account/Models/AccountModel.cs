using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Account.Models;

/// <summary>
/// Read model of an account: the stored account with its calculated license kill date and status.
/// </summary>
public class AccountModel : IAggregateModel
{
    public string Id { get; set; }

    public string ETag { get; set; }

    public AggregateInfoModel AggregateInfo { get; set; }

    public AccountCustomerModel Customer { get; set; }

    public AccountLicenseModel License { get; set; }

    public AccountSettingsModel Settings { get; set; }

    public AccountBusinessProfileModel BusinessProfile { get; set; }

    public string MasterClientId { get; set; }

    public bool ExemptFromDeviceLimit { get; set; }
}
