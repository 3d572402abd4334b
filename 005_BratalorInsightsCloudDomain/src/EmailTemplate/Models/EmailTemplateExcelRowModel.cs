/*
 * Holds one spreadsheet row for an email template: id, subject, body and archived flag. The
 * constructor sets the flag to false.
 */
namespace Bratalor.Insights.Cloud.Domain.EmailTemplate.Models
{
  public class EmailTemplateExcelRowModel
  {
    public EmailTemplateExcelRowModel()
    {
      Archived = false;
    }
    public string Id { get; set; }
    public string Subject { get; set; }
    public string Body { get; set; }
    public bool Archived { get; set; }
  }
}
