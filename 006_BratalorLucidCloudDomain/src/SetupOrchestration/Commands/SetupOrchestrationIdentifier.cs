/*
 * Identifies one setup orchestration by Id, optionally with an ETag. The Id override is sealed, so
 * subclasses cannot replace it or its identifier attribute.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.SetupOrchestration.Commands;

public class SetupOrchestrationIdentifier : AggregateIdentifier
{
    public SetupOrchestrationIdentifier()
    {
    }

    public SetupOrchestrationIdentifier( string id )
    {
        Id = id;
    }
    
    public SetupOrchestrationIdentifier( string id, string eTag )
    {
        Id = id;
        ETag = eTag;
    }
    
    [Identifier( "SetupOrchestrations" )]
    public override sealed string Id { get; set; }
}
