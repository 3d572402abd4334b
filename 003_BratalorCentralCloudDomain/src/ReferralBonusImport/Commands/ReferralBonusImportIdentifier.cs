/*
 * Identifies a referral bonus import aggregate by Id and optional ETag; the Identifier attribute
 * on the sealed Id override ties it to ReferralBonusImports.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusImport.Commands;

public class ReferralBonusImportIdentifier : AggregateIdentifier
{
	public ReferralBonusImportIdentifier()
	{

	}

	public ReferralBonusImportIdentifier(string id)
	{
		Id = id;
	}

	public ReferralBonusImportIdentifier(string id, 
		string                           eTag)
	{
		Id = id;
		ETag = eTag;
	}

	[ZettaVision.CloudCore.Domain.Identifier("ReferralBonusImports")]
	public sealed override string Id { get; set; }
}
