/*
 * Looks up one scan result. Both ids in the query are validated, then the reader performs the
 * lookup and its result is returned unchanged. The create handler gives a scan result the same id
 * as its scan.
 */
using System.Threading;
using System.Threading.Tasks;

using ZettaVision.CloudCore.Domain;

using Bratalor.Lucid.Cloud.Domain.ScanResult.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.ScanResult.Models;

namespace Bratalor.Lucid.Cloud.Domain.ScanResult.Queries;

public class ScanResultQueryHandler : IScanResultQueryHandler
{
    private readonly IScanResultReader scanResultReader;

    public ScanResultQueryHandler(IScanResultReader ScanResultReader)
    {
        this.scanResultReader = ScanResultReader;
    }

    public async Task<ScanResultModel> HandleAsync(ScanResultGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        // The account id is checked before the scan result id, and the reader is called only after
        // both validator calls return.
        RequiredStringValidator.Validate(query.AccountId, "AccountId");
        RequiredStringValidator.Validate(query.Id, "Id");

        return await this.scanResultReader.HandleAsync(query, cancellationToken)
            .ConfigureAwait(false);
    }
}
