using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Commands
{
    /// <summary>
    /// Class for an AccountProductGroup command
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class AccountProductGroupCommand<T> : AggregateCommand<AccountProductGroupIdentifier, T> where T : IAccountProductGroupRequest
    {
        #region Construction

        /// <summary>
        /// Class constructor
        /// </summary>
        public AccountProductGroupCommand(
            AccountProductGroupIdentifier identifier,
            T request,
            string userId = null) :
            base(
                identifier,
                request,
                userId)
        {

        }
        #endregion
    }
}
