/*
 * Binds a program run identifier to a request of any IProgramRunRequest type, passing identifier,
 * request and optional user id straight to AggregateCommand.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Commands
{
    public class ProgramRunCommand<T> : AggregateCommand<ProgramRunIdentifier, T> where T : IProgramRunRequest
    {
        public ProgramRunCommand(ProgramRunIdentifier identifier, T request, string userId = null) : base(identifier, request, userId)
        {
        }
    }
}
