using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Scan.Queries;

/// <summary>
/// One scan with its result and everything the result names, translated when a language is given.
/// </summary>
public class ScanGetByIdWithDetailsQuery
{
    [Identifier("Accounts")]
    public string AccountId { get; set; }

    [Identifier("Scans")]
    public string Id { get; set; }

    public string Language { get; set; }
}
