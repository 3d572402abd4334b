/*
 * Exposes the same four agreement lookups as the reader: by id and version, by id, by id with
 * cache, and a paged list of all agreements, each chosen by its query type.
 */
namespace Bratalor.Central.Cloud.Domain.Agreement.Queries
{
    using System.Threading;
    using System.Threading.Tasks;
    using ZettaVision.CloudCore.Domain;
    using Bratalor.Central.Cloud.Domain.Agreement.Models;

    public interface IAgreementQueryHandler
    {
        Task<AgreementModel> HandleAsync(AgreementGetByIdAndVersionQuery query, CancellationToken cancellationToken = default);

        Task<AgreementModel> HandleAsync(AgreementGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<AgreementModel> HandleAsync(AgreementGetByIdWithCacheQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<AgreementModel>> HandleAsync(AgreementGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
