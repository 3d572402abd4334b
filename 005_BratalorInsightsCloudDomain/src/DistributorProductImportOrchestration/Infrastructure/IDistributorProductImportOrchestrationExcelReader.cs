/*
 * Parses an Excel file stream into a sequence of
 * DistributorProductImportOrchestrationExcelRowModel items, synchronously and without a
 * cancellation token.
 */
using System.Collections.Generic;
using System.IO;
using Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Infrastructure
{
    public interface IDistributorProductImportOrchestrationExcelReader
    {
        IEnumerable<DistributorProductImportOrchestrationExcelRowModel> GetExcelModel(Stream fileStream);
    }
}
