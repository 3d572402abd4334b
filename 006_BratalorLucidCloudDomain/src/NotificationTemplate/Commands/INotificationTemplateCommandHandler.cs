/*
 * Write side for notification templates, with add, change and create-populated requests wrapped in
 * NotificationTemplateCommand<T> and dispatched by request type.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Models;

namespace Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Commands;

/// <summary>
/// Define una interface para el manejador de comandos de NotificationTemplate.
/// </summary>
public interface INotificationTemplateCommandHandler
{
	Task<NotificationTemplateModel> HandleAsync(NotificationTemplateCommand<NotificationTemplateAddRequest> command, CancellationToken cancellationToken = default);

	Task<NotificationTemplateModel> HandleAsync(NotificationTemplateCommand<NotificationTemplateChangeRequest> command, CancellationToken cancellationToken = default);

	/// <summary>
	/// Unlike add and change, this request returns a NotificationTemplatePopulatedModel rather than
	/// a NotificationTemplateModel.
	/// </summary>
	Task<NotificationTemplatePopulatedModel> HandleAsync(NotificationTemplateCommand<NotificationTemplateCreatePopulatedRequest> command, CancellationToken cancellationToken = default);
}
