/*
 * Reads agreements by id, by id through a cache, or by id together with a version, or lists them
 * as a paged result. The lookup used is chosen by the query type passed in.
 */
namespace Bratalor.Central.Cloud.Domain.Agreement.Infrastructure
{
    using System.Threading;
    using System.Threading.Tasks;
    using ZettaVision.CloudCore.Domain;
    using Bratalor.Central.Cloud.Domain.Agreement.Models;
    using Bratalor.Central.Cloud.Domain.Agreement.Queries;

    public interface IAgreementReader
    {
        Task<AgreementModel> HandleAsync(AgreementGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<AgreementModel> HandleAsync(AgreementGetByIdWithCacheQuery query, CancellationToken cancellationToken = default);

        Task<AgreementModel> HandleAsync(AgreementGetByIdAndVersionQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<AgreementModel>> HandleAsync(AgreementGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
