/*
 * Query that names one agreement by its id and an integer version, each property carrying its own
 * Identifier name.
 */
using System;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.Agreement.Queries
{
    public class AgreementGetByIdAndVersionQuery
    {
        [Identifier("Agreements")]
        public string Id { get; set; }

        [Identifier("Versions")]
        public int Version { get; set; }
    }
}
