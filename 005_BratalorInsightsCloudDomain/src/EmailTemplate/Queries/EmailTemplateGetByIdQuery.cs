/*
 * Query for one email template by id, optionally translated into Language.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.EmailTemplate.Queries
{
  public class EmailTemplateGetByIdQuery
  {
    [Identifier("EmailTemplates")]
    public string Id { get; set; }

    public string Language { get; set; }
  }
}
