// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
using Bratalor.Chargify.Domain.Common.Models;
using Bratalor.Chargify.Domain.Subscription.Models;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Chargify.Domain.Subscription.Queries;

public enum SubscripitonSortFieldEnum { CreatedAt, Created_At, UpdatedAt, Updated_At }

public class SubscriptionGetAllQuery
{
    public long? CustomerId { get; set; }
    public long? ProductId { get; set; }
    public string State { get; set; }
    public Dictionary<string, string> Metafields { get; set; }
    public string SearchText { get; set; }
    public SubscriptionDateFieldEnum DateField { get; set; }
    public DateTime? StartDateTime { get; set; }
    public DateTime? EndDateTime { get; set; }
    public SortEnum? Sort { get; set; }
    public SubscripitonSortFieldEnum? SortField { get; set; }
    public PageParametersModel PageParameters { get; set; }
}

public class SubscriptionGetAllComponentsQuery
{
    public long Id { get; set; }
}

public class SubscriptionGetByIdQuery
{
    public long Id { get; set; }
}
