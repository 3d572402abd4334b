/*
 * Collects the filters, search text and paging for listing client imports; every filter is
 * nullable, so any of them can be left unset.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Run.Models;

namespace Bratalor.Insights.Cloud.Domain.ClientImport.Queries
{
    [Identifier("ClientImports")]
    public class ClientImportGetAllQuery
    {
        public IEnumerable<string> Ids { get; set; }

        /// <summary>
        /// Nullable, so no state is implied when the caller omits it.
        /// </summary>
        public RunStateEnum? State { get; set; }

        public bool? Retry { get; set; }

        public string NetSuiteCustomerId { get; set; }

        public PageParametersModel PageParameters { get; set; }

        public string SearchText { get; set; }
    }
}
