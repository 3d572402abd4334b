/*
 * Looks up a single administrator through the id of its linked user.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.Administrator.Queries
{
    
    public class AdministratorGetByUserIdQuery
    {
        public string UserId { get; set; }
    }
}
