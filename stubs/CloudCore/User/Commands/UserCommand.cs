// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain.User.Commands;

public class UserCommand<T> : AggregateCommand<UserIdentifier, T>
{
    public UserCommand()
    {
    }

    public UserCommand(UserIdentifier identifier, T request, string userId = null)
        : base(identifier, request, userId)
    {
    }
}
