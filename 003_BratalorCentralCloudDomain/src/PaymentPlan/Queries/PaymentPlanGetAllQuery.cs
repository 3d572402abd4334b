/*
 * Gathers the filters, sort order and paging settings for listing payment plans, using nullable
 * fields so each filter can be left unset.
 */
using System;
using System.Collections.Generic;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.PaymentPlan.Models;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.PaymentPlan.Queries
{	
	public class PaymentPlanGetAllQuery
	{
		public PaymentPlanGetAllQuery()
		{
			// Paging is on by default, so a caller must set Paged to false explicitly to get an
			// unpaged list.
			Paged = true;
		}
		
		public bool Paged { get; set; } 	
		public PageParametersModel PageParameters { get; set; } 
		public string CustomerId { get; set; }
		public PaymentPlanSortEnum? Sort { get; set; }
		public SortDirectionEnum? SortDirection { get; set; }
		public DateTime? CreatedOnOrAfter { get; set; }
		public DateTime? CreatedBefore { get; set; }
		public DateTime? ModifiedOnOrAfter { get; set; }
		public DateTime? ModifiedBefore { get; set; }
		public bool? CanProcess { get; set; }
		/// <summary>
		/// This flag is not nullable, so it is false unless set, unlike the nullable CanProcess
		/// above it.
		/// </summary>
		public bool CanProcessIncludeAllStatuses { get; set; }
		public DateTime? NextBillingDateOnOrAfter { get; set; }
		public DateTime? NextBillingDateBefore { get; set; }
		public IEnumerable<PaymentPlanStatusEnum> Statuses { get; set; }
	}
}
