/*
 * Write side for reminders, with create, create-or-change, change, process and remove requests
 * wrapped in ReminderCommand<T> and dispatched by request type.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Lucid.Cloud.Domain.Reminder.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Reminder.Models;

namespace Bratalor.Lucid.Cloud.Domain.Reminder.Commands;

/// <summary>
/// Define una interface para el manejador de comandos de Reminder.
/// </summary>
public interface IReminderCommandHandler
{
	Task<ReminderModel> HandleAsync(ReminderCommand<ReminderCreateRequest> command, CancellationToken cancellationToken = default);

	Task<ReminderModel> HandleAsync(ReminderCommand<ReminderCreateOrChangeRequest> command, CancellationToken cancellationToken = default);

	Task<ReminderModel> HandleAsync(ReminderCommand<ReminderChangeRequest> command, CancellationToken cancellationToken = default);

	/// <summary>
	/// Processing and removal return a bare Task, so callers get no ReminderModel from them, unlike
	/// the create and change overloads.
	/// </summary>
	Task HandleAsync(ReminderCommand<ReminderProcessRequest> command, CancellationToken cancellationToken = default);

	Task HandleAsync(ReminderCommand<ReminderRemoveRequest> command, CancellationToken cancellationToken = default);
}
