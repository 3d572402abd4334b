/*
 * Holds the filters of a query that lists agreements: optional ids, paging, a lower bound on blob
 * modification time and an archived flag.
 */
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.Agreement.Queries
{
    [Identifier("Agreements")]
    public class AgreementGetAllQuery
    {
        public IEnumerable<string> Ids { get; set; }

        public PageParametersModel PageParameters { get; set; }

        public DateTime? BlobModifiedOnOrAfter { get; set; }
        public bool? Archived { get; set; }
    }
}
