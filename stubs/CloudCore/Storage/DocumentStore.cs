// Stand-in for the CloudCore framework's cloud database and blob storage: in memory.
using Newtonsoft.Json.Linq;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace ZettaVision.CloudCore.Domain.Storage;

/// <summary>One stored document: its content is the aggregate as JSON.</summary>
public class StoredDocument
{
    public string Path { get; init; }

    /// <summary>The last collection name of the path.</summary>
    public string Collection { get; init; }

    /// <summary>The last id of the path.</summary>
    public string Id { get; init; }

    public JObject Content { get; init; }

    public string ETag { get; init; }

    public AggregateInfoModel AggregateInfo { get; init; }

    internal long Sequence { get; init; }

    /// <summary>The content with Id, ETag and AggregateInfo, as the models read it.</summary>
    public JObject ToModelJson()
    {
        var json = (JObject)Content.DeepClone();
        json["Id"] = Id;
        json["ETag"] = ETag;
        json["AggregateInfo"] = StoreJson.ToJToken(AggregateInfo);
        return json;
    }

    public T ToModel<T>() => StoreJson.ToObject<T>(ToModelJson());
}

/// <summary>
/// The documents of one host, keyed by path (`Accounts/1/Scans/2`), with a new ETag on each write and an
/// event per change. Thread-safe: every member takes one lock.
/// </summary>
public class DocumentStore
{
    private readonly object sync = new();
    private readonly Dictionary<string, StoredDocument> documents = new(StringComparer.Ordinal);
    private readonly Dictionary<string, List<AggregateEventModel>> events = new(StringComparer.Ordinal);
    private readonly HashSet<string> orchestrationCollections = new(StringComparer.Ordinal);
    private long sequence;

    public StoredDocument Get(string path)
    {
        lock (sync)
        {
            return documents.TryGetValue(path, out var document) ? Copy(document) : null;
        }
    }

    /// <summary>All documents of the collection, under any parent, in the order they were first stored.</summary>
    public IReadOnlyList<StoredDocument> Collection(string collectionName)
    {
        lock (sync)
        {
            return documents.Values.Where(d => d.Collection == collectionName)
                .OrderBy(d => d.Sequence).Select(Copy).ToList();
        }
    }

    public StoredDocument Insert(string path, JObject content, string userId, IAggregateRequest request = null,
        DateTime? occurredOn = null)
    {
        lock (sync)
        {
            if (documents.ContainsKey(path))
            {
                throw new ObjectAlreadyExistsException($"{path} already exists.");
            }

            var date = occurredOn ?? DateTime.UtcNow;
            var info = new AggregateInfoModel
            {
                CreatedByUserId = userId, CreatedDate = date, LastModifiedByUserId = userId, LastModifiedDate = date,
                Version = 1,
            };
            return Write(path, content, info, request, ++sequence);
        }
    }

    public StoredDocument Replace(string path, JObject content, string expectedETag, string userId,
        IAggregateRequest request = null, DateTime? occurredOn = null)
    {
        lock (sync)
        {
            if (!documents.TryGetValue(path, out var old))
            {
                throw new ObjectNotFoundException($"{path} was not found.");
            }

            if (expectedETag != null && expectedETag != old.ETag)
            {
                throw new OptimisticConcurrencyException($"{path} was changed since it was read (ETag {expectedETag}).");
            }

            var info = new AggregateInfoModel
            {
                CreatedByUserId = old.AggregateInfo.CreatedByUserId, CreatedDate = old.AggregateInfo.CreatedDate,
                LastModifiedByUserId = userId, LastModifiedDate = occurredOn ?? DateTime.UtcNow,
                Version = old.AggregateInfo.Version + 1,
            };
            return Write(path, content, info, request, old.Sequence);
        }
    }

