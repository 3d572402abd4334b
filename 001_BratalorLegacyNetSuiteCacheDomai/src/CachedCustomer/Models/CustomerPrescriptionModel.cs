/*
 * Records whether a prescription was issued, its optional issue date, and a not-applicable flag.
 */
using System;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCustomer.Models
{
    public class CustomerPrescriptionModel
    {
        public bool Issued { get; set; }

        public DateTime? IssuedDate { get; set; }

        public bool NotApplicable { get; set; }
    }
}
