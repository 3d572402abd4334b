/*
 * Identifies one cached opportunity by id and an optional ETag, with constructors that set one or
 * both.
 */
using ZettaVision.CloudCore.Domain;
using System.Text.Json.Serialization;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedOpportunity.Commands
{
	public class CachedOpportunityIdentifier : AggregateIdentifier
	{
		public CachedOpportunityIdentifier()
		{
		}

		public CachedOpportunityIdentifier(string id)
		{
			Id = id;
		}

		public CachedOpportunityIdentifier(string id, string eTag)
		{
			Id = id;
			ETag = eTag;
		}

		/// <summary>
		/// Uses the CachedOpportunities name, which matches the opportunity queries.
		/// </summary>
		[Identifier("CachedOpportunities")]
		public sealed override string Id { get; set; }
	}
}
