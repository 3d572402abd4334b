/*
 * Read side for cached calendar events: one overload returns a single entry for an id query, the
 * other a filtered page of entries.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedCalendarEvent.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedCalendarEvent.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCalendarEvent.Infrastructure;

public interface ICachedCalendarEventReader
{
    Task<CachedCalendarEventModel> HandleAsync(CachedCalendarEventGetByIdQuery query);

    Task<PagedResult<CachedCalendarEventModel>> HandleAsync(CachedCalendarEventGetAllQuery query);
}
