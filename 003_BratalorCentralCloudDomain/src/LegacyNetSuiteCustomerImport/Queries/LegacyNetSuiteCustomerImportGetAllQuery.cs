/*
 * Carries the filters and paging for fetching a page of legacy NetSuite customer import records:
 * Chargify customer id, created and modified date bounds, process status, free search text,
 * whether the record has active licenses, and an explicit set of ids. The class is tagged with the
 * "LegacyNetSuiteCustomerImports" identifier.
 */
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Models;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Queries
{
    [Identifier("LegacyNetSuiteCustomerImports")]
    public class LegacyNetSuiteCustomerImportGetAllQuery
    {
        public PageParametersModel PageParameters { get; set; }

        public string ChargifyCustomerId { get; set; }

        public DateTime? CreatedOnOrAfter { get; set; }

        public DateTime? CreatedBefore { get; set; }

        public DateTime? ModifiedOnOrAfter { get; set; }

        public DateTime? ModifiedBefore { get; set; }

        public LegacyNetSuiteCustomerImportProcessStatusEnum? Status { get; set; }

        public string SearchText { get; set; }

        public bool? HasActiveLicenses { get; set; }

        public IEnumerable<string> Ids { get; set; }
    }
}
