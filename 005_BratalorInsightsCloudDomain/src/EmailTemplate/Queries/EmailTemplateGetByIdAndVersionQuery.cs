/*
 * Query for one email template by id and version number, optionally translated into Language.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.EmailTemplate.Queries
{
  public class EmailTemplateGetByIdAndVersionQuery
  {
    [Identifier("EmailTemplates")]
    public string Id { get; set; }

    [Identifier("Versions")]
    public int Version { get; set; }

    public string Language { get; set; }
  }
}
