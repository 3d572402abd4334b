/*
 * Lists an account's service groups, optionally filtered by name and ids. Paged defaults to true;
 * when it is false, the query handler overwrites Ids and PageParameters on this same object while
 * iterating.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Queries
{
    [Identifier("AccountServiceGroups")]
    public class AccountServiceGroupGetAllQuery
    {
        public AccountServiceGroupGetAllQuery() => Paged = true;

        [Required]
        public string AccountId { get; set; }

        public string Name { get; set; }

        public bool Paged { get; set; }

        public PageParametersModel PageParameters { get; set; }

        public IEnumerable<string> Ids { get; set; }
    }
}
