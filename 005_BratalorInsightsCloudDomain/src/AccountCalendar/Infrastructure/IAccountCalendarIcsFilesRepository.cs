/*
 * Stores ICS file bytes under the given file id, inserting a new entry or replacing an existing
 * one with that id.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.Infrastructure
{
    public interface IAccountCalendarIcsFilesRepository
    {
        Task UpsertAsync(string icsFileId, byte[] bytes, CancellationToken cancellationToken = default);
    }
}
