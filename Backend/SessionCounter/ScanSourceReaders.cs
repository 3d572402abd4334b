/*
 * Gives the scan count runner its input from the in-memory ScanSources: clinic and account ids,
 * clients, session start dates and product mappings for Pro and Compass. Every reader takes the
 * matching source's Lock and builds a result list with ToList inside it. It then returns that list
 * in a completed Task, so later changes to the source's collections do not alter which items the
 * list holds. The timed overloads pass their bounds to ScanSources.In; the untimed ones pass null
 * bounds.
 */
using Bratalor.SessionCounter.Domain.Common;
using Bratalor.SessionCounter.Domain.ScanCountRun.Infrastructure;
using ProClient = Bratalor.Pro.WebClient.Domain.Client.Models.ClientResponse;
using CompassClient = Bratalor.Compass.WebClient.Domain.Client.Models.ClientResponse;
using ProSession = Bratalor.Pro.WebClient.Domain.Session.Models.SessionResponse;

namespace Backend.SessionCounter;

// The readers of the scan count runner over the Pro and Compass stand-ins (ScanSources). The "all" overloads take
// every date.
public class ProAccountReader : IProAccountReader
{
    private readonly ScanSources sources;

    public ProAccountReader(ScanSources sources)
    {
        this.sources = sources;
    }

    /// <summary>
    /// Only the ids are returned, in the order in which the clinics are held.
    /// </summary>
    public Task<IEnumerable<string>> GetAllClinicIdsAsync()
    {
        lock (sources.Pro.Lock)
            return Task.FromResult<IEnumerable<string>>(sources.Pro.Clinics.Select(c => c.Id).ToList());
    }
}

public class ProClientReader : IProClientReader
{
    private readonly ScanSources sources;

    public ProClientReader(ScanSources sources)
    {
        this.sources = sources;
    }

    public Task<IEnumerable<ProClient>> GetAllProClientsAsync(string proClinicId) =>
        Clients(proClinicId, null, null);

    public Task<IEnumerable<ProClient>> GetAllProClientsAsync(string proClinicId, DateTime createdStartDate, DateTime createdEndDate) =>
        Clients(proClinicId, createdStartDate, createdEndDate);

    /// <summary>
    /// Both public overloads land here. A client with a null EntityActivity passes a null created
    /// date to ScanSources.In, which decides whether it counts.
    /// </summary>
    private Task<IEnumerable<ProClient>> Clients(string proClinicId, DateTime? createdStartDate, DateTime? createdEndDate)
    {
        // ToList runs while the lock is held, so the filter reads the clients only while no other
        // code locking the same object is inside.
        lock (sources.Pro.Lock)
            return Task.FromResult<IEnumerable<ProClient>>(sources.Pro.Clients
                .Where(c => c.ClinicId == proClinicId && ScanSources.In(c.EntityActivity?.CreatedDate, createdStartDate, createdEndDate))
                .ToList());
    }
}

/// <summary>
/// Offers either start dates alone or whole sessions. Every public method goes through the one
/// Sessions filter.
/// </summary>
public class ProSessionReader : IProSessionReader
{
    private readonly ScanSources sources;

    public ProSessionReader(ScanSources sources)
    {
        this.sources = sources;
    }

    /// <summary>
    /// Each date comes from the UTC DateTime set in Sessions, so the resulting DateTimeOffset has a
    /// zero offset.
    /// </summary>
    public Task<IEnumerable<DateTimeOffset>> GetAllProSessionStartDatesAsync(string proClinicId) =>
        Task.FromResult(Sessions(proClinicId, null, null).Select(s => new DateTimeOffset(s.StartDate)));

    public Task<IEnumerable<DateTimeOffset>> GetAllProSessionStartDatesAsync(string proClinicId, DateTime createdStartDate, DateTime createdEndDate) =>
        Task.FromResult(Sessions(proClinicId, createdStartDate, createdEndDate).Select(s => new DateTimeOffset(s.StartDate)));

    public Task<IEnumerable<ProSession>> GetProSessionsForGivenPeriodAsync(string proClinicId, DateTime createdStartDate, DateTime createdEndDate) =>
        Task.FromResult(Sessions(proClinicId, createdStartDate, createdEndDate));

    /// <summary>
    /// Source start dates are converted to UTC both for the bounds test and for the returned value.
    /// Each returned ProSession is a new object carrying only StartDate and ProductId. The list is
    /// complete before the lock is released, and the callers' Select runs afterwards over that
    /// list.
    /// </summary>
    private IEnumerable<ProSession> Sessions(string proClinicId, DateTime? createdStartDate, DateTime? createdEndDate)
    {
        lock (sources.Pro.Lock)
            return sources.Pro.Sessions
                .Where(s => s.ClinicId == proClinicId && ScanSources.In(new DateTimeOffset(s.StartDate.ToUniversalTime()), createdStartDate, createdEndDate))
                .Select(s => new ProSession { StartDate = s.StartDate.ToUniversalTime(), ProductId = s.ProductId })
                .ToList();
    }
}

