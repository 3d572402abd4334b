// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain;

/// <summary>
/// A request addressed to one aggregate, with the user who sent it.
/// </summary>
public class AggregateCommand<TIdentifier, TRequest>
    where TIdentifier : AggregateIdentifier
{
    public AggregateCommand()
    {
    }

    public AggregateCommand(TIdentifier identifier, TRequest request, string userId = null)
    {
        Identifier = identifier;
        Request = request;
        CreatedByUserId = userId;
    }

    public TIdentifier Identifier { get; set; }

    public TRequest Request { get; set; }

    public string CreatedByUserId { get; set; }
}
