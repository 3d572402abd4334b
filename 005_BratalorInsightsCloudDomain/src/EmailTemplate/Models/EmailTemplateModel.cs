/*
 * Holds an email template as stored and returned by queries, with aggregate id, ETag and info,
 * plus the required subject, body and archived flag.
 */
using ZettaVision.CloudCore.Domain.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.EmailTemplate.Models
{
  public class EmailTemplateModel : IAggregateModel
  {
    public string Id { get; set; }
    public string ETag { get; set; }
    public AggregateInfoModel AggregateInfo { get; set; }

    [Required]
    public string Subject { get; set; }

    [Required]
    public string Body { get; set; }

    /// <summary>
    /// The query handler compares this as a set with the placeholders recomputed from translated
    /// text, and null counts as empty.
    /// </summary>
    public IEnumerable<string> Placeholders { get; set; }

    [Required]
    public bool Archived { get; set; }
  }
}
