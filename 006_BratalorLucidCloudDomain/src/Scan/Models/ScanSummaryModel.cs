/*
 * Short listing form of a scan: account, id, client, creation date and remote flag. CreatedDate is
 * not nullable.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Scan.Models;

public class ScanSummaryModel
{
    [Required]
    public string AccountId { get; set; }

    [Required]
    public string Id { get; set; }

    [Required]
    public string ClientId { get; set; }

    public DateTime CreatedDate { get; set; }

    [Required]
    public bool Remote { get; set; }
}
