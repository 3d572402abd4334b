using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Reminder.Models;

namespace Bratalor.Lucid.Cloud.Domain.Reminder.Queries;

/// <summary>
/// Define una interface para el manejador de consultas de Reminder.
/// </summary>
public interface IReminderQueryHandler
{
	/// <summary>
	/// Same signatures as the reminder reader, in the other order.
	/// </summary>
	Task<PagedResult<ReminderModel>> HandleAsync(ReminderGetAllQuery query, CancellationToken cancellationToken = default);
	Task<ReminderModel> HandleAsync(ReminderGetByIdQuery query, CancellationToken cancellationToken = default);
}
