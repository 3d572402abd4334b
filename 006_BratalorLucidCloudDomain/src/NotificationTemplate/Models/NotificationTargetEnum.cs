namespace Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Models;

/// <summary>
/// Enum NotificationTargetEnum.
/// </summary>
public enum NotificationTargetEnum
{
	/// <summary>
	/// The email
	/// </summary>
	Email = 0,
	/// <summary>
	/// Explicit values; do not renumber or reuse them.
	/// </summary>
	PlainText = 1,
}
