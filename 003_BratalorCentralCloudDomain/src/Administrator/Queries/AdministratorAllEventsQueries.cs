/*
 * Query inputs for paging through one administrator's event history, either directly or wrapped
 * for the detailed variant that the handler enriches afterwards.
 */
using Bratalor.Central.Cloud.Domain.Administrator.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.Administrator.Queries
{
    [Identifier("Events")]
    public class AdministratorGetAllEventsQuery
    {
        public AdministratorGetAllEventsQuery()
        {
            // Events are read in forward order unless the caller sets OrderReversed to true.
            this.OrderReversed = false;
        }
        [Identifier("Administrators")]
        public string Id { get; set; }
        public PageParametersModel PageParameters { get; set; }
        public bool OrderReversed { get; set; }
    }
    public class AdministratorGetAllEventsWithDetailsQuery
    {
        [Required]
        public AdministratorGetAllEventsQuery Query { get; set; }
    }
}
