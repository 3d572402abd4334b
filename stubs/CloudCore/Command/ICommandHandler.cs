// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain.Command;

/// <summary>Marks a command handler.</summary>
public interface ICommandHandler
{
}
