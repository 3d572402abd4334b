/*
 * Wraps an import request of type T together with the identifier of the import aggregate it
 * targets. It also takes an optional user id and passes all three to the base command unchanged.
 */
namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands;

using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Infrastructure;
using ZettaVision.CloudCore.Domain;

public class SubscriptionServiceCreditNetSuiteImportCommand<T> : AggregateCommand<SubscriptionServiceCreditNetSuiteImportIdentifier, T>
	where T : ISubscriptionServiceCreditNetSuiteImportRequest
{
	/// <summary>
	/// The user id defaults to null when the caller does not supply one.
	/// </summary>
	public SubscriptionServiceCreditNetSuiteImportCommand(SubscriptionServiceCreditNetSuiteImportIdentifier identifier, T request, string userId = null)
		: base(identifier, request, userId)
	{
	}
}
