namespace Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Models
{
    /// <summary>
    /// Model for <see cref="ScanCountOrchestrationProgressModel.Compass"/>
    /// and <see cref="ScanCountOrchestrationProgressModel.Pro"/>
    /// </summary>
    internal class ScanCountProcessClinicResultModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScanCountProcessClinicResultModel"/> class.
        /// </summary>
        public ScanCountProcessClinicResultModel()
        {
            // With these defaults, a clinic step that sets nothing means nothing more to process
            // and no clinic months counted.
            HasMore = false;
            CompletedClinicMonths = 0;
        }

        /// <summary>
        /// Gets or sets whether there is another clinic month to process
        /// </summary>
        public bool HasMore { get; set; }

        /// <summary>
        /// Gets the completed clinic months
        /// </summary>
        public int CompletedClinicMonths { get; set; }
    }
}
