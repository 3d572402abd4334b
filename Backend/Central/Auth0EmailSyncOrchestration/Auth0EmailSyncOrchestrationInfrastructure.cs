/*
 * Connects the Auth0EmailSyncOrchestration reader and repository to the CentralStore by handing it
 * to the generic OrchestrationReader and OrchestrationRepository bases. Those bases hold all the
 * behaviour; the two classes add only their type arguments and the domain interfaces they satisfy.
 */
using Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Models;
using Backend.Central.Common;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.Auth0EmailSyncOrchestration;

public class Auth0EmailSyncOrchestrationReader : OrchestrationReader<Auth0EmailSyncOrchestrationIdentifier, Auth0EmailSyncOrchestrationModel>, IAuth0EmailSyncOrchestrationReader
{
    public Auth0EmailSyncOrchestrationReader(CentralStore store)
        : base(store)
    {
    }
}

public class Auth0EmailSyncOrchestrationRepository : OrchestrationRepository<Auth0EmailSyncOrchestrationIdentifier, Auth0EmailSyncOrchestrationModel>, IAuth0EmailSyncOrchestrationRepository
{
    public Auth0EmailSyncOrchestrationRepository(CentralStore store)
        : base(store)
    {
    }
}
