/*
 * Keeps the English text sync orchestration's state in the InsightsStore through generic
 * orchestration bases, and its payload files in InsightsBlobs under
 * EnglishTextSyncOrchestration/{id}. Both InsertAsync overloads write to that same key, one from a
 * stream and one from bytes, and GetAsync reads it back and parses it as a JSON object of strings.
 */
using System.Text;
using Backend.Host;
using Newtonsoft.Json;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.EnglishTextSyncOrchestration;

public class EnglishTextSyncOrchestrationRepository : OrchestrationRepository<EnglishTextSyncOrchestrationIdentifier, EnglishTextSyncOrchestrationModel>, IEnglishTextSyncOrchestrationRepository
{
    public EnglishTextSyncOrchestrationRepository(InsightsStore store)
        : base(store)
    {
    }
}

public class EnglishTextSyncOrchestrationReader : InsightsOrchestrationReader<EnglishTextSyncOrchestrationIdentifier, EnglishTextSyncOrchestrationModel>, IEnglishTextSyncOrchestrationReader
{
    public EnglishTextSyncOrchestrationReader(InsightsStore store)
        : base(store)
    {
    }
}

/// <summary>The sync's files: a JSON object of id → English text.</summary>
public class EnglishTextSyncOrchestrationFileRepository : IEnglishTextSyncOrchestrationFileRepository, IEnglishTextSyncOrchestrationFileReader
{
    private readonly InsightsBlobs files;

    public EnglishTextSyncOrchestrationFileRepository(InsightsBlobs files)
    {
        this.files = files;
    }

    public Task InsertAsync(string id, Stream stream, CancellationToken cancellationToken = default) {
        // InsightsBlobs.Read turns the stream into bytes before the put. The stream is not
        // disposed here, so the caller still owns it.
        files.Put($"EnglishTextSyncOrchestration/{id}", InsightsBlobs.Read(stream));
        return Task.CompletedTask;
    }

    public Task InsertAsync(string id, byte[] bytes, CancellationToken cancellationToken = default)
    {
        files.Put($"EnglishTextSyncOrchestration/{id}", bytes);
        return Task.CompletedTask;
    }

    /// <summary>
    /// The blob is decoded as UTF-8 before Json.NET parses it. A blob holding the JSON literal null
    /// gives a null dictionary, and invalid JSON makes DeserializeObject throw.
    /// </summary>
    public Task<Dictionary<string, string>> GetAsync(string id, CancellationToken cancellationToken = default) =>
        Task.FromResult(JsonConvert.DeserializeObject<Dictionary<string, string>>(Encoding.UTF8.GetString(files.Get($"EnglishTextSyncOrchestration/{id}"))));
}
