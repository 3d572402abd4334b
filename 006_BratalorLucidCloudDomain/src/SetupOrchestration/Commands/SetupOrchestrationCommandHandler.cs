/*
 * Turns setup orchestration commands into repository calls. A create command has its input stamped
 * with the issuing user and checked before the repository creates the orchestration. A terminate
 * command has its reason annotated with the issuing user before the repository terminates the
 * instance named by the identifier. Both return the repository's resulting model.
 */
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Orchestration.Exceptions;
using Bratalor.Lucid.Cloud.Domain.SetupOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.SetupOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.SetupOrchestration.Commands;

public class SetupOrchestrationCommandHandler : ISetupOrchestrationCommandHandler
{
    private readonly ISetupOrchestrationRepository setupOrchestrationRepository;

    public SetupOrchestrationCommandHandler( ISetupOrchestrationRepository setupOrchestrationRepository )
    {
        this.setupOrchestrationRepository = setupOrchestrationRepository;
    }
    
    public async Task<SetupOrchestrationModel> HandleAsync( SetupOrchestrationCommand<OrchestrationCreateRequest<SetupOrchestrationInputModel>> command, CancellationToken cancellationToken = default )
    {
        if ( command.Request.Input == null )
        {
            throw new ArgumentNullException( nameof(command.Request.Input) );
        }

        // The command's user overwrites any user id sent in the input, so the check below tests
        // the issuing user rather than a client value.
        command.Request.Input.CreatedByUserId = command.CreatedByUserId;

        if ( string.IsNullOrEmpty( command.Request.Input.CreatedByUserId ) )
        {
            throw new ArgumentNullException( nameof(command.Request.Input.CreatedByUserId) );
        }
        
        return await setupOrchestrationRepository.CreateAsync( command.Request.Input, cancellationToken ).ConfigureAwait( false );
    }

    public async Task<SetupOrchestrationModel> HandleAsync( SetupOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default )
    {
        // With no user id, the reason is passed on unchanged, even if it is null or empty.
        if ( !string.IsNullOrEmpty( command.CreatedByUserId ) )
        {
            // Example: an empty reason with user u1 gives "By u1"; the reason "Stuck" gives "Stuck
            // by u1".
            if ( string.IsNullOrEmpty(command.Request.Reason ) )
            {
                command.Request.Reason = $"By {command.CreatedByUserId}";
            }
            else
            {
                command.Request.Reason = $"{command.Request.Reason} by {command.CreatedByUserId}";
            }
        }
        
        return await setupOrchestrationRepository.TerminateAsync( command.Identifier, command.Request.Reason, cancellationToken ).ConfigureAwait( false );
    }
}
