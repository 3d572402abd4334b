/*
 * Stores distributor rank images in blob storage and loads the store integration settings from
 * configuration. Image uploads are read into bytes and written under a fresh blob name per upload;
 * the settings are read once when the config object is built.
 */
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Commands;
using Bratalor.Insights.Cloud.Domain.Distributor.Infrastructure;
using ZettaVision.CloudCore.Domain.Models;

namespace Backend.Insights.Distributor;

public class DistributorImageRepository : IDistributorImageRepository
{
    private readonly InsightsBlobs blobs;

    public DistributorImageRepository(InsightsBlobs blobs)
    {
        this.blobs = blobs;
    }

    /// <summary>
    /// The stream is read into bytes through InsightsBlobs.Read before the put, and the name ends
    /// in a new GUID in N format (32 hex digits, no dashes), so repeated uploads for the same rank
    /// get distinct blob names.
    /// </summary>
    public Task<MasterAndHtmlImageModel> InsertAsync(DistributorIdentifier identifier, string rankId, FileStreamModel fileStream, CancellationToken cancellationToken = default) =>
        Task.FromResult(blobs.PutImage($"distributors/{identifier.Id}/ranks/{rankId}/{Guid.NewGuid():N}", InsightsBlobs.Read(fileStream.Stream), fileStream.ContentType));
}

/// <summary>The Jalreza store's settings, from Insights:Jalreza.</summary>
public class DistributorJalrezaConfig : IDistributorJalrezaConfig
{
    public DistributorJalrezaConfig(IConfiguration configuration)
    {
        var section = configuration.GetSection("Insights:Jalreza");
        DistributorId = section["DistributorId"];
        BaseApiAddress = section["BaseApiAddress"];
        ApiAccessToken = section["ApiAccessToken"];
        PakCompatableDistributorProductCateogryId = section["PakCompatableDistributorProductCateogryId"];
        // A missing CustomPakPurchaseOptionIds section binds to null, which is replaced by an
        // empty array so callers can enumerate without a null check.
        CustomPakPurchaseOptionIds = section.GetSection("CustomPakPurchaseOptionIds").Get<string[]>() ?? Array.Empty<string>();
        // GetValue<int> yields 0 when the key is absent; a value that is present but not an
        // integer makes the conversion throw here, at construction.
        CustomPakLowestQuantityPerPacket = section.GetValue<int>("CustomPakLowestQuantityPerPacket");
        StoreBaseAddress = section["StoreBaseAddress"];
    }

    public string DistributorId { get; }

    public string BaseApiAddress { get; }

    public string ApiAccessToken { get; }

    public string PakCompatableDistributorProductCateogryId { get; }

    public IEnumerable<string> CustomPakPurchaseOptionIds { get; }

    public int CustomPakLowestQuantityPerPacket { get; }

    public string StoreBaseAddress { get; }
}
