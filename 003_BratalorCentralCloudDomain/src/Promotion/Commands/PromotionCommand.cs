/*
 * Command envelope that ties a promotion identifier to a promotion request of type T, and passes
 * both with an optional user id to AggregateCommand.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.Promotion.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.Promotion.Commands
{
    public class PromotionCommand<T> : AggregateCommand<PromotionIdentifier, T> where T : IPromotionRequest
    {
        public PromotionCommand(PromotionIdentifier identifier, T request, string userId = null) : base(identifier,
            request, userId)
        {
        }
    }
}
