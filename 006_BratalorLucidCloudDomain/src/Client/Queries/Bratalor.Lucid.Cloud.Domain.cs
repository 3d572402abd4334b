/*
 * Defines plain request objects for reading client records and client events. None of them has any
 * behaviour beyond settable properties. Callers fill one in and pass it to code outside these
 * types. Two of them wrap another query so its filters are reused: the events-with-details query
 * wraps the events query, and the summaries query wraps the get-all query. Requirements are
 * declared through DataAnnotations Required or the Identifier attribute rather than checked in
 * code. Only two constructors set defaults: events start in non-reversed order and get-all starts
 * paged.
 */
#region main/Bratalor.Lucid.Cloud.Domain/Client/Queries/ClientGetAllEventsQuery.cs
namespace Bratalor.Lucid.Cloud.Domain.Client.Queries
{
    using ZettaVision.CloudCore.Domain;
    using ZettaVision.CloudCore.Domain.Models;

    [Identifier("Events")]
    public class ClientGetAllEventsQuery
    {
        public ClientGetAllEventsQuery()
        {
            // Assigned explicitly so a freshly built query keeps the non-reversed order; a caller
            // must set it to true to flip the order.
            OrderReversed = false;
        }

        [Identifier(nameof(Accounts))]
        public string AccountId { get; set; }
        [Identifier(nameof(Clients))]
        public string Id { get; set; }

        /// <summary>
        /// Neither constructor in this file initializes PageParameters, so it stays null unless a
        /// caller sets it.
        /// </summary>
        public PageParametersModel PageParameters { get; set; }
        public bool OrderReversed { get; set; }
    }
}
#endregion
#region main/Bratalor.Lucid.Cloud.Domain/Client/Queries/ClientGetAllEventsWithDetailsQuery.cs
namespace Bratalor.Lucid.Cloud.Domain.Client.Queries
{
    using global::System.ComponentModel.DataAnnotations;

    public class ClientGetAllEventsWithDetailsQuery
    {
        /// <summary>
        /// Required on a reference property makes validation fail only when Query is null; the
        /// standard validator does not descend into the inner query's own attributes.
        /// </summary>
        [Required] public ClientGetAllEventsQuery Query { get; set; }
    }
}
#endregion
#region main/Bratalor.Lucid.Cloud.Domain/Client/Queries/ClientGetAllFavoriteSummariesQuery.cs
namespace Bratalor.Lucid.Cloud.Domain.Client.Queries
{
    using global::System.ComponentModel.DataAnnotations;
    using ZettaVision.CloudCore.Domain;

    [Identifier(nameof(Clients))]
    public class ClientGetAllFavoriteSummariesQuery
    {
        /// <summary>
        /// With default settings Required rejects null, empty and whitespace-only strings, so an
        /// AccountId of "   " fails validation.
        /// </summary>
        [Required]
        public string AccountId { get; set; }
    }
}
#endregion
#region main/Bratalor.Lucid.Cloud.Domain/Client/Queries/ClientGetAllQuery.cs
namespace Bratalor.Lucid.Cloud.Domain.Client.Queries
{
    using System;
    using global::System.Collections.Generic;
    using global::System.ComponentModel.DataAnnotations;
    using ZettaVision.CloudCore.Domain;
    using ZettaVision.CloudCore.Domain.Models;

    [Identifier(nameof(Clients))]
    public class ClientGetAllQuery
    {
        public ClientGetAllQuery()
        {
            // Paged starts true, so a caller wanting all matching clients in one result must set
            // it to false explicitly.
            Paged = true;
        }

        [Required]
        public string AccountId { get; set; }

        public PageParametersModel PageParameters { get; set; }
        public IEnumerable<string> Ids { get; set; }
        /// <summary>
        /// Nullable so the flag can be left unset (null) as well as set to false; IsFavorite and
        /// HasParentId work the same way.
        /// </summary>
        public bool? Archived { get; set; }
        public bool? IsFavorite { get; set; }
        public string Email { get; set; }
        public string UserId { get; set; }
        public string ParentId { get; set; }
        public bool? HasParentId { get; set; }
        public bool Paged { get; set; }
        public string ClientGroupId { get; set; }
        /// <summary>
        /// Both bounds are nullable, so either can be left unset, and nothing here checks that
        /// ScanOnOrAfter is earlier than ScanBefore.
        /// </summary>
        public DateTime? ScanOnOrAfter { get; set; }
        public DateTime? ScanBefore { get; set; }
    }
}
#endregion
#region main/Bratalor.Lucid.Cloud.Domain/Client/Queries/ClientGetAllSummariesQuery.cs
namespace Bratalor.Lucid.Cloud.Domain.Client.Queries
{
    using ZettaVision.CloudCore.Domain;

