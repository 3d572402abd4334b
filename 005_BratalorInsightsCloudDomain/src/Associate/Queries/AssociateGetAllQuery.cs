using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Associate.Queries
{
    [Identifier("Associates")]
    public class AssociateGetAllQuery
    {
        /// <summary>
        /// Results are paged unless a caller turns Paged off. The nullable filters keep 'not set'
        /// apart from false.
        /// </summary>
        public AssociateGetAllQuery()
        {
            Paged = true;
        }


        /// <summary>
        /// Paging options.
        /// </summary>
        public PageParametersModel PageParameters { get; set; }

        /// <summary>
        /// Account id.
        /// </summary>
        public string AccountId { get; set; }

        /// <summary>
        /// User Id.
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// Filter by Archived.
        /// </summary>
        public bool? Archived { get; set; }

        /// <summary>
        /// Filter by Applicable HasAppointmentType.
        /// </summary>
        public bool? HasNonArchivedAppointmentType { get; set; }

        /// <summary>
        /// Filter by Applicable HasAvailability.
        /// </summary>
        public bool? HasAvailability { get; set; }

        /// <summary>
        /// Filter by Paged.
        /// </summary>
        public bool Paged { get; set; }
    }
}
