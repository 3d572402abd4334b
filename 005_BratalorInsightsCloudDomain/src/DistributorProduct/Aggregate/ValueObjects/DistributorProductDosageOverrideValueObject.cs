/*
 * Ties a distributor Id and an Id to one dosage option identifier, each part required when set. A
 * null DosageOption in the model becomes a null assignment, which the setter rejects with
 * ArgumentNullException, so construction fails instead of storing null.
 */
using System;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Aggregate.ValueObjects
{
	public class DistributorProductDosageOverrideValueObject
	{
		public string DistributorId
		{
			get { return distributorId; }
			set
			{
				RequiredStringValidator.Validate(value, "DistributorId");
				distributorId = value;
			}
		}
		private string distributorId;

		public string Id
		{
			get { return id; }
			set
			{
				RequiredStringValidator.Validate(value, "Id");
				this.id = value;
			}
		}
		private string id;

		public DistributorProductDosageOptionIdentifierValueObject DosageOption
		{
			get { return dosageOption; }
			set { this.dosageOption = value ?? throw new ArgumentNullException("DosageOption"); }
		}
		private DistributorProductDosageOptionIdentifierValueObject dosageOption;

		/// <summary>
		/// Builds an instance without the required checks.
		/// </summary>
		private DistributorProductDosageOverrideValueObject() { }

		public DistributorProductDosageOverrideValueObject(DistributorProductDosageOverrideModel model)
		{
			this.DistributorId = model.DistributorId;
			this.Id = model.Id;
			this.DosageOption = model.DosageOption == null ? null : new DistributorProductDosageOptionIdentifierValueObject(model.DosageOption);
		}
	}
}
