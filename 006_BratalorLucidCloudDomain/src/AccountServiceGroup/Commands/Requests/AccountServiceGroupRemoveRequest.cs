using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Commands.Requests;

/// <summary>
///     Request used for removing an AccountServiceGroup from the system
/// </summary>
public class AccountServiceGroupRemoveRequest : IAccountServiceGroupRequest
{
}
