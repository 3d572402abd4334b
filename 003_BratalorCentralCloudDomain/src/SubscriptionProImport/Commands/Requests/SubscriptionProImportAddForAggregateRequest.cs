/*
 * Data the aggregate constructor copies into a new import. CustomerId has an internal setter, so
 * only code in this assembly can supply it.
 */
using System;

namespace Bratalor.Central.Cloud.Domain.SubscriptionProImport.Commands.Requests
{
	public class SubscriptionProImportAddForAggregateRequest
	{
		public DateTime SubscriptionLastModifiedDate { get; set; }
		public string CustomerId { get; internal set; }
	}
}
