/*
 * Carries the three keys of a new article product link, plus a flag telling the handler whether
 * the distributor product and article still need checking.
 */
using ZettaVision.CloudCore.Domain.Requests;
using ZettaVision.CloudCore.Domain.Validators;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.ArticleProduct.Commands.Requests
{
	public class ArticleProductCreateRequest : IArticleProductRequest, IAggregateRequest
	{
		#region Constructors

		public ArticleProductCreateRequest()
		{
		    // Defaults to false, so a plain create is validated; the bulk handlers set it to true
		    // after checking their targets in bulk.
		    IsValidationCompleted = false;
		}


		#endregion

		#region Properties

		[Required]
		public string DistributorId{ get; set; }

		[Required]
		public string ProductId { get; set; }

		[Required]
		public string ArticleId { get; set; }

		/// <summary>
		/// Indicates if validation of Distributor Product and Article has been completed
		/// </summary>
		[Required]
		public bool IsValidationCompleted { get; set; }
		#endregion
	}
}
