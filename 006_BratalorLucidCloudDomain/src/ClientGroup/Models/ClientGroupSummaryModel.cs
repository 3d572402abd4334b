/*
 * Reduced view of a client group holding only its id and name.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.ClientGroup.Models
{
    public class ClientGroupSummaryModel
    {
        [Required]
        public string Id { get; set; }
        
        [Required]
        public string Name {get; set; }
    }
}
