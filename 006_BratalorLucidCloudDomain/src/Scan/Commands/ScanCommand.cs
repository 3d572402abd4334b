/*
 * Binds a scan identifier to a scan request and an optional user id for the HandleAsync overloads
 * of ScanCommandHandler.
 */
using ZettaVision.CloudCore.Domain;

using Bratalor.Lucid.Cloud.Domain.Scan.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Scan.Commands;

public class ScanCommand<T> : AggregateCommand<ScanIdentifier, T>
    where T : IScanRequest
{
    public ScanCommand(ScanIdentifier identifier, T request, string userId = null)
        : base(identifier, request, userId)
    {
    }
}