    [Identifier(nameof(Clients))]
    public class ClientGetAllSummariesQuery
    {
        /// <summary>
        /// Unlike the events details wrapper, this property has no Required attribute, so a null
        /// inner query passes DataAnnotations validation.
        /// </summary>
        public ClientGetAllQuery Query { get; set; }
    }
}
#endregion
#region main/Bratalor.Lucid.Cloud.Domain/Client/Queries/ClientGetByEmailQuery.cs
namespace Bratalor.Lucid.Cloud.Domain.Client.Queries
{
    using global::System.ComponentModel.DataAnnotations;

    public class ClientGetByEmailQuery
    {
        [Required]
        public string AccountId { get; set; }
        
        /// <summary>
        /// Both fields are required, so an empty Email fails validation just as a missing AccountId
        /// does.
        /// </summary>
        [Required]
        public string Email { get; set; }
    }
}
#endregion
#region main/Bratalor.Lucid.Cloud.Domain/Client/Queries/ClientGetByIdQuery.cs
namespace Bratalor.Lucid.Cloud.Domain.Client.Queries
{
    using ZettaVision.CloudCore.Domain;

    public class ClientGetByIdQuery
    {
        /// <summary>
        /// Unlike the Required-based queries, these keys are marked only with Identifier, so no
        /// DataAnnotations rule applies to them here.
        /// </summary>
        [Identifier(nameof(Accounts))]
        public string AccountId { get; set; }
        [Identifier(nameof(Clients))]
        public string Id { get; set; }
    }
}
#endregion
#region main/Bratalor.Lucid.Cloud.Domain/Client/Queries/ClientGetByIdWithDetailsQuery.cs
namespace Bratalor.Lucid.Cloud.Domain.Client.Queries
{
    using ZettaVision.CloudCore.Domain;

    public class ClientGetByIdWithDetailsQuery
    {
        [Identifier(nameof(Accounts))]
        public string AccountId { get; set; }
        [Identifier(nameof(Clients))]
        public string Id { get; set; }
    }
}
#endregion
#region main/Bratalor.Lucid.Cloud.Domain/Client/Queries/ClientGetByUserIdQuery.cs
namespace Bratalor.Lucid.Cloud.Domain.Client.Queries
{
    using global::System.ComponentModel.DataAnnotations;

    public class ClientGetByUserIdQuery
    {
        [Required]
        public string AccountId { get; set; }
        
        [Required]
        public string UserId { get; set; }
    }
}
#endregion
#region main/Bratalor.Lucid.Cloud.Domain/Client/Queries/ClientGetRemoteAuthorizationTokenQuery.cs
namespace Bratalor.Lucid.Cloud.Domain.Client.Queries
{
    using ZettaVision.CloudCore.Domain;

    public class ClientGetRemoteAuthorizationTokenQuery
    {
        [Identifier(nameof(Accounts))]
        public string AccountId { get; set; }
        [Identifier(nameof(Clients))]
        public string Id { get; set; }
    }
}
#endregion
#region main/Bratalor.Lucid.Cloud.Domain/Client/Queries/ClientGetRemoteCreateOptionsQuery.cs
namespace Bratalor.Lucid.Cloud.Domain.Client.Queries
{
    using global::System.ComponentModel.DataAnnotations;

    public class ClientGetRemoteCreateOptionsQuery
    {
        [Required]
        public string AccountId { get; set; }
        /// <summary>
        /// Same shape and rules as the get-by-email query: both strings must be non-empty to
        /// validate.
        /// </summary>
        [Required]
        public string Email { get; set; }
    }
}
#endregion
#region main/Bratalor.Lucid.Cloud.Domain/Client/Queries/ClientGetSummaryByIdQuery.cs
namespace Bratalor.Lucid.Cloud.Domain.Client.Queries
{
    using ZettaVision.CloudCore.Domain;

    public class ClientGetSummaryByIdQuery
    {
        [Identifier(nameof(Accounts))]
        public string AccountId { get; set; }
        /// <summary>
        /// The attribute still attaches to Id despite the blank line, because C# applies an
        /// attribute to the next declaration.
        /// </summary>
        [Identifier(nameof(Clients))]

        public string Id { get; set; }
    }
}
#endregion
