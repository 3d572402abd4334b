/*
 * Query input for fetching one administrator by id, plus a wrapper the handler uses to return it
 * together with its user account.
 */
using Bratalor.Central.Cloud.Domain.Administrator.Models;
using ZettaVision.CloudCore.Domain;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.Administrator.Queries
{
    
    public class AdministratorGetByIdQuery
    {
        [Identifier("Administrators")]
        public string Id { get; set; }
    }
    
    public class AdministratorGetByIdWithDetailsQuery
    {
        public AdministratorGetByIdQuery Query { get; set; }
    }
}
