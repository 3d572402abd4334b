/*
 * Declares storing an export under an id, built from a sequence of
 * AngularTranslationExportZipEntryModel entries.
 */
using Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Infrastructure; 

public interface IAngularTranslationExportOrchestrationFileRepository {
    Task InsertAsync(string id, IEnumerable<AngularTranslationExportZipEntryModel> entries, CancellationToken cancellationToken = default);
}
