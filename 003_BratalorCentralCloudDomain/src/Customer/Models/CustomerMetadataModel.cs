/*
 * Holds optional details kept beside the core customer record. These include gender, birth date,
 * time zone, type, several external account ids, medical credentials, who issued the prescription,
 * and a phone extension. Every property is nullable or a reference type, so any of them may be
 * absent.
 */
using System;
using System.Collections.Generic;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.Customer.Models
{
    public class CustomerMetadataModel
    {
        public GenderEnum? Gender { get; set; }
        public DateModel DateOfBirth { get; set; }
        public string TimeZoneId { get; set; }
        public CustomerTypeEnum? Type { get; set; }
        public string CompassAccountId { get; set; }
        public string ProClinicId { get; set; }
        public string InsightsAccountId { get; set; }
        /// <summary>
        /// A sequence of NetSuite ids, kept apart from NetSuiteCustomerId, which holds a single id.
        /// </summary>
        public IEnumerable<string> LegacyNetSuiteCustomerIds { get; set; }
        public string NetSuiteCustomerId { get; set; }
        public CustomerMetadataMedicalCredentialsModel MedicalCredentials { get; set; }
        public string PrescriptionIssuedBy { get; set; }

        public string PhoneExtension { get; set; }

        /// <summary>
        /// Used when the parent account has access to the child (TeenCenter)
        /// This is the child account id.
        /// </summary>
        public string LinkAccountId { get; set; }

        /// <summary>
        /// Another external id, set independently of the other account ids above.
        /// </summary>
        public string SalesforcePartnerId { get; set; }


    }
}
