using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Infrastructure;

/// <summary>
/// Define una interface para el lector de la plantilla base de las notificaciones por email.
/// </summary>
public interface INotificationEmailBaseTemplateReader
{
	/// <summary>
	/// Returns the base email template as one string, with no id or version.
	/// </summary>
	Task<string> GetAsync(CancellationToken cancellationToken = default);
}
