/*
 * Declares promotion writes as two HandleAsync overloads, create and change, each told apart by
 * the request type in PromotionCommand and returning the resulting PromotionModel.
 */
using Bratalor.Central.Cloud.Domain.Promotion.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Promotion.Models;

namespace Bratalor.Central.Cloud.Domain.Promotion.Commands
{
    public interface IPromotionCommandHandler
    {
        Task<PromotionModel> HandleAsync(PromotionCommand<PromotionCreateRequest> command, CancellationToken cancellationToken = default);
        Task<PromotionModel> HandleAsync(PromotionCommand<PromotionChangeRequest> command, CancellationToken cancellationToken = default);
    }
}
