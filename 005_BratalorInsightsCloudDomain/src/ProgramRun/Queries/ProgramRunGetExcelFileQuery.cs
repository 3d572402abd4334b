/*
 * Wraps the list-with-details query, which holds the list query and a language, for an Excel file
 * request.
 */
using Bratalor.Insights.Cloud.Domain.Files.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Queries
{
    public class ProgramRunGetExcelFileQuery
    {
        public ProgramRunGetAllWithDetailsQuery Query { get; set; }
    }
}
