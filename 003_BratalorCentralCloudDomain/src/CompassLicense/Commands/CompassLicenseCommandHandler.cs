/*
 * Releases a license and returns its state after the release. It sends a release request to the
 * Compass license web client, then reads the license back through the query handler. Only the
 * account id and license id are copied into the web client's license identifier; the command's
 * ETag and user id are not passed on.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.CompassLicense.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CompassLicense.Models;
using Bratalor.Central.Cloud.Domain.CompassLicense.Queries;
using Bratalor.Compass.WebClient.Domain.Client.Commands;
using Bratalor.Compass.WebClient.Domain.License.Commands.Requests;
using Bratalor.Compass.WebClient.Domain.License;

namespace Bratalor.Central.Cloud.Domain.CompassLicense.Commands
{
    public class CompassLicenseCommandHandler : ICompassLicenseCommandHandler
    {
        private readonly ILicenseWebClient compassLicenseWebClient;
        private readonly ICompassLicenseQueryHandler compassLicenseQueryHandler;

        public CompassLicenseCommandHandler(
            ILicenseWebClient compassLicenseWebClient,
            ICompassLicenseQueryHandler compassLicenseQueryHandler
            )
        {
            this.compassLicenseWebClient = compassLicenseWebClient;
            this.compassLicenseQueryHandler = compassLicenseQueryHandler;
        }

        public async Task<CompassLicenseModel> HandleAsync(CompassLicenseCommand<CompassLicenseReleaseRequest> command, CancellationToken cancellationToken = default)
        {
            // The web client's reply is discarded; the returned model comes solely from the
            // follow-up read.
            await compassLicenseWebClient.HandleAsync(new LicenseCommand<ReleaseLicenseRequest>
            (
                new LicenseIdentifier
                {
                    AccountId = command.Identifier.AccountId,
                    Id = command.Identifier.Id,
                },
                new ReleaseLicenseRequest()
            ), cancellationToken).ConfigureAwait(false);

            // This read runs only after the release call completes, so if the release throws, no
            // read happens and the exception reaches the caller.
            return await compassLicenseQueryHandler.HandleAsync(new CompassLicenseGetByIdQuery
            {
                AccountId = command.Identifier.AccountId,
                Id = command.Identifier.Id,
            }, cancellationToken).ConfigureAwait(false);
        }
    }
}
