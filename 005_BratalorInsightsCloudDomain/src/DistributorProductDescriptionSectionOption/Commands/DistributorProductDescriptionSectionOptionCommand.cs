/*
 * Pairs a description-section option identifier with a request of type T and the acting user id,
 * and passes all three to the AggregateCommand base. The constraint limits T to option requests.
 * The command handler picks its overload by T: create, change or change-order.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Infrastructure;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Queries;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Commands
{
    public class DistributorProductDescriptionSectionOptionCommand<T> : AggregateCommand<DistributorProductDescriptionSectionOptionIdentifier, T>
        where T : IDistributorProductDescriptionSectionOptionRequest
    {
        public DistributorProductDescriptionSectionOptionCommand(DistributorProductDescriptionSectionOptionIdentifier identifier, T request, string userId) : base(identifier, request, userId)
        {
        }
    }
}
