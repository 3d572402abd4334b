namespace Bratalor.Lucid.Cloud.Domain.Reminder.Models;

/// <summary>
/// Enum ReminderTypeEnum.
/// </summary>
public enum ReminderTypeEnum
{
	/// <summary>
	/// The remote pending scan for remote user
	/// </summary>
	RemotePendingScanForRemoteUser = 0,
}
