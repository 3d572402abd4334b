using System.Security.Cryptography;
using System.Text;
using Backend.Host;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.Migration.Models;
using ClosedXML.Excel;
using Newtonsoft.Json;
using ZettaVision.CloudCore.Domain.Models;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Aggregate;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Infrastructure;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.VirtualItem;

public class VirtualItemReader : IVirtualItemReader
{
    private readonly InsightsStore store;

    public VirtualItemReader(InsightsStore store)
    {
        this.store = store;
    }

    public Task<VirtualItemModel> HandleAsync(VirtualItemGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<VirtualItemModel>(store, query));

    /// <summary>By the convention, the client restrictions that fit the client context, and whether an image or legacy id is set.</summary>
    public Task<PagedResult<VirtualItemModel>> HandleAsync(VirtualItemGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<VirtualItemModel>(store, query, all => all.Where(v =>
            ClientRestrictionMatcher.MatchesContext(v.ClientRestrictions, query.ClientContext)
            && (query.HasImage == null || (v.Image != null) == query.HasImage) && (query.HasLegacyId == null || (v.LegacyId != null) == query.HasLegacyId))));
}

public class VirtualItemRepository : AggregateRepository<VirtualItemIdentifier, VirtualItemAggregate, VirtualItemModel, IVirtualItemRequest>, IVirtualItemRepository
{
    public VirtualItemRepository(InsightsStore store)
        : base(store)
    {
    }
}

/// <summary>Ids in sequence, passing over those that the setup run gives the virtual items that stand for the special collections (Insights:VirtualItemSpecialCollections).</summary>
public class VirtualItemIdGenerator : IVirtualItemIdGenerator
{
    private readonly IdSequence ids;
    private readonly HashSet<string> seeded;

    public VirtualItemIdGenerator(IdSequence ids, IConfiguration configuration)
    {
        this.ids = ids;
        // Read once at construction; an entry without VirtualItemId adds null to the set.
        seeded = configuration.GetSection("Insights:VirtualItemSpecialCollections").GetChildren().Select(s => s["VirtualItemId"]).ToHashSet();
    }

    public Task<string> GetNextIdAsync(CancellationToken cancellationToken = default) => ids.NextAsync("VirtualItems", seeded);
}

/// <summary>The images of virtual items, kept in the Insights blobs (served under the CDN base URL); a legacy graphic is referred to where it lies.</summary>
public class VirtualItemImageRepository : IVirtualItemImageRepository
{
    private readonly InsightsBlobs files;

    public VirtualItemImageRepository(InsightsBlobs files)
    {
        this.files = files;
    }

    public Task<MasterAndHtmlImageModel> InsertAsync(VirtualItemIdentifier identifier, FileStreamModel fileStream, CancellationToken cancellationToken = default)
    {
        // The upload is read whole into memory; the same bytes are stored and measured.
        var bytes = InsightsBlobs.Read(fileStream.Stream);
        // A fresh Guid in the path gives each upload its own key.
        var image = files.PutImage($"virtualitems/{identifier.Id}/{GuidId.GetNewId()}", bytes, fileStream.ContentType);
        // A null result from Identify records the size as 0 × 0.
        var info = SixLabors.ImageSharp.Image.Identify(bytes);
        (image.Master.Width, image.Master.Height) = (info?.Width ?? 0, info?.Height ?? 0);
        return Task.FromResult(image);
    }

    public Task<MasterAndHtmlImageModel> InsertAsync(VirtualItemIdentifier identifier, LegacyDistributorProductGraphicModel Image, CancellationToken cancellationToken = default)
    {
        // No bytes are copied; master and HTML share one reference to the legacy file path.
        var reference = new ImageReferenceModel { Url = Image.FilePath, Length = Image.Length, ContentType = Image.MimeType, Md5Hash = Image.Md5Hash };
        return Task.FromResult(new MasterAndHtmlImageModel { Master = reference, Html = reference });
    }
}

public class VirtualItemCollectionItemsCustomOrderRepository : IVirtualItemCollectionItemsCustomOrderRepository
{
    private readonly InsightsBlobs files;

    public VirtualItemCollectionItemsCustomOrderRepository(InsightsBlobs files)
    {
        this.files = files;
    }

