/*
 * Describes a paged search over subscription insights imports, with optional filters by customer,
 * creation and modification time windows, status, insights account and free search text.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Queries;

/// <summary>
/// Carries the same SubscriptionInsightsImports identifier that the by-id query puts on its Id.
/// </summary>
[Identifier("SubscriptionInsightsImports")]
public class SubscriptionInsightsImportGetAllQuery
{
    public PageParametersModel PageParameters { get; set; } = default!;
    public string CustomerId { get; set; }

    public DateTime? CreatedOnOrAfter { get; set; }
    public DateTime? CreatedBefore { get; set; }

    public DateTime? ModifiedOnOrAfter { get; set; }
    public DateTime? ModifiedBefore { get; set; }

    public ProcessStatusEnum? Status { get; set; }

    public string InsightsAccountId { get; set; }
    public string SearchText { get; set; }
}
