/*
 * Identifies a payment plan aggregate by its string Id, which is tagged with the PaymentPlans
 * identifier attribute and sealed against overrides.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.PaymentPlan.Commands
{
	public class PaymentPlanIdentifier : AggregateIdentifier
	{
		public PaymentPlanIdentifier() { }

		public PaymentPlanIdentifier(string id)
		{
			Id = id;
		}

		[Identifier("PaymentPlans")]
		public sealed override string Id { get; set; }
	}
}
