/*
 * Create request carrying only the name; the handler checks that it is non-empty and not already
 * in use.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.DosageType.Commands.Requests
{
    public class DosageTypeCreateRequest : IDosageTypeRequest, IAggregateRequest
    {
        [Required]
        public string Name { get; set; }
    }
}
