/*
 * Query for a page of email templates, optionally filtered by archived state and blob modification
 * time. Language selects a translation, and null, empty or "en" leaves the text untranslated.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using System;

namespace Bratalor.Insights.Cloud.Domain.EmailTemplate.Queries
{
  [Identifier("EmailTemplates")]
  public class EmailTemplateGetAllQuery
  {
    public PageParametersModel PageParameters { get; set; }
    public bool? Archived { get; set; }
    public DateTime? BlobModifiedOnOrAfter { get; set; }
    public string Language { get; set; }
  }
}
