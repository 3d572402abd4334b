/*
 * Names one month of metrics by both the account it belongs to and its own id, each tagged with
 * its collection name.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Queries;

/// <summary>
/// One month of an account.
/// </summary>
public class AccountMonthMetricGetByIdQuery
{
    [Identifier("Accounts")]
    public string AccountId { get; set; }

    [Identifier("AccountMonthMetrics")]
    public string Id { get; set; }
}
