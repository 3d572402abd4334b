// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain.User.Commands;

public class UserIdentifier : AggregateIdentifier
{
    public UserIdentifier()
    {
    }

    public UserIdentifier(string id, string eTag = null)
    {
        Id = id;
        ETag = eTag;
    }

    [Identifier("Users")]
    public override string Id { get; set; }
}
