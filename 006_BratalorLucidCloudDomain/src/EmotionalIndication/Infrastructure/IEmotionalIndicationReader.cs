/*
 * Read contract for emotional indications that takes the query objects from the Queries namespace.
 * A by-id lookup yields one model and a get-all query yields one PagedResult page.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Models;
using Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Queries;

namespace Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Infrastructure;

public interface IEmotionalIndicationReader
{
    Task<EmotionalIndicationModel> HandleAsync(
        EmotionalIndicationGetByIdQuery query,
        CancellationToken cancellationToken = default);

    Task<PagedResult<EmotionalIndicationModel>> HandleAsync(
        EmotionalIndicationGetAllQuery query,
        CancellationToken cancellationToken = default);
}
