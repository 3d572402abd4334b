/*
 * Names one dosage option by its Amount, TypeId and IntervalId, the same three fields that form
 * the uniqueness key for dosage options inside a product; each is checked as a required string
 * when set, and the constructor copies them from a model.
 */
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Aggregate.ValueObjects
{
	public class DistributorProductDosageOptionIdentifierValueObject
	{
		public string Amount
		{
			get { return amount; }
			set
			{
				RequiredStringValidator.Validate(value, "Amount");
				this.amount = value;
			}
		}
		private string amount;

		public string TypeId
		{
			get { return typeId; }
			set
			{
				RequiredStringValidator.Validate(value, "TypeId");
				this.typeId = value;
			}
		}
		private string typeId;

		public string IntervalId
		{
			get { return intervalId; }
			set
			{
				RequiredStringValidator.Validate(value, "IntervalId");
				this.intervalId = value;
			}
		}
		private string intervalId;

		/// <summary>
		/// Builds an instance with no fields checked.
		/// </summary>
		private DistributorProductDosageOptionIdentifierValueObject() { }

		public DistributorProductDosageOptionIdentifierValueObject(DistributorProductDosageOptionIdentifierModel request)
		{
			this.Amount = request.Amount;
			this.TypeId = request.TypeId;
			this.IntervalId = request.IntervalId;
		}
	}
}
