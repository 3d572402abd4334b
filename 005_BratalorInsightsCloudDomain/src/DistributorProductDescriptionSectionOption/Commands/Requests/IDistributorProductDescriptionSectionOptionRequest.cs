using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a DistributorProductDescriptionSectionOptionCommand can carry.
    /// </summary>
    public interface IDistributorProductDescriptionSectionOptionRequest : IAggregateRequest
    {
    }
}
