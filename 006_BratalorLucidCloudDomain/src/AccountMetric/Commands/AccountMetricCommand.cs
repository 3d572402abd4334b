/*
 * Wraps an account-metric identifier and a request into one aggregate command. The type parameter
 * is limited to IAccountMetricRequest, and AccountMetricCommandHandler picks its HandleAsync
 * overload from that request type.
 */
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Models;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Aggregate;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Lucid.Cloud.Domain.Client.Models;
using Bratalor.Lucid.Cloud.Domain.Common.Models;
using Bratalor.Lucid.Cloud.Domain.Client.Queries;

namespace Bratalor.Lucid.Cloud.Domain.AccountMetric.Commands
{
    public class AccountMetricCommand<T> : AggregateCommand<AccountMetricIdentifier, T> where T : IAccountMetricRequest
    {
        /// <summary>
        /// When the caller omits the user id, it defaults to null.
        /// </summary>
        public AccountMetricCommand(AccountMetricIdentifier identifier, T request, string userId = null) : base(identifier,
            request, userId)
        {
        }
    }
}
