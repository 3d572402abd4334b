/*
 * Releases a product license through the web client, then reads the license back and returns it as
 * a ProLicenseModel. The handler only translates: the central ProLicenseIdentifier becomes a
 * ProductLicenseIdentifier with the same ClinicId and Id, and an empty
 * ReleaseProductLicenseRequest is sent. The read goes through IProLicenseQueryHandler, so the
 * result is shaped by ProLicenseMapper, the same as a plain get-by-id.
 */
using Bratalor.Central.Cloud.Domain.ProLicense.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ProLicense.Models;
using Bratalor.Central.Cloud.Domain.ProLicense.Queries;
using Bratalor.Pro.WebClient.Domain.ProductLicense;
using Bratalor.Pro.WebClient.Domain.ProductLicense.Commands;
using Bratalor.Pro.WebClient.Domain.ProductLicense.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.ProLicense.Commands;

public class ProLicenseCommandHandler : IProLicenseCommandHandler
{
    private readonly IProductLicenseWebClient productLicenseWebClient;
    private readonly IProLicenseQueryHandler proLicenseQueryHandler;

    public ProLicenseCommandHandler(IProductLicenseWebClient productLicenseWebClient,
        IProLicenseQueryHandler proLicenseQueryHandler)
    {
        this.productLicenseWebClient = productLicenseWebClient;
        this.proLicenseQueryHandler = proLicenseQueryHandler;
    }

    /// <summary>
    /// The two awaits run in sequence: the read starts only after the release call has completed,
    /// so the model is fetched after the release. If the release throws, no read is made.
    /// </summary>
    public async Task<ProLicenseModel> HandleAsync(ProLicenseCommand<ProLicenseReleaseRequest> command,
        CancellationToken cancellationToken = default)
    {
        var releaseProductLicenseCommand = new ProductLicenseCommand<ReleaseProductLicenseRequest>(
            new ProductLicenseIdentifier()
            {
                ClinicId = command.Identifier.ClinicId,
                Id = command.Identifier.Id
            }, new ReleaseProductLicenseRequest());
        // ConfigureAwait(false) lets the continuation run without resuming on the caller's
        // synchronization context.
        await productLicenseWebClient
            .HandleAsync(releaseProductLicenseCommand, cancellationToken)
            .ConfigureAwait(false);
        // Builds the query from the command's identifier, so the same ClinicId and Id address both
        // the release and the read.
        var model = await proLicenseQueryHandler.HandleAsync(new ProLicenseGetByIdQuery()
        {
            ClinicId = command.Identifier.ClinicId,
            Id = command.Identifier.Id
        }, cancellationToken).ConfigureAwait(false);
        return model;
    }
}
