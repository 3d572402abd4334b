/*
 * Fills the computed Published flag on both article model types, using the current UTC time unless
 * the caller passes one.
 */
namespace Bratalor.Insights.Cloud.Domain.Article.CalculatedProperties
{
    using Bratalor.Insights.Cloud.Domain.Article.Models;

    public static class ArticlePropertyCalculator
    {
        public static void AddProperties(ArticleModel model, System.DateTime? utcNow = null)
        {
            // Passing a fixed time evaluates the flag against that chosen moment.
            if (utcNow == null)
            {
                utcNow = System.DateTime.UtcNow;
            }

            AddPublished(model, utcNow.Value);
        }

        private static void AddPublished(ArticleModel model, System.DateTime utcNow)
        {
            // Published is true only when a date exists and has been reached: PublishDate 10:00
            // with utcNow 09:59 gives false, and with 10:00 gives true.
            model.Published = model.PublishDate != null && model.PublishDate <= utcNow;
        }

        public static void AddProperties(ArticleWithoutBodyModel model, System.DateTime? utcNow = null)
        {
            if (utcNow == null)
            {
                utcNow = System.DateTime.UtcNow;
            }

            AddPublished(model, utcNow.Value);
        }

        private static void AddPublished(ArticleWithoutBodyModel model, System.DateTime utcNow)
        {
            model.Published = model.PublishDate != null && model.PublishDate <= utcNow;
        }
    }
}
