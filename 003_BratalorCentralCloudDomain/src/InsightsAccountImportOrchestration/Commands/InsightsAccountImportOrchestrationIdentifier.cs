/*
 * Identifies one account-import orchestration aggregate by id, optionally with an ETag; the
 * constructors set only Id, or Id and ETag, on the AggregateIdentifier base.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Commands;

public class InsightsAccountImportOrchestrationIdentifier : AggregateIdentifier
{
	public InsightsAccountImportOrchestrationIdentifier()
	{
	}

	public InsightsAccountImportOrchestrationIdentifier
	(
		string id
	)
	{
		Id = id;
	}

	public InsightsAccountImportOrchestrationIdentifier
	(
		string id,
		string eTag
	)
	{
		Id = id;
		ETag = eTag;
	}

	[Identifier("InsightsAccountImportOrchestrations")]
	public sealed override string Id { get; set; }
}
