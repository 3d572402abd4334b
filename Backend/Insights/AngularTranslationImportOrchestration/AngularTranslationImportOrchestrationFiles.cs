using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Infrastructure;
using Newtonsoft.Json.Linq;

namespace Backend.Insights.AngularTranslationImportOrchestration;

public class AngularTranslationImportOrchestrationFileRepository : IAngularTranslationImportOrchestrationFileRepository
{
    private readonly InsightsBlobs blobs;

    public AngularTranslationImportOrchestrationFileRepository(InsightsBlobs blobs)
    {
        this.blobs = blobs;
    }

    public Task InsertAsync(string id, Stream stream, CancellationToken cancellationToken = default) => InsertAsync(id, InsightsBlobs.Read(stream), cancellationToken);

    public Task InsertAsync(string id, byte[] bytes, CancellationToken cancellationToken = default)
    {
        blobs.Put($"angulartranslationimports/{id}", bytes);
        return Task.CompletedTask;
    }
}

/// <summary>An Angular translation file (JSON): each text under its dotted key path ("a.b.c.d").</summary>
public class AngularTranslationImportOrchestrationFileReader : IAngularTranslationImportOrchestrationFileReader
{
    private readonly InsightsBlobs blobs;

    public AngularTranslationImportOrchestrationFileReader(InsightsBlobs blobs)
    {
        this.blobs = blobs;
    }

    public Task<Dictionary<string, string>> GetAsync(string fileId, CancellationToken cancellationToken = default)
    {
        JObject json;
        try
        {
            json = JObject.Parse(System.Text.Encoding.UTF8.GetString(blobs.Get($"angulartranslationimports/{fileId}")));
        }
        catch (Newtonsoft.Json.JsonReaderException e)
        {
            throw new ArgumentException("The translation file is not JSON.", e);
        }

        return Task.FromResult(json.Descendants().OfType<JValue>().Where(v => v.Type == JTokenType.String)
            .ToDictionary(v => string.Join(".", v.Ancestors().OfType<JProperty>().Reverse().Select(p => p.Name)), v => (string)v));
    }
}
