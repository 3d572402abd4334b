/*
 * Query for a page of Lucid imports. Every filter is nullable or a string, so any filter left
 * unset can be left out of the search. Date filters come in pairs: an inclusive lower bound and an
 * exclusive upper bound.
 */
using System;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Queries
{
	[Identifier("SubscriptionLucidImports")]
	public class SubscriptionLucidImportGetAllQuery
	{
		public PageParametersModel PageParameters { get; set; }
		public string CustomerId { get; set; }
		public DateTime? CreatedOnOrAfter { get; set; }
		public DateTime? CreatedBefore { get; set; }
		public DateTime? ModifiedOnOrAfter { get; set; }
		public DateTime? ModifiedBefore { get; set; }
		public ProcessStatusEnum? Status { get; set; }
		public string LucidAccountId { get; set; }
		public string SearchText { get; set; }
	}
}
