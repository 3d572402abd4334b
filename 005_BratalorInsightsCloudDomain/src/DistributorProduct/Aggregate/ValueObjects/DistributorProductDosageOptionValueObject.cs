/*
 * Holds one dosage option: the amount as trimmed text plus a decimal form computed from it, the
 * type and interval Ids, and the default flag. The constructor routes the amount through SetAmount
 * so both amount forms are set together.
 */
using System;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Aggregate.ValueObjects
{
	public class DistributorProductDosageOptionValueObject
	{
		private string intervalId;
		private string typeId;
		private string amount;

		public string Amount
		{
			get
			{
				return amount;
			}
			set
			{
				RequiredStringValidator.Validate(value, "Amount");
				amount = value;
			}
		}
		/// <summary>
		/// Only SetAmount fills this, so assigning Amount directly leaves it holding the earlier
		/// value.
		/// </summary>
		public decimal AmountAsDecimal { get; set; }

		public string TypeId
		{
			get { return typeId; }
			set
			{
				RequiredStringValidator.Validate(value, "TypeId");
				typeId = value;
			}
		}

		public string IntervalId
		{
			get { return intervalId; }
			set
			{
				RequiredStringValidator.Validate(value, "IntervalId");
				intervalId = value;
			}
		}

		public bool Default { get; private set; }

		private DistributorProductDosageOptionValueObject() { }

		public DistributorProductDosageOptionValueObject(DistributorProductAddDosageOptionRequest request)
		{
			this.SetAmount(request.Amount);

			this.TypeId = request.TypeId;
			this.IntervalId = request.IntervalId;
			this.Default = request.Default;
		}

		private void SetAmount(string amount)
		{
			RequiredStringValidator.Validate(amount, "amount");
			// Checked before trimming so Trim is not called on null, then again after, because the
			// trimmed value is what gets stored and passed to the calculator.
			amount = amount.Trim();
			RequiredStringValidator.Validate(amount, "amount");

			this.AmountAsDecimal = DistributorProductDosageOptionAmountAsDecimalCalculator.Calculate(amount);

			this.Amount = amount;
		}
	}
}
