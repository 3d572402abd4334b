/*
 * Answers setup orchestration queries by passing each one to the orchestration reader and
 * returning its result unchanged. Three query kinds are served: one by Id, a paged list and the
 * last instance. The handler adds no validation, filtering or mapping, so results for missing or
 * invalid queries are whatever the reader produces.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Lucid.Cloud.Domain.SetupOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.SetupOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.SetupOrchestration.Queries;

public class SetupOrchestrationQueryHandler : ISetupOrchestrationQueryHandler
{
    private readonly ISetupOrchestrationReader setupOrchestrationReader;

    public SetupOrchestrationQueryHandler( ISetupOrchestrationReader setupOrchestrationReader )
    {
        this.setupOrchestrationReader = setupOrchestrationReader;
    }

    /// <summary>
    /// ConfigureAwait(false) lets the continuation run without the caller's synchronization
    /// context.
    /// </summary>
    public async Task<SetupOrchestrationModel> HandleAsync( OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default )
    {
        return await setupOrchestrationReader.HandleAsync( query, cancellationToken ).ConfigureAwait( false );
    }
    
    public async Task<PagedResult<SetupOrchestrationModel>> HandleAsync( OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default )
    {
        return await setupOrchestrationReader.HandleAsync( query, cancellationToken ).ConfigureAwait( false );
    }
    
    public async Task<SetupOrchestrationModel> HandleAsync( OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default )
    {
        return await setupOrchestrationReader.HandleAsync( query, cancellationToken ).ConfigureAwait( false );
    }
}
