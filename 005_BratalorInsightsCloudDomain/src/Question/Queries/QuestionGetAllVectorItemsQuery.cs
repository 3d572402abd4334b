/*
 * Names the question whose vector items are wanted and the page of them to return; neither
 * property gets a default value.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Question.Queries
{
    [Identifier("VectorItems")]
    public class QuestionGetAllVectorItemsQuery
    {
        #region Properties

        [Identifier("Questions")]
        public string Id { get; set; }
        public PageParametersModel PageParameters { get; set; }

        #endregion
    }
}