    /// <summary>Reads, changes and writes back one document under the lock (last writer wins).</summary>
    public StoredDocument Modify(string path, Action<JObject> change, string userId = null)
    {
        lock (sync)
        {
            var document = Get(path) ?? throw new ObjectNotFoundException($"{path} was not found.");
            change(document.Content);
            return Replace(path, document.Content, null, userId);
        }
    }

    public void Delete(string path)
    {
        lock (sync)
        {
            if (!documents.Remove(path))
            {
                throw new ObjectNotFoundException($"{path} was not found.");
            }
        }
    }

    public IReadOnlyList<AggregateEventModel> Events(string path)
    {
        lock (sync)
        {
            return events.TryGetValue(path, out var list) ? list.ToList() : new List<AggregateEventModel>();
        }
    }

    /// <summary>Loads `{ "CollectionName": [ { "Id": ..., ... } ] }` (an outside cache) as top-level documents.</summary>
    public void LoadFile(string path)
    {
        var data = JObject.Parse(File.ReadAllText(path));
        foreach (var collection in data.Properties())
        {
            foreach (var item in collection.Value.Children<JObject>())
            {
                var info = StoreJson.ToObject<AggregateInfoModel>(item["AggregateInfo"]);
                item.Remove("AggregateInfo");
                item.Remove("ETag");
                lock (sync)
                {
                    var documentPath = $"{collection.Name}/{item.Value<string>("Id")}";
                    var document = Insert(documentPath, item, info?.CreatedByUserId, null, info?.CreatedDate);
                    if (info != null)
                    {
                        documents[documentPath] = new StoredDocument
                        {
                            Path = document.Path, Collection = document.Collection, Id = document.Id,
                            Content = item, ETag = document.ETag, AggregateInfo = info, Sequence = document.Sequence,
                        };
                    }
                }
            }
        }
    }

    internal void MarkOrchestrationCollection(string collectionName)
    {
        lock (sync)
        {
            orchestrationCollections.Add(collectionName);
        }
    }

    internal IReadOnlyList<StoredDocument> OrchestrationDocuments()
    {
        lock (sync)
        {
            return documents.Values.Where(d => orchestrationCollections.Contains(d.Collection))
                .OrderBy(d => d.Sequence).Select(Copy).ToList();
        }
    }

    private StoredDocument Write(string path, JObject content, AggregateInfoModel info, IAggregateRequest request,
        long documentSequence)
    {
        var segments = path.Split('/');
        var document = new StoredDocument
        {
            Path = path,
            Collection = segments.Length > 1 ? segments[^2] : null,
            Id = segments[^1],
            Content = (JObject)content.DeepClone(),
            ETag = $"\"{Guid.NewGuid()}\"",
            AggregateInfo = info,
            Sequence = documentSequence,
        };
        documents[path] = document;

        if (!events.TryGetValue(path, out var list))
        {
            events[path] = list = new List<AggregateEventModel>();
        }

        list.Add(new AggregateEventModel
        {
            Id = (++sequence).ToString(),
            AggregateId = document.Id,
            ETag = document.ETag,
            AggregateInfo = Copy(info),
            RequestType = request?.GetType().AssemblyQualifiedName,
            RequestTypeDisplayName = request?.GetType().Name,
            Request = request,
        });
        return Copy(document);
    }

    private static AggregateInfoModel Copy(AggregateInfoModel info) => info == null ? null : new AggregateInfoModel
    {
        CreatedByUserId = info.CreatedByUserId, CreatedDate = info.CreatedDate,
        LastModifiedByUserId = info.LastModifiedByUserId, LastModifiedDate = info.LastModifiedDate,
        Version = info.Version,
    };

    private static StoredDocument Copy(StoredDocument document) => new()
    {
        Path = document.Path, Collection = document.Collection, Id = document.Id,
        Content = (JObject)document.Content.DeepClone(), ETag = document.ETag,
        AggregateInfo = Copy(document.AggregateInfo), Sequence = document.Sequence,
    };
}
