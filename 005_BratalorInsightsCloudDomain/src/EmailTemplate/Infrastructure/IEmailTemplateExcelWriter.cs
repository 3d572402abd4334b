/*
 * Turns email template row models, the same type the Excel reader yields, into spreadsheet file
 * bytes.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.EmailTemplate.Infrastructure
{
    public interface IEmailTemplateExcelWriter
    {
        byte[] GetFileAsBytes(IEnumerable<Models.EmailTemplateExcelRowModel> rowModels);
    }
}
