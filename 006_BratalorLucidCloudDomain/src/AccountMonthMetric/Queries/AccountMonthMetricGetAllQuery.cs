using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Queries;

/// <summary>
/// Months of one account, oldest first unless asked otherwise; BeforeMonthId keeps months before it.
/// </summary>
[Identifier("AccountMonthMetrics")]
public class AccountMonthMetricGetAllQuery
{
    public AccountMonthMetricGetAllQuery()
    {
        OrderByDirection = OrderByDirectionEnum.Asc;
        Paged = true;
    }

    public PageParametersModel PageParameters { get; set; }

    [Identifier("Accounts")]
    public string AccountId { get; set; }

    public string BeforeMonthId { get; set; }

    public OrderByDirectionEnum OrderByDirection { get; set; }

    public bool Paged { get; set; }
}
