/*
 * Filters for listing a distributor's products. DistributorId is required; the rest are optional
 * filters such as region, category, ids, search text, name, modification time and language. The
 * summaries query wraps the same filter object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Lucid.Cloud.Domain.Client.Models;

namespace Bratalor.Lucid.Cloud.Domain.DistributorProduct.Queries
{
    [Identifier("DistributorProducts")]
    public class DistributorProductGetAllQuery
    {
        /// <summary>
        /// Paged starts true, so it stays true unless a caller sets it to false.
        /// </summary>
        public DistributorProductGetAllQuery()
        {
            this.Paged = true;
        }

        [Identifier("Distributors")]
        [Required]
        public string DistributorId { get; set; }

        public ZettaVision.CloudCore.Domain.Models.PageParametersModel PageParameters { get; set; }
        /// <summary>
        /// These are nullable, so a caller can leave Archived and Published unset rather than
        /// false.
        /// </summary>
        public bool? Archived { get; set; }
        public bool? Published { get; set; }
        public string RegionId { get; set; }
        public ClientContextModel ClientContext { get; set; }
        public string CategoryId { get; set; }
        public IEnumerable<string> Ids { get; set; }
        public string SearchText { get; set; }
        public string Name { get; set; }
        public bool Paged { get; set; }
        public DateTime? ModifiedOnOrAfter { get; set; }
        public string Language { get; set; }
    }

    public class DistributorProductGetAllSummariesQuery
    {
        public DistributorProductGetAllQuery Query { get; set; }
    }
}
