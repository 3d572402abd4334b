/*
 * An OrchestrationModel that also carries a [Required] SetupOrchestrationInputModel; both the
 * command and the query handlers return this type.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Orchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.SetupOrchestration.Models
{
    public class SetupOrchestrationModel: OrchestrationModel
    {
        #region Constructors

        public SetupOrchestrationModel() { }

        #endregion

        #region Public Properties

        [Required]
        public SetupOrchestrationInputModel Input { get; set; }

        #endregion
    }
}
