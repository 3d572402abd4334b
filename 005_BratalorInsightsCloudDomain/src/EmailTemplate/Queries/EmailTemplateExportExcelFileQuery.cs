/*
 * Query for the spreadsheet export. The handler filters on Archived only when it has a value.
 */
namespace Bratalor.Insights.Cloud.Domain.EmailTemplate.Queries
{
  public class EmailTemplateExportExcelFileQuery
  {
    public bool? Archived { get; set; }
  }
}
