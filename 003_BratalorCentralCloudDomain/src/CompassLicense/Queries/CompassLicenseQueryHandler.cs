/*
 * Reads one license from the Compass license web client by account id and license id and maps the
 * response into a CompassLicenseModel through CompassLicenseMapper.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.CompassLicense.Models;
using Bratalor.Compass.WebClient.Domain.License;

namespace Bratalor.Central.Cloud.Domain.CompassLicense.Queries
{
    public class CompassLicenseQueryHandler : ICompassLicenseQueryHandler
    {
        private readonly ILicenseWebClient compassLicenseWebClient;

        public CompassLicenseQueryHandler(
            ILicenseWebClient compassLicenseWebClient
            )
        {
            this.compassLicenseWebClient = compassLicenseWebClient;
        }

        public async Task<CompassLicenseModel> HandleAsync(CompassLicenseGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            var identityInfo = await compassLicenseWebClient.HandleAsync(new Compass.WebClient.Domain.License.Queries.LicenseGetByIdQuery
            {
                AccountId = query.AccountId,
                Id = query.Id,
            }, cancellationToken).ConfigureAwait(false);

            // Nothing here catches exceptions, so a failure from the web client, including a
            // license that isn't found, reaches the caller unchanged.
            return CompassLicenseMapper.Map(identityInfo);
        }
    }
}
