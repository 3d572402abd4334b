/*
 * Holds filters for listing services: ids, archive and publish states, name or search text, a
 * modified-since date and a language. Paging is on unless Paged is cleared.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Service.Queries;

[Identifier( "Services" )]
public class ServiceGetAllQuery
{
    public ServiceGetAllQuery()
    {
        Paged = true;
    }
    
    public PageParametersModel PageParameters { get; set; }
    public IEnumerable<string> Ids { get; set; }
    public bool? Archived { get; set; }
    public bool? Published { get; set; }
    public bool Paged { get; set; }
    public string SearchText { get; set; }
    public string Name { get; set; }
    public DateTime? ModifiedOnOrAfter { get; set; }
    public string Language { get; set; }
}
