using Backend.Host;
using Backend.Insights.Orchestration;
using Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.TextTranslationExportOrchestration;

public class TextTranslationExportOrchestrationRepository : OrchestrationRepository<TextTranslationExportOrchestrationIdentifier, TextTranslationExportOrchestrationModel>, ITextTranslationExportOrchestrationRepository
{
    public TextTranslationExportOrchestrationRepository(InsightsStore store)
        : base(store)
    {
    }
}

public class TextTranslationExportOrchestrationReader : InsightsOrchestrationReader<TextTranslationExportOrchestrationIdentifier, TextTranslationExportOrchestrationModel>, ITextTranslationExportOrchestrationReader
{
    public TextTranslationExportOrchestrationReader(InsightsStore store)
        : base(store)
    {
    }
}

public class TextTranslationExportOrchestrationLocalizationFileRepository : ITextTranslationExportOrchestrationLocalizationFileRepository, ITextTranslationExportOrchestrationLocalizationFileReader
{
    private readonly InsightsFiles files;

    public TextTranslationExportOrchestrationLocalizationFileRepository(InsightsFiles files)
    {
        this.files = files;
    }

    public Task InsertAsync(string id, Stream stream, CancellationToken cancellationToken = default) => files.PutAsync("TextTranslationExportOrchestrationLocalization", id, stream);

    public Task InsertAsync(string id, byte[] bytes, CancellationToken cancellationToken = default)
    {
        files.Put("TextTranslationExportOrchestrationLocalization", id, bytes);
        return Task.CompletedTask;
    }

    public Task<byte[]> GetAsByteArrayAsync(string id, CancellationToken cancellationToken = default) => Task.FromResult(files.Get("TextTranslationExportOrchestrationLocalization", id));
}
