/*
 * Keeps Central's files in a thread-safe in-memory dictionary keyed by name. The resource reader
 * and the write-once resource repository are built on it, so when both are given the same
 * CentralFiles, anything inserted by path can be read back under that same name.
 */
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using System.Collections.Concurrent;
using System.Text;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Infrastructure;

namespace Backend.Central.Common;

/// <summary>Stand-in for Central's blob storage: files in memory, by name.</summary>
public class CentralFiles
{
    private readonly ConcurrentDictionary<string, byte[]> files = new();

    /// <summary>
    /// Put overwrites any existing file with the same name, while Add below refuses one.
    /// </summary>
    public void Put(string name, byte[] bytes) => files[name] = bytes;

    public void Add(string name, byte[] bytes)
    {
        // TryAdd makes the existence check and the insert a single atomic step, so when two adds
        // of the same name run at once, exactly one succeeds.
        if (!files.TryAdd(name, bytes))
            throw new ObjectAlreadyExistsException($"File {name} already exists.");
    }

    public byte[] Get(string name) =>
        files.TryGetValue(name, out var bytes) ? bytes : throw new ObjectNotFoundException($"File {name} was not found.");
}

/// <summary>Named blobs of Central's resources; their address is under Central:ResourceBaseUrl.</summary>
public class ResourceReader : IResourceReader
{
    private readonly CentralFiles files;
    private readonly IConfiguration configuration;

    public ResourceReader(CentralFiles files, IConfiguration configuration)
    {
        this.files = files;
        this.configuration = configuration;
    }

    public Task<string> GetAsStringAsync(string blobName, CancellationToken cancellationToken = default) => Task.FromResult(Encoding.UTF8.GetString(files.Get(blobName)));

    public Task<byte[]> GetAsByteArrayAsync(string blobName, CancellationToken cancellationToken = default) => Task.FromResult(files.Get(blobName));

    /// <summary>
    /// A trailing slash on the configured base is trimmed so that exactly one slash separates the
    /// base from the name. With no base configured, the result is "/" followed by the name.
    /// </summary>
    public string GetUrl(string blobName) => $"{configuration["Central:ResourceBaseUrl"]?.TrimEnd('/')}/{blobName}";
}

/// <summary>Central's resource blobs, never overwritten; the resource reader reads them back.</summary>
public class ResourceRepository : INondestructiveBlobRepository
{
    private readonly CentralFiles files;

    public ResourceRepository(CentralFiles files)
    {
        this.files = files;
    }

    public Task InsertAsync(string path, byte[] content, CancellationToken cancellationToken = default)
    {
        files.Add(path, content);
        return Task.CompletedTask;
    }
}