    public Task UpsertAsync(VirtualItemIdentifier identifier, IEnumerable<string> collectionItemIds, CancellationToken cancellationToken = default)
    {
        // Stored as a JSON array in the given order; null ids store [].
        files.Put($"VirtualItemCollectionItemsCustomOrder/{identifier.Id}", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(collectionItemIds ?? Enumerable.Empty<string>())));
        return Task.CompletedTask;
    }

    public Task<IEnumerable<string>> GetAsync(VirtualItemIdentifier identifier, CancellationToken cancellationToken = default)
    {
        try
        {
            // Upsert never stores null, so the stored JSON always parses to a list.
            return Task.FromResult<IEnumerable<string>>(JsonConvert.DeserializeObject<List<string>>(Encoding.UTF8.GetString(files.Get($"VirtualItemCollectionItemsCustomOrder/{identifier.Id}"))));
        }
        catch (ObjectNotFoundException)
        {
            // No saved order gives an empty list, not an error.
            return Task.FromResult<IEnumerable<string>>(new List<string>());
        }
    }
}

/// <summary>The virtual items that stand for the special collections (setting Insights:VirtualItemSpecialCollections).</summary>
public class VirtualItemSpecialCollectionReader : IVirtualItemSpecialCollectionReader
{
    private readonly List<VirtualItemSpecialCollectionModel> collections;

    public VirtualItemSpecialCollectionReader(IConfiguration configuration)
    {
        // A missing setting yields an empty list rather than null.
        collections = configuration.GetSection("Insights:VirtualItemSpecialCollections").Get<List<VirtualItemSpecialCollectionModel>>() ?? new();
    }

    /// <summary>
    /// Returns a copy, so callers cannot alter the configured list.
    /// </summary>
    public Task<IEnumerable<VirtualItemSpecialCollectionModel>> GetAllAsync(CancellationToken cancellationToken = default) =>
        Task.FromResult<IEnumerable<VirtualItemSpecialCollectionModel>>(collections.ToList());
}

/// <summary>The virtual items spreadsheet: the items, and a second sheet with the export's metadata.</summary>
public class VirtualItemExcelWriter : IVirtualItemExcelWriter
{
    public byte[] GetFileAsBytes(IEnumerable<VirtualItemModel> virtualItems, IEnumerable<MetadataItemModel> metadata)
    {
        using var workbook = new XLWorkbook();
        var sheet = workbook.Worksheets.Add("VirtualItems");
        var headers = new[] { "Id", "Name", "Description", "Signature", "LegacyId", "Tags", "CollectionIds", "IsCollection", "Linked", "Archived" };
        for (var column = 0; column < headers.Length; column++)
            sheet.Cell(1, column + 1).Value = headers[column];
        var row = 2;
        foreach (var item in virtualItems)
        {
            // The column order here must match the headers array.
            sheet.Cell(row, 1).Value = item.Id;
            sheet.Cell(row, 2).Value = item.Name;
            sheet.Cell(row, 3).Value = item.Description;
            sheet.Cell(row, 4).Value = item.Signature;
            sheet.Cell(row, 5).Value = item.LegacyId;
            // Lists are joined with ", " into one cell; a null list leaves the cell empty.
            sheet.Cell(row, 6).Value = string.Join(", ", item.Tags ?? Enumerable.Empty<string>());
            sheet.Cell(row, 7).Value = string.Join(", ", item.CollectionIds ?? Enumerable.Empty<string>());
            sheet.Cell(row, 8).Value = item.IsCollection;
            sheet.Cell(row, 9).Value = item.Linked;
            sheet.Cell(row, 10).Value = item.Archived;
            row++;
        }

        var meta = workbook.Worksheets.Add("Metadata");
        row = 1;
        // The metadata sheet has no header row; a null sequence leaves it empty.
        foreach (var item in metadata ?? Enumerable.Empty<MetadataItemModel>())
        {
            meta.Cell(row, 1).Value = item.Name;
            meta.Cell(row, 2).Value = item.Value?.ToString();
            row++;
        }

        using var output = new MemoryStream();
        workbook.SaveAs(output);
        return output.ToArray();
    }
}
