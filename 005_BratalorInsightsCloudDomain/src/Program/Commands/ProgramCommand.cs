/*
 * Wraps a program request of type T with the target ProgramIdentifier and the acting user's id,
 * and passes all three to AggregateCommand.
 */
using Bratalor.Insights.Cloud.Domain.Program.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Program.Commands
{
    public class ProgramCommand<T> : AggregateCommand<ProgramIdentifier, T> where T : IProgramRequest
    {
        public ProgramCommand(ProgramIdentifier identifier, T request, string userId) : base(identifier, request, userId)
        {
        }
    }
}
