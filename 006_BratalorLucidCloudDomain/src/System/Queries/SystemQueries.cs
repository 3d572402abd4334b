/*
 * Plain query models for reading systems and their events. Each carries ids, names, filters or
 * paging parameters, and Identifier attributes tag which values name systems or events.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;
using Identifier = ZettaVision.CloudCore.Domain.IdentifierAttribute;

namespace Bratalor.Lucid.Cloud.Domain.System.Queries;

[Identifier("Events")]
public class SystemGetAllEventsQuery
{

    public SystemGetAllEventsQuery()
    {
        // Events come in default order unless a caller sets OrderReversed to true.
        this.OrderReversed = false;
    }
    
    [Identifier("Systems")]
    public string Id { get; set; }
    public PageParametersModel PageParameters { get; set; }
    public bool OrderReversed { get; set; }
}

public class SystemGetAllEventsWithDetailsQuery
{
    /// <summary>
    /// Required lets model validation reject a missing inner query; default! only silences nullable
    /// warnings.
    /// </summary>
    [Required]
    public SystemGetAllEventsQuery Query { get; set; } = default!;
}

[Identifier("Systems")]
public class SystemGetAllQuery
{
    public SystemGetAllQuery()
    {
        // Paging is on by default, so a caller must set Paged to false to ask for an unpaged
        // result.
        this.Paged = true;
    }

    public PageParametersModel PageParameters { get; set; }

    public IEnumerable<string> Ids { get; set; }
    /// <summary>
    /// Archived and Published are nullable, so each filter can be left unset, which is distinct
    /// from false.
    /// </summary>
    public bool? Archived { get; set; }
    public bool? Published { get; set; }
    public bool Paged { get; set; }
    public string SearchText { get; set; }
    public string Name { get; set; }
    public DateTime? ModifiedOnOrAfter { get; set; }
    public string Language { get; set; }
}


[Identifier("Systems")]
public class SystemGetAllSummariesQuery
{
    /// <summary>
    /// Wrapping the full list query lets summaries use the same filters and paging.
    /// </summary>
    public SystemGetAllQuery Query { get; set; } = default!;
}

public class SystemGetByNameQuery
{
    [Required]
    public string Name { get; set; } = default!;
}

public class SystemGetByIdQuery
{
    [Identifier("Systems")]
    public string? Id { get; set; }
    public string? Language { get; set; }
}

public class SystemGetByIdWithDetailsQuery
{
    [Identifier("Systems")]
    public string? Id { get; set; }
    public string? Language { get; set; }
}
