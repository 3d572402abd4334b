/*
 * Pairs an account identifier with a request whose type must implement IAccountRequest, and hands
 * both to the generic aggregate command base.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Account.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands
{
    /* PredefinedCodeFileWriter.WriteCommandFiles()
     * API Command Constructor (name: AccountCommand; is aggregate: False) */
    public partial class AccountCommand<T> : AggregateCommand<AccountIdentifier, T> where T : IAccountRequest
    {
        /// <summary>
        /// The request and identifier go to the base unchanged, and userId is null when the caller
        /// omits it.
        /// </summary>
        public AccountCommand(AccountIdentifier identifier, T request, string userId = null) : base(identifier, request, userId)
        {
        }
    }
}
