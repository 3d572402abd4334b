using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Queries;

/// <summary>
/// The latest month of an account, before BeforeMonthId when it is set.
/// </summary>
public class AccountMonthMetricGetLastQuery
{
    [Identifier("Accounts")]
    public string AccountId { get; set; }

    public string BeforeMonthId { get; set; }
}