/// <summary>
/// Maps each Pro product to the generic product names (evox, elite, select, balance, compass) that its name holds:
/// "Elite Evox Bundle" counts as elite and evox.
/// </summary>
public class ProProductIdMapReader : IProProductIdMapReader
{
    /// <summary>
    /// Names are matched as case-insensitive substrings, and the result follows this array's order
    /// rather than the word order in the product name, so "Elite Evox Bundle" yields evox then
    /// elite.
    /// </summary>
    private static readonly string[] GenericNames =
        { ProGenericProductNames.Evox, ProGenericProductNames.Elite, ProGenericProductNames.Select, ProGenericProductNames.Balance, ProGenericProductNames.Compass };

    private readonly ScanSources sources;

    public ProProductIdMapReader(ScanSources sources)
    {
        this.sources = sources;
    }

    /// <summary>
    /// A product whose Name is null gets an empty GenericProductNames list, because the
    /// null-conditional test compares unequal to true.
    /// </summary>
    public Task<IEnumerable<ProductWithGenericProductName>> HandleAsync()
    {
        lock (sources.Pro.Lock)
            return Task.FromResult<IEnumerable<ProductWithGenericProductName>>(sources.Pro.Products.Select(p => new ProductWithGenericProductName
            {
                Id = p.Id,
                Name = p.Name,
                GenericProductNames = GenericNames.Where(n => p.Name?.Contains(n, StringComparison.OrdinalIgnoreCase) == true).ToList(),
            }).ToList());
    }
}

public class CompassAccountReader : ICompassAccountReader
{
    private readonly ScanSources sources;

    public CompassAccountReader(ScanSources sources)
    {
        this.sources = sources;
    }

    /// <summary>
    /// Only the ids are returned, read under the Compass source's Lock.
    /// </summary>
    public Task<IEnumerable<string>> GetAllAccountsAsync()
    {
        lock (sources.Compass.Lock)
            return Task.FromResult<IEnumerable<string>>(sources.Compass.Accounts.Select(a => a.Id).ToList());
    }
}

public class CompassClientReader : ICompassClientReader
{
    private readonly ScanSources sources;

    public CompassClientReader(ScanSources sources)
    {
        this.sources = sources;
    }

    public Task<IEnumerable<CompassClient>> GetAllCompassClientsAsync(string compassAccountId) =>
        Clients(compassAccountId, null, null);

    public Task<IEnumerable<CompassClient>> GetAllCompassClientsAsync(string compassAccountId, DateTime createdStartDate, DateTime createdEndDate) =>
        Clients(compassAccountId, createdStartDate, createdEndDate);

    /// <summary>
    /// Mirrors the Pro client filter but matches on AccountId. A null EntityActivity hands a null
    /// created date to ScanSources.In.
    /// </summary>
    private Task<IEnumerable<CompassClient>> Clients(string compassAccountId, DateTime? createdStartDate, DateTime? createdEndDate)
    {
        lock (sources.Compass.Lock)
            return Task.FromResult<IEnumerable<CompassClient>>(sources.Compass.Clients
                .Where(c => c.AccountId == compassAccountId && ScanSources.In(c.EntityActivity?.CreatedDate, createdStartDate, createdEndDate))
                .ToList());
    }
}

public class CompassSessionReader : ICompassSessionReader
{
    private readonly ScanSources sources;

    public CompassSessionReader(ScanSources sources)
    {
        this.sources = sources;
    }

    public Task<IEnumerable<DateTimeOffset>> GetAllCompassSessionStartDatesAsync(string compassAccountId) =>
        Sessions(compassAccountId, null, null);

    public Task<IEnumerable<DateTimeOffset>> GetAllCompassSessionStartDatesAsync(string compassAccountId, DateTime createdStartDate, DateTime createdEndDate) =>
        Sessions(compassAccountId, createdStartDate, createdEndDate);

    /// <summary>
    /// Compass start dates reach ScanSources.In and the caller exactly as stored, with no UTC
    /// conversion, unlike the Pro session reader.
    /// </summary>
    private Task<IEnumerable<DateTimeOffset>> Sessions(string compassAccountId, DateTime? createdStartDate, DateTime? createdEndDate)
    {
        lock (sources.Compass.Lock)
            return Task.FromResult<IEnumerable<DateTimeOffset>>(sources.Compass.Sessions
                .Where(s => s.AccountId == compassAccountId && ScanSources.In(s.StartDate, createdStartDate, createdEndDate))
                .Select(s => s.StartDate)
                .ToList());
    }
}
