/*
 * Describes a cached customer record. A customer is either a person (PersonName) or a company
 * (CompanyName), with IsPerson kept alongside; it also holds contact details, stored cards,
 * contacts, currencies, tax settings, partner, prescription status and stage, plus the shared ETag
 * and aggregate info. Nothing here checks that these fields agree with each other.
 */
using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCustomer.Models
{
	public class CustomerModel : IAggregateModel
	{
        public CustomerModel()
        {
            // Stage is nullable, so default here is null and a new customer starts with no stage.
            Stage = default;
		}
		
        public string Id { get; set; }

        public string ETag { get; set; }

        public AggregateInfoModel AggregateInfo { get; set; }

        public string ExternalId { get; set; }

        public string EntityId { get; set; }

        /// <summary>
        /// Gets or sets the user id of the customer record.
        /// </summary>
        public string UserId { get; set; }

        public bool IsPerson { get; set; }

        public string CompanyName { get; set; }

		public CustomerPersonNameModel PersonName { get; set; }

		public CustomerContactInfoModel ContactInfo { get; set; }

        public bool IsInactive { get; set; }

        /// <summary>
        /// This is non-nullable, unlike ContactModel's, so an unset customer subsidiary holds the
        /// enum's zero value rather than null.
        /// </summary>
        public SubsidiaryEnum Subsidiary { get; set; }

        public IEnumerable<CustomerCreditCardModel> CreditCards { get; set; }
        
        public string SalesRepEmployeeId { get; set; }
        
        public IEnumerable<CustomerContactModel> Contacts { get; set; }

        /// <summary>
        /// PrimaryCurrency is kept apart from the Currencies list, and nothing here requires it to
        /// appear in that list.
        /// </summary>
        public CurrencyReferenceModel PrimaryCurrency { get; set; }

        public IEnumerable<CurrencyReferenceModel> Currencies { get; set; }

        public CustomerPrescriptionModel Prescription { get; set; }

        public TaxItemReferenceModel TaxItem { get; set; }
        
        public bool Taxable { get; set; }

        public PartnerReferenceModel Partner { get; set; }
		
        public CustomerStageEnum? Stage { get; set; }

        /// <summary>
        /// Gets or sets the VAT registration number of the customer.
        /// </summary>
        public string VatRegistrationNumber { get; set; }
	}
}
