namespace Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Commands.Requests;

/// <summary>
/// SHELL
/// </summary>
public class AccountProductGroupRemoveRequest : IAccountProductGroupRequest
{
}
