/*
 * Looks up a service by its name, which must be supplied.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Service.Queries;

public class ServiceGetByNameQuery
{
    [Required]
    public string Name { get; set; }
}
