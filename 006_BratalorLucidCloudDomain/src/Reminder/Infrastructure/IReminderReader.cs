/*
 * Infrastructure reader for reminders, using the same query types as the reminder query handler;
 * get-by-id yields one ReminderModel and get-all a PagedResult.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Reminder.Models;
using Bratalor.Lucid.Cloud.Domain.Reminder.Queries;

namespace Bratalor.Lucid.Cloud.Domain.Reminder.Infrastructure;

/// <summary>
/// Define una interface para el lector de Reminder.
/// </summary>
public interface IReminderReader
{
	Task<ReminderModel> HandleAsync(ReminderGetByIdQuery query, CancellationToken cancellationToken = default);
	Task<PagedResult<ReminderModel>> HandleAsync(ReminderGetAllQuery query, CancellationToken cancellationToken = default);
}
