/*
 * Holds one purchase option: a required Id, an optional in-stock flag and an optional dosage whose
 * type Id and amount must be set together. The constructor checks the dosage before the Id, so a
 * bad dosage throws first.
 */
using System;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Aggregate.ValueObjects
{
	public class DistributorProductPurchaseOptionValueObject
	{
		public string Id
		{
			get { return id; }
			private set
			{
				RequiredStringValidator.Validate(value, "Id");
				this.id = value;
			}
		}
		private string id;

		public bool? InStock { get; set; }

		public string DosageTypeId { get; private set; }

		public decimal? DosageAmount { get; private set; }

		private DistributorProductPurchaseOptionValueObject() { }

		public DistributorProductPurchaseOptionValueObject(DistributorProductPurchaseOptionModel model)
		{
			this.SetDosage(model.DosageTypeId, model.DosageAmount);
			this.Id = model.Id;
			this.InStock = model.InStock;
		}

		private void SetDosage(string dosageTypeId, decimal? dosageAmount)
		{
			// The amount check runs first, so (null, -1) and ("t", 0) both throw
			// ArgumentException; zero is invalid.
			if(dosageAmount.HasValue && dosageAmount.Value <= 0)
			{
				throw new ArgumentException("DosageAmount must be a non-zero positive number or null.");
			}

			if (String.IsNullOrEmpty(dosageTypeId))
			{
				dosageTypeId = null;
			}

			// An empty type Id counts as null: ("", null) stores both as null, while (null, 2)
			// throws.
			if (dosageTypeId == null)
			{
				if(dosageAmount.HasValue)
				{
					throw new InvalidOperationException("If DosageTypeId is empty then dosageAmount must be null.");
				}

				this.DosageTypeId = null;
				this.DosageAmount = null;
				return;
			}

			// A type Id without an amount, such as ("t", null), throws; ("t", 2.5) stores both.
			if(!dosageAmount.HasValue)
			{
				throw new InvalidOperationException("If DosageTypeId is set then dosageAmount is required.");
			}

			this.DosageTypeId = dosageTypeId;
			this.DosageAmount = dosageAmount;
		}
	}
}
