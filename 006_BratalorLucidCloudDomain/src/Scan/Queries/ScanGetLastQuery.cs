/*
 * Names the account and client whose most recent scan is wanted; ClientId is required, AccountId
 * is not.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Scan.Queries;

/// <summary>
/// A client's latest scan.
/// </summary>
public class ScanGetLastQuery
{
    [Identifier("Accounts")]
    public string AccountId { get; set; }

    [Required]
    public string ClientId { get; set; }
}
