/*
 * Carries the language id to set; the handler accepts it only when the fetched language is
 * published.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Account.Commands.Requests
{
    public class AccountChangeLanguageIdRequest : IAccountRequest, IAggregateRequest
    {
        [Required]
        public string LanguageId { get; set; }
    }
}
