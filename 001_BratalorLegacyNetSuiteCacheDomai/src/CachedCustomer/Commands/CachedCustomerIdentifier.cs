/*
 * Identifies one cached customer by id and an optional ETag set through the constructors.
 */
using ZettaVision.CloudCore.Domain;
using System.Text.Json.Serialization;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCustomer.Commands
{
	public class CachedCustomerIdentifier : AggregateIdentifier
	{
		public CachedCustomerIdentifier()
		{
		}

		public CachedCustomerIdentifier(string id)
		{
			Id = id;
		}

		public CachedCustomerIdentifier(string id, string eTag)
		{
			Id = id;
			ETag = eTag;
		}

		/// <summary>
		/// Uses the CachedCustomers name, the same name the customer queries use.
		/// </summary>
		[Identifier("CachedCustomers")]
		public sealed override string Id { get; set; }
	}
}
