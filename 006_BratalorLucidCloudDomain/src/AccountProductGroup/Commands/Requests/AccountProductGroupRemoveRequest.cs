namespace Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Commands.Requests;

/// <summary>
/// Removes a group.
/// </summary>
public class AccountProductGroupRemoveRequest : IAccountProductGroupRequest
{
}
