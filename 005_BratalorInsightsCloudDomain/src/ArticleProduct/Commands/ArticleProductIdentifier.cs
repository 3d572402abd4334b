/*
 * Identifies one article product link by an Id tagged "ArticleProducts" and, optionally, an ETag.
 * The create handler fills Id itself, so callers may pass an empty identifier.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ArticleProduct.Commands
{
    public class ArticleProductIdentifier : AggregateIdentifier
    {
		#region Properties

		[Identifier("ArticleProducts")]
		public sealed override string Id { get; set; }

		#endregion		

        #region Constructors

        public ArticleProductIdentifier()
        {
        }

        public ArticleProductIdentifier(string id)
        {
            Id = id;
        }

        public ArticleProductIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        #endregion
    }
}
