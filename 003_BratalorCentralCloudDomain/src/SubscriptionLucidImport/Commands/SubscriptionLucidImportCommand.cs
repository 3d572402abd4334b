/*
 * Wraps a Lucid import request in an aggregate command that targets one import by its identifier.
 * Optionally it records the id of the user who issued it.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Commands
{
	public class SubscriptionLucidImportCommand<T> : AggregateCommand<SubscriptionLucidImportIdentifier, T> where T : ISubscriptionLucidImportRequest
	{
		public SubscriptionLucidImportCommand(SubscriptionLucidImportIdentifier identifier, T request, string userId = null) : base(identifier, request, userId)
		{
		}
	}
}
