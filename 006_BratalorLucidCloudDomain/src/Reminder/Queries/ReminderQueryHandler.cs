/*
 * Thin query layer over the reminder reader: each handler forwards its query and cancellation
 * token to IReminderReader and returns the reader's result unchanged. Only the by-id path checks
 * its input before the call.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Lucid.Cloud.Domain.Reminder.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Reminder.Models;

namespace Bratalor.Lucid.Cloud.Domain.Reminder.Queries
{
    public class ReminderQueryHandler : IReminderQueryHandler
    {
        private readonly IReminderReader reminderReader;

        public ReminderQueryHandler(IReminderReader reminderReader)
        {
            this.reminderReader = reminderReader;
        }

        public async Task<ReminderModel> HandleAsync(ReminderGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            // An empty or missing Id throws here, before any reader call is made.
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            var reminder = await this.reminderReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

            return reminder;
        }

        public async Task<PagedResult<ReminderModel>> HandleAsync(ReminderGetAllQuery query, CancellationToken cancellationToken = default)
        {
            // No checks run on the filters or page parameters; the query reaches the reader
            // exactly as given.
            var page = await this.reminderReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            return page;
        }
    }
}
