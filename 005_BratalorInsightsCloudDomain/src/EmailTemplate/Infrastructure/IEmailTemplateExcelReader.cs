/*
 * Reads an uploaded spreadsheet stream into a sequence of email template row models.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.EmailTemplate.Infrastructure
{
    public interface IEmailTemplateExcelReader
    {
        IEnumerable<Models.EmailTemplateExcelRowModel> GetExcelModel(FileStreamModel fileStream);
    }
}
