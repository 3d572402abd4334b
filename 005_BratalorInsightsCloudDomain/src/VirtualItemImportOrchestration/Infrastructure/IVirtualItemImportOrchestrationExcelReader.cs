/*
 * Declares a synchronous parse of a stream into a sequence of Excel row models used for import.
 */
using Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Infrastructure;

public interface IVirtualItemImportOrchestrationExcelReader
{
    IEnumerable<VirtualItemImportOrchestrationExcelRowModel> GetExcelModel(Stream fileStream);
}
