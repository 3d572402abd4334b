/*
 * Declares the license read path: fetching one ProLicenseModel through its by-id query.
 */
using Bratalor.Central.Cloud.Domain.ProLicense.Models;

namespace Bratalor.Central.Cloud.Domain.ProLicense.Queries
{
    public interface IProLicenseQueryHandler
    {
        Task<ProLicenseModel> HandleAsync(ProLicenseGetByIdQuery query, CancellationToken cancellationToken = default);
    }
}
