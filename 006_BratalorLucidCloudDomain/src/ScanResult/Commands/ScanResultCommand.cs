/*
 * Pairs a scan-result request with the identifier of the scan result it targets.
 */
namespace Bratalor.Lucid.Cloud.Domain.ScanResult.Commands;

using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.ScanResult.Commands.Requests;


public class ScanResultCommand<T> : AggregateCommand<ScanResultIdentifier, T>
    where T : IScanResultRequest
{
    /// <summary>
    /// All three arguments pass unchanged to the base constructor, and userId defaults to null.
    /// </summary>
    public ScanResultCommand(ScanResultIdentifier identifier, T request, string userId = null)
        : base(identifier, request, userId)
    {
    }
}
