/*
 * Carries paging parameters, ids, a modified-on-or-after time and a language for listing programs.
 * The query handler skips translation when Language is null, empty or "en".
 */
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Program.Queries
{
    [Identifier("Programs")]
    public class ProgramGetAllQuery
    {
        public PageParametersModel PageParameters { get; set; }
        public IEnumerable<string> Ids { get; set; }
        public DateTime? ModifiedOnOrAfter { get; set; }
        public string Language { get; set; }
    }
}
