/*
 * Holds one link between a distributor product and an article. The public constructor copies the
 * id from the identifier and the three keys from the create request. Every assignment, there or
 * later, passes through RequiredStringValidator before the backing field is set.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.ArticleProduct.Commands;
using Bratalor.Insights.Cloud.Domain.ArticleProduct.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ArticleProduct.Models;

namespace Bratalor.Insights.Cloud.Domain.ArticleProduct.Aggregate
{
    /// <summary>
    /// Article Products Aggregate
    /// </summary>
    public class ArticleProductAggregate : IAggregate
	{		
		#region Constructors

		/// <summary>
		/// Private, so outside code can only build an instance through the public constructor,
		/// which sets all four values.
		/// </summary>
		private ArticleProductAggregate()
        {
        }

        public ArticleProductAggregate(ArticleProductIdentifier identifier, ArticleProductCreateRequest request)
        {
			
			Id = identifier.Id;
			DistributorId = request.DistributorId;
		    ProductId = request.ProductId;
		    ArticleId = request.ArticleId;
		}
		#endregion

		#region Properties

	    private string id;

	    [Identifier("ArticleProducts")]
	    public string Id
	    {
			
		    get => id;
		    // The id can only be assigned inside the class, so it is fixed by the constructor,
		    // while the three keys keep public setters with the same check.
		    private set
		    {
			    RequiredStringValidator.Validate(value, nameof(Id));
			    id = value;
		    }
	    }

	    private string distributorId;
	    public string DistributorId
	    {
		    get => distributorId;
		    set
		    {
			    RequiredStringValidator.Validate(value, nameof(DistributorId));
			    distributorId = value;
		    }
	    }		

	    private string productId;

        public string ProductId
	    {
		    get => productId;
		    set
		    {
			    RequiredStringValidator.Validate(value, nameof(ProductId));
			    productId = value;
		    }
	    }	    

	    private string articleId;

	    public string ArticleId
	    {
		    get => articleId;
		    set
		    {
			    RequiredStringValidator.Validate(value, nameof(ArticleId));
			    articleId = value;
		    }
	    }

		
		#endregion
	}
}
